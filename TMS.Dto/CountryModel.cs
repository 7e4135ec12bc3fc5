/*
 * One country record with a numeric Id, ISO, code, short and full names, plus the BaseModel audit
 * fields.
 */
namespace TMS.Dto
{
    public class CountryModel : BaseModel
    {
        public int Id { get; set; }
        public string ISO { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string CountryFullName { get; set; }
    }
}
