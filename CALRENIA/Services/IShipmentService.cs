/*
 * Declares the service calls around a shipment's life. These cover the driver's on-hand and
 * current shipments and status updates. They also cover check points, truck scale and weighing in
 * and out, pallet and return records, and loading and invoice updates. The rest are lookups for
 * carriers, shipping points, queues and docks. Lookups return their models directly, while the
 * updates and inserts return a Task, so callers await writes but wait inline for reads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IShipmentService
    {
        IEnumerable<ShipmentModel> GetOnHand(string DriverLicense);
        Task<string> UpdateRegisStatus(string ShipmentNo, string Status);
        Task<string> UpdateStatus(string ShipmentNo, string Status, string RejectReason);
        /// <summary>
        /// A three-argument call whose third argument is null binds to the string overload above,
        /// since this one would need its defaults filled in; a List third argument binds here with
        /// RejectReason, ScaleNo and Docking as "".
        /// </summary>
        Task<string> UpdateStatus(string ShipmentNo, string Status, List<DeliveryNoteModel> DeliveryNotes, string RejectReason = "", string ScaleNo = "", string Docking = "");
        ShipmentModel GetShipmentByDriver(string DriverCode);
        Task<string> CheckPoint(CheckedPointModel CheckedPoint);
        Task<bool> TruckScale(TruckScaleModel TruckScale);
        WeightingModel GetWeightingNo(string ShipmentNo, string ShippingCode, string TruckLicense);
        WeightingModel GetWeightingNoReturn(string ShippingCode, string TruckLicense);
        Task<bool> UpdateWhightInStatus(WeightingModel WhightIn);
        WeightingModel GetWeightingNoOut(string ShippingCode, string ScaleNo);
        Task<bool> UpdateWhightOutStatus(WeightingModel WhightOut);
        Task<bool> UpdateTruckRegisterOut(WeightingModel WhightOut);
        Task<bool> InsertPallet(ReturnResult Pallet);
        Task<bool> InsertReturn(ReturnResult Return);
        ShipmentModel LoadShipment(string ShipmentNo, string ShipToCode, string Type, string ShippingCode);
        ShipmentModel LoadProductDetail(string ShipmentNo);
        IEnumerable<ManageQueueModel> SearchManageQueue(string ShippingCode);
        List<MstCarrierModel> GetCarrierByKey(string CarrierCode);
        MstShippingPointModel GetLatLongOrigin(string ShippingCode);
        Task<bool> UpdateLoadShipment(ShipmentModel Shipment);
        Task<bool> UpdateInvoiceShipment(ShipmentModel Shipment);
        string CheckCheckInDocking(string ShippingCode, string TruckLicense, string DockingNo);
        Task<bool> UpdateLoadingShipment(ShipmentModel Shipment);
        List<MstDockingModel> GetAllDocking();
    }
}
