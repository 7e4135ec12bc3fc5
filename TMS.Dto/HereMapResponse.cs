/*
 * Mirrors a nested route response: HereMapResponse holds a response, which holds a metaInfo object
 * and a list of routes, each with waypoints and a summary. HMPositionModel is a plain decimal
 * latitude and longitude pair.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class HereMapResponse
    {
        public HMResponseModel response { get; set; }
    }

    public class HMResponseModel
    {
        public HMMetaInfoModel metaInfo { get; set; }
        public List<HMRouteModel> route { get; set; }
    }

    public class HMRouteModel
    {
        public List<HMWayPointModel> waypoint { get; set; }
        public HMSummaryModel summary { get; set; }
    }

    public class HMPositionModel
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
   
}
