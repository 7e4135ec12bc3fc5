/*
 * Central shipment record, used both as a data row and as a search input. It holds shipment
 * identity and status, truck and driver, quantities, weights and units, stage timestamps, GPS
 * positions, delivery notes, six customer-order slots and checkpoint data, plus From/To range
 * fields for queries. The constructor creates the nested objects and most of the lists so they can
 * be dereferenced at once; LoadPallets is the one list left null. Stage DateTime fields default to
 * DateTime.MinValue, so an unset stage has to be recognised by that value rather than by null.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
	public class ShipmentModel : BaseModel
	{
		public string ShippingCode { get; set; }

		public string ShipmentDate { get; set; }

		public string ShipmentNo { get; set; }

		public string ShipmentId { get; set; }

		public string ShipmentMemo { get; set; }

		public string ShipmentType { get; set; }

		public string ShipmentNoNew { get; set; }

		/// <summary>
		/// Current and previous status sit side by side; the class itself never copies one into the
		/// other.
		/// </summary>
		public string ShipmentStatus { get; set; }

		public string ShipmentStatusOld { get; set; }

		public string ShippingName { get; set; }

		public string TruckTypeCode { get; set; }

		public string TruckTypeName { get; set; }

		public string TruckLicense { get; set; }

		public string DockingNo { get; set; }

		public string AltDockNo { get; set; }

		public string Remark { get; set; }

		public string RouteCode { get; set; }

		public string NameTitle { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		/// <summary>
		/// TruckRegisterId is an int, while TruckRegister below is a separate RegisterModel object.
		/// The class does not keep the id and the object in step.
		/// </summary>
		public int TruckRegisterId { get; set; }

		/// <summary>
		/// Totals are decimal and carry no unit themselves; QtyUnit and WeightUnit hold the unit as
		/// text. Comparing two totals only makes sense when their units match.
		/// </summary>
		public decimal TotalQty { get; set; }

		public string QtyUnit { get; set; }

		public decimal TotalWeight { get; set; }

		public string WeightUnit { get; set; }

		public int TotalPallet { get; set; }

		/// <summary>
		/// The date and time fields in this block are strings, separate from the DateTime stage
		/// fields. Nothing here formats one from the other.
		/// </summary>
		public string DateTimeShipment { get; set; }

		public string DateTimeDueDate { get; set; }

		public string DueDate { get; set; }

		public string DeliveryDate { get; set; }

		public string DeliDate { get; set; }

		public string DeliTime { get; set; }

		public string EndDateString { get; set; }

		public string EndTimeString { get; set; }

		public string CreatedDateString { get; set; }

		public string CreatedTimeString { get; set; }

		public string CreatedDateTime { get; set; }

		public string ShipmentName { get; set; }

		/// <summary>
		/// Stage timestamps are value-type DateTime, so a stage never reached reads as
		/// DateTime.MinValue.
		/// </summary>
		public DateTime TenderedDate { get; set; }

		public string AssignUser { get; set; }

		public DateTime AssignedDate { get; set; }

		public DateTime AcceptedDate { get; set; }

		public DateTime LodingDate { get; set; }

		public DateTime LoadedDate { get; set; }

		public DateTime UnLoadedDate { get; set; }

		public DateTime CompleteDate { get; set; }

		public DateTime InvoiceDate { get; set; }

		public DateTime FactoryInDate { get; set; }

		public string ShipmentRemark { get; set; }

		public string StatusDescription { get; set; }

		public DateTime LastStatusDate { get; set; }

        public string RejectReason { get; set; }

        public string RejectRemark { get; set; }
        public string ProductGroup { get; set; }

		public decimal EstDistance { get; set; }

		public decimal TotalQuantity { get; set; }

		public decimal TotalVolume { get; set; }

		public string QuantityUnit { get; set; }

		public int LoadQty { get; set; }

		public int ItemNo { get; set; }


		public DateTime AssignDate { get; set; }
		public string DateTimeAssign { get; set; }

		public RegisterModel TruckRegister { get; set; }

		/// <summary>
		/// Six fixed customer-order slots. The constructor creates each one as an empty
		/// DeliveryNoteModel rather than leaving it null.
		/// </summary>
		public DeliveryNoteModel CustomerOrder1 { get; set; }

		public DeliveryNoteModel CustomerOrder2 { get; set; }

		public DeliveryNoteModel CustomerOrder3 { get; set; }

		public DeliveryNoteModel CustomerOrder4 { get; set; }

		public DeliveryNoteModel CustomerOrder5 { get; set; }

		public DeliveryNoteModel CustomerOrder6 { get; set; }

		/// <summary>
		/// DeliveryNotes starts empty. LoadPallets has the same element type, but the constructor
		/// does not create it, so it is null until assigned.
		/// </summary>
		public List<DeliveryNoteModel> DeliveryNotes { get; set; }

		public List<DeliveryNoteModel> LoadPallets { get; set; }

		public string ShipType { get; set; }

		public int QueueSeq { get; set; }

		public string OrderNo { get; set; }

		public string RegisterStatus { get; set; }

		public string SoldToCode { get; set; }

		public string CustomerName { get; set; }

		public string ShipToName { get; set; }

		public string MaterialCode { get; set; }

		public string MaterialName { get; set; }

		public string LicenseCode { get; set; }

		public string DriverName { get; set; }

		public decimal Quantity { get; set; }


		public string Origin { get; set; }

		public string PalletNo { get; set; }

		public string LoadStatus { get; set; }

		public string DateString { get; set; }

		public string TimeString { get; set; }

		public string GetDateString { get; set; }

		public string GetTimeString { get; set; }

		public string DpNo { get; set; }

		public string Cust_name { get; set; }

		public string OrderId { get; set; }

		public string Origins { get; set; }

		public string SoldTo { get; set; }

		public string SoldToName { get; set; }

		public string Product { get; set; }

		public string ShipTo { get; set; }

		public string ShipToCode { get; set; }

		/// <summary>
		/// Range bounds for searches are kept as strings; nothing here checks that From precedes
		/// To.
		/// </summary>
		public string ShipmentNoFrom { get; set; }

		public string ShipmentNoTo { get; set; }

		public string Carrier { get; set; }

		public string CarrierName { get; set; }

		public string InboundDateFrom { get; set; }

		public string InboundDateTo { get; set; }

		public string TruckType { get; set; }

		public string OutboundDateFrom { get; set; }

		public string OutboundDateTo { get; set; }

		public string ScaleNo { get; set; }

		public string Detail { get; set; }

		public DateTime CheckIn { get; set; }

		public DateTime CheckOut { get; set; }

		/// <summary>
		/// These weights are decimal, while DocumentWeight further down is double, so mixing them
		/// needs an explicit conversion.
		/// </summary>
		public decimal LightWeight { get; set; }

		public decimal TotalBalance { get; set; }

		public decimal HavyWeight { get; set; }

		public decimal DPWeight { get; set; }

		public string DeliveryNo { get; set; }

		public decimal PalletWeight { get; set; }

		public decimal ProductWeight { get; set; }

		public string UsedTime { get; set; }

		public string DPDocument { get; set; }

		public string LogoUrl { get; set; }

		public double DocumentWeight { get; set; }

		public string OptimizeNo { get; set; }

		public string ReasonRemark { get; set; }

		/// <summary>
		/// Positions are double. LastLatitude/LastLongitude and LatitudeGPS/LongitudeGPS are
		/// independent pairs with no link between them in this class.
		/// </summary>
		public double LastLatitude { get; set; }

		public double LastLongitude { get; set; }

		public double LatitudeGPS { get; set; }

		public double LongitudeGPS { get; set; }

		public DateTime SequenceDate { get; set; }
		public string SequenceDateString { get; set; }

		/// <summary>
		/// The constructor creates both the origin and ship-to checkpoints, so neither is null on a
		/// new instance.
		/// </summary>
		public CheckedPointModel CheckedOrigin { get; set; }

		public CheckedPointModel CheckedShipto { get; set; }
		public List<ImageDataModel> ImageList { get; set; }

		public ShipmentModel()
		{
			// Each instance gets freshly allocated objects, so two ShipmentModel values share none
			// of these nested objects unless a caller assigns the same reference.
			DeliveryNotes = new List<DeliveryNoteModel>(); ;
			TruckRegister = new RegisterModel();
			CustomerOrder1 = new DeliveryNoteModel();
			CustomerOrder2 = new DeliveryNoteModel();
			CustomerOrder3 = new DeliveryNoteModel();
			CustomerOrder4 = new DeliveryNoteModel();
			CustomerOrder5 = new DeliveryNoteModel();
			CustomerOrder6 = new DeliveryNoteModel();
			CheckedOrigin = new CheckedPointModel();
			CheckedShipto = new CheckedPointModel();
			ImageList = new List<ImageDataModel>();
		}
	}
}
