/*
 * Wraps the logged-in user's info; userInfo is null until assigned.
 */
namespace TMS.Dto
{
	public class TokenModel
	{
		public UserLoginModel userInfo { get; set; }

		public TokenModel()
		{ 
		}

	}
}
