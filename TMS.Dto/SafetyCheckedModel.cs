/*
 * One safety inspection of a truck: who checked it, when, and for which shipment and plate, with
 * per-item results and pictures attached.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
	public class SafetyCheckedModel
	{
		public string SystemCode { get; set; }

		/// <summary>
		/// Guid is a value type, so this reads Guid.Empty until it is assigned.
		/// </summary>
		public Guid CheckedId { get; set; }

		public string DriverName { get; set; }

		public string DriverLicense { get; set; }

		public string TruckType { get; set; }

		public string ShipmentNo { get; set; }

		public string LicensePlate { get; set; }

		public DateTime CheckedDate { get; set; }

		public string CheckedUser { get; set; }


		public bool CheckedSafety { get; set; }


		public List<SafetyModel> CheckedResults { get; set; }

		public List<ImageDataModel> CheckedPictures { get; set; }

		/// <summary>
		/// Both lists start empty, so a check with no results or pictures holds an empty list, not
		/// null.
		/// </summary>
		public SafetyCheckedModel()
		{
			CheckedResults = new List<SafetyModel>();
			CheckedPictures = new List<ImageDataModel>();
		}
	}
}
