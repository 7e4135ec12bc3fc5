/*
 * Master record of a province: its id, full name and short name.
 */
namespace TMS.Dto
{
    public class MstProvinceModel : BaseModel
    {
        public string ProvinceId { get; set; }
        public string ProvinceName { get; set; }
        public string ShortProvince { get; set; }
    }
}
