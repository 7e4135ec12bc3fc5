/*
 * Records one truck weighing for a shipment. It holds truck and driver identity, inbound and
 * outbound times and weights, totals, comparisons against expected DP and SP weights with warning
 * limits, and the transport rate band for the distance. Every value is a plain settable property,
 * and no total, difference or percentage is computed here.
 */
using System;

namespace TMS.Dto
{
    public class WeightingModel : BaseModel
    {
        public string ShippingCode { get; set; }
        public string WeightingID { get; set; }
        public string ShipmentNo { get; set; }
        public string ShipmentStatus { get; set; }
        public string TruckID { get; set; }
        public string Truck_CID { get; set; }
        public string TruckType_Code { get; set; }
        public string TruckType_Name { get; set; }
        public double Truck_StdWeight { get; set; }
        public string Truck_SupplierID { get; set; }
        public string Driver_IDCard { get; set; }
        public string Driver_Name { get; set; }
        /// <summary>
        /// In_Time and OUT_Time are non-nullable DateTime values, so OUT_Time reads as
        /// DateTime.MinValue until the caller sets it.
        /// </summary>
        public DateTime In_Time { get; set; }
        public double IN_Weight { get; set; }
        public DateTime OUT_Time { get; set; }
        public double OUT_Weight { get; set; }
        public double Total_Weight { get; set; }
        public double Total_SPartWeight { get; set; }
        public double Total_GoodWeight { get; set; }
        /// <summary>
        /// The Dp and Sp weight, difference and percentage values sit beside the Warn_ limits, but
        /// this class does no comparison. Any check of a difference against its limit, and any
        /// consistency between a weight and its difference, must happen in the code that fills the
        /// object.
        /// </summary>
        public double Dp_Weight { get; set; }
        public double Dp_WeightDiff { get; set; }
        public double Dp_WeightPct { get; set; }
        public double Sp_Weight { get; set; }
        public double Sp_WeightDiff { get; set; }
        public double Sp_WeightPct { get; set; }
        public string ShipType_Code { get; set; }
        public string ShipType_Name { get; set; }
        public double Warn_DpWeightDiff { get; set; }
        public double Warn_DpWeightPct { get; set; }
        public double Warn_SpWeightDiff { get; set; }
        public double Warn_SpWeightPct { get; set; }
        public double Distance { get; set; }
        public string Transport_Code { get; set; }
        public string Transport_Description { get; set; }
        public double Transport_DistFrom { get; set; }
        public double Transport_DistTo { get; set; }
        public double Transport_MinWeight { get; set; }
        public double Transport_AdjWeight { get; set; }
        public string Transport_RateType { get; set; }
        public double Transport_Rate { get; set; }
        public string Remark { get; set; }
        public double Diff { get; set; }
        public int Id { get; set; }
        public string RegisterStatus { get; set; }
        public string RegisterType { get; set; }
        public string CitizenId { get; set; }
    }
}
