/*
 * Holds one cluster's transport view: shipping points, shipment totals and stage counts per due
 * date, and a separate step row type per carrier.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class CTWDataTransportModel
    {
        public string ClusterChild { get; set; }
        public List<MstShippingPointModel> ShippingPoints { get; set; }
        public List<CTWTransportSummaryModel> Summary { get; set; }
        public List<CTWTransportInProcessModel> InProcess { get; set; }

        /// <summary>
        /// Every list starts empty, so an empty result needs no null handling.
        /// </summary>
        public CTWDataTransportModel()
        {
            ShippingPoints = new List<MstShippingPointModel>();
            Summary = new List<CTWTransportSummaryModel>();
            InProcess = new List<CTWTransportInProcessModel>();
        }

    }

    /// <summary>
    /// Shipment totals for one due date. DueDate and DueDateText are both strings, so sorting on
    /// DueDate compares text, not dates.
    /// </summary>
    public class CTWTransportSummaryModel {
        public string DueDate { get; set; }
        public string DueDateText { get; set; }
        public int TotalShipment { get; set; }
        public int ShipmentComplete { get; set; }
        public int ShipmentPending { get; set; }
    }

    /// <summary>
    /// The shipment count for one due date, split by stage from Assign through UnLoading, with a
    /// ColorCode string for display.
    /// </summary>
    public class CTWTransportInProcessModel {
        public string DueDate { get; set; }
        public string DueDateText { get; set; }
        public int Shipment { get; set; }
        public int Assign { get; set; }
        public int Inbound { get; set; }
        public int Loading { get; set; }
        public int Intransit { get; set; }
        public int UnLoading { get; set; }
        public string ColorCode { get; set; }
    }

    /// <summary>
    /// Registration counts for one carrier, register date and step status, split into complete,
    /// normal, warning and danger totals.
    /// </summary>
    public class CTWTransportStepModel {
        public string CarrierCode { get; set; }
        public string CarrierName { get; set; }
        public string RegisterDate { get; set; }
        public string StepStatus { get; set; }
        public int TotalRegister { get; set; }
        public int TotalComplete { get; set; }
        public int TotalNormal { get; set; }
        public int TotalWarining { get; set; }
        public int TotalDanger { get; set; }
    }
}
