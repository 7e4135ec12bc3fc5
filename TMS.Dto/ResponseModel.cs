/*
 * Response envelope whose Success flag is computed from Status, so a new instance starts as a
 * failure.
 */
namespace TMS.Dto
{
	public class ResponseModel
	{
		public string Status { get; set; }

		public string Message { get; set; }

		public string DocumentNo { get; set; }

		/// <summary>
		/// Exact, case-sensitive match: "S" gives true, while "s", null or "E" give false.
		/// </summary>
		public bool Success { get { return Status == "S"; } }

		public ResponseModel()
		{
			Status = "E";
			Message = "";
		}
	}
}
