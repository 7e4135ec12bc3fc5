/*
 * Carries the header of a truck optimization run, which holds its number, shipping code, due-date
 * range, selection filters, zones and status. It also bundles that header with order lines and
 * truck results in a view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace TMS.Dto
{
    public class TruckOptimizeHeaderModel
    {
        public string OptimizeNo { get; set; }
        public string ShippingCode { get; set; }
        public string DueDateFr { get; set; }
        public string DueDateTo { get; set; }
        public string ProductGroup { get; set; }
        public string StockType { get; set; }
        public string SoldtoCode { get; set; }
        public string ShipToCode { get; set; }
        public string MaterialCode { get; set; }
        public string OrderNos { get; set; }
        public string AvailableType { get; set; }
        public string ZoneA { get; set; }
        public string ZoneB { get; set; }
        public string ZoneC { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// CreatedDateString sits beside the DateTime CreatedDate, and nothing here derives one
        /// from the other, so the caller must set both.
        /// </summary>
        public string CreatedDateString { get; set; }
        public string CreatedUser { get; set; }
        public string OptimizeStatus { get; set; }
    }
    /// <summary>
    /// The constructor creates an empty header and two empty lists, so callers can add items at
    /// once without null checks. A setter can still assign null later.
    /// </summary>
    public class TruckOptimizeViewModel
    {
        public TruckOptimizeHeaderModel TruckOptimize { get; set; }
        public List<DueListModel> OrderList { get; set; }
        public List<TruckOptimizationModel> TruckList { get; set; }
        public TruckOptimizeViewModel() { TruckOptimize = new TruckOptimizeHeaderModel() ; OrderList = new List<DueListModel>(); TruckList = new List<TruckOptimizationModel>(); }

    }
}
