/*
 * Save request for a checklist. It has the same header fields as SafetyCheckedModel, but its
 * results are CheckListModel items and it has no CheckedSafety flag.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
	public class SaveCheckListModel
	{
		public string SystemCode { get; set; }

		public Guid CheckedId { get; set; }

		public string DriverName { get; set; }

		public string DriverLicense { get; set; }

		public string TruckType { get; set; }

		public string ShipmentNo { get; set; }

		public string LicensePlate { get; set; }

		public DateTime CheckedDate { get; set; }

		public string CheckedUser { get; set; }

		public List<CheckListModel> CheckedResultModelList { get; set; }

		public List<ImageDataModel> CheckedPictureModelList { get; set; }

		/// <summary>
		/// Both lists start empty, so code that iterates them needs no null check on a new
		/// instance.
		/// </summary>
		public SaveCheckListModel() 
		{
			CheckedResultModelList = new List<CheckListModel>();
			CheckedPictureModelList = new List<ImageDataModel>();
		}
	}
}
