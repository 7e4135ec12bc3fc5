/*
 * One customer record under a shipping point: address parts, province code and name, coordinates
 * and an integer distance zone, plus the BaseModel audit fields.
 */
namespace TMS.Dto
{
    public class CustomerModel : BaseModel
    {
        public string CustomerCode { get; set; }
        public string ShippingCode { get; set; }
        public string CustomerName { get; set; }
        public string Abbreviation { get; set; }
        public string Street { get; set; }
        public string District { get; set; }
        public string Province { get; set; }
        public string ProvinceName { get; set; }
        public string PostalCode { get; set; }
        /// <summary>
        /// The coordinates are non-nullable doubles, so a customer without a location reads as 0,0.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int DistanceZone { get; set; }
        public string ShippingName { get; set; }
    }
}
