/*
 * Groups check-status rows into three sequences: Stock, NoStock and Production.
 */
using System.Collections;
using System.Collections.Generic;

namespace TMS.Dto
{
    public class CheckStatusOrderViewModel
    {       

        public IEnumerable<CheckStatusOrderModel> Stock { get; set; }
        public IEnumerable<CheckStatusOrderModel> NoStock { get; set; }
        public IEnumerable<CheckStatusOrderModel> Production { get; set; }

        /// <summary>
        /// Each sequence starts as an empty list, so views can enumerate it even when no rows fall
        /// into that group.
        /// </summary>
        public CheckStatusOrderViewModel()
        {
            Stock = new List<CheckStatusOrderModel>();
            NoStock = new List<CheckStatusOrderModel>();
            Production = new List<CheckStatusOrderModel>();
        }



    }
}
