/*
 * Defines the shape of a position feed result. XsenseResult wraps a LISTRESULT sequence of
 * GPSXsenseModel records, each carrying box and truck identifiers, decimal coordinates, speed,
 * direction, status flags, an event, a location and a GPS time kept as text.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class XsenseResult
    {
        /// <summary>
        /// LISTRESULT has no initializer, so it is null until set; check it before enumerating.
        /// </summary>
        public IEnumerable<GPSXsenseModel> LISTRESULT { get; set; }
    }
    public class GPSXsenseModel
    {
        //BOXID
        public string BOXID { get; set; }
        //TKNO
        public string TKNO { get; set; }
        //LATITUDE
        public decimal LATITUDE { get; set; }
        //LONGITUDE
        public decimal LONGITUDE { get; set; }
        //SPEED 
        public double SPEED { get; set; }
        //DIRECTION
        public int DIRECTION { get; set; }
        //GPS_STATUS
        public string GPS_STATUS { get; set; }
        //ENGINE_STATUS
        public string ENGINE_STATUS { get; set; }
        //EVENT
        public string EVENT { get; set; }
        //GPS_TIME
        public string GPS_TIME { get; set; }
        //LOCATION
        public string LOCATION { get; set; }
        //BOX_GPS_PHONE
        public string BOX_GPS_PHONE { get; set; }
        //FLAGDP

        public string FLAGDP { get; set; }
    }
}
