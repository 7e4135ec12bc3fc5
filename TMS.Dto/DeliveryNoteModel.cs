/*
 * Holds one delivery note flattened into a single object: header, ship-to, item, tracking, driver
 * and truck fields, with the note's lines nested in DeliveryItems. It also carries display state,
 * namely IsExpanded and the derived ArrowIconSource, next to ratings, remarks and milestone dates.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
    public class DeliveryNoteModel
    {
        public string ShippingCode { get; set; }
        //HEADER INFO
        public string DeliveryNo { get; set; }
        public string ReferenceDoc { get; set; }
        public string OrderId { get; set; }
        public string OrderNo { get; set; }
        public string DueDate { get; set; }

        /// <summary>
        /// DueDate and DateTimeDueDate are both strings; nothing here parses them or keeps them
        /// consistent.
        /// </summary>
        public string DateTimeDueDate { get; set; }
        public string SaleOrg { get; set; }
        public string SoldToCode { get; set; }
        public string SoldToName { get; set; }
        public string RouteCode { get; set; }
        public string CreateDate { get; set; }
        public string HeaderNote { get; set; }

        //SHIPTO INFO
        public string ShipToCode { get; set; }
        public string ShipToName { get; set; }
        public string ShipToAddress { get; set; }
        public string OrderType { get; set; }

        //ITEM INFO
        public string UnloadPoint { get; set; }
        public string DueListStatus { get; set; }
        public int Seq { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string ShipmentNo { get; set; }
        /// <summary>
        /// Item quantities and weights are decimals, except LoadQty, which is an int.
        /// </summary>
        public decimal OrderQty { get; set; }
        public decimal DeliveryQty { get; set; }
        public decimal BalanceQty { get; set; }
        public decimal StockQty { get; set; }
        public string QtyUnit { get; set; }
        public int LoadQty { get; set; }
        public decimal OrderWeight { get; set; }
        public decimal DeliveryWeight { get; set; }
        public decimal BalanceWeight { get; set; }
        public decimal StockWeight { get; set; }
        public string WeightUnit { get; set; }

        //TRACKING INFO
        public string ShippingName { get; set; }
        public string ShippingAddr { get; set; }
        public string ShipToAddr { get; set; }
        public double ShippingLatitude { get; set; }
        public double ShippingLongitude { get; set; }
        public double ShipToLatitude { get; set; }
        public double ShipToLongitude { get; set; }
        public int Damage { get; set; }
        public int ItemHeight { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Has no setter and changes only with IsExpanded: true gives ArrowUp.png and false gives
        /// ArrowDown.png.
        /// </summary>
        public string ArrowIconSource { get { return IsExpanded ? "ArrowUp.png" : "ArrowDown.png"; } }
        public string DeliveryStatus { get; set; }
        public string DeliveryStatusName { get; set; }
        /// <summary>
        /// The ratings are doubles with no range enforced here.
        /// </summary>
        public double ServiceRating { get; set; }
        public double PersonalRating { get; set; }
        public double CustomerRating { get; set; }
        public string ServiceRemark { get; set; }
        public string PersonalRemark { get; set; }
        public decimal SAPGIWeight { get; set; }
        /// <summary>
        /// SAPGIDate, ETADate, LastStatusDate and the milestone dates below are non-nullable, so a
        /// step not yet reached reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime SAPGIDate { get; set; }
        public string DeliveryRemark { get; set; }
        public string StatusIcon { get; set; }
        public DateTime ETADate { get; set; }

        /// <summary>
        /// IsActive is nullable, unlike IsExpanded, so null is distinct from false.
        /// </summary>
        public bool? IsActive { get; set; }
        /// <summary>
        /// ETADateView is a separate string; nothing here formats it from ETADate.
        /// </summary>
        public string ETADateView { get; set; }
        public DateTime LastStatusDate { get; set; }


        public string DriverName { get; set; }
        public string TruckLicense { get; set; }
        public string TruckType { get; set; }
        public string InvoiceNo { get; set; }
        public string ShipmentMemo { get; set; }
        public string CarrierCode { get; set; }
        public string CarrierName { get; set; }

        public DateTime LoadingDate { get; set; }
        public DateTime DepartureDate { get; set; }
        public DateTime CheckInDate { get; set; }
        public DateTime UnloadDate { get; set; }
        public DateTime CompleteDate { get; set; }


        public List<DeliveryItemModel> DeliveryItems { get; set; }

        /// <summary>
        /// DeliveryItems starts empty, so a note with no lines still enumerates without a null
        /// check.
        /// </summary>
        public DeliveryNoteModel()
        {
            DeliveryItems = new List<DeliveryItemModel>();
        }

    }
}
