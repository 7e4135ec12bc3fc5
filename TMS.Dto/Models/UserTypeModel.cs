/*
 * Pairs a user type code with its display name, on top of the BaseModel fields.
 */
namespace TMS.Dto
{
    public class UserTypeModel : BaseModel
    {
        public string UserType { get; set; }
        public string TypeName { get; set; }
    }
}
