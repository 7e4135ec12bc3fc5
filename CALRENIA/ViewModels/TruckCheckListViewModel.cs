/*
 * Holds a truck checklist for a shipment: five fixed inspection items and three identical
 * extra-equipment items, each with an on/off flag. Each Show method sets every item in its list to
 * one state and records that state in isCheck.
 */
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using TMS.Dto;
using CALRENIA.ViewModels.Popup;
using CALRENIA.Services;
using CALRENIA.Helpers;
using CALRENIA.Views;
using CALRENIA.Views.Popup;
using CALRENIA.Views.Camera;

namespace CALRENIA.ViewModels
{
    public class TruckCheckListViewModel : BaseViewModel
    {

        /// <summary>
        /// Shared by both lists, so it reflects whichever Show method ran last.
        /// </summary>
        private bool isCheck;
        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                SetProperty(ref isCheck, value);
            }
        }

        private List<BaseModel> _defaultList;
        public List<BaseModel> DefaultList
        {
            get { return _defaultList; }
            set
            {
                SetProperty(ref _defaultList, value);
            }
        }

        private List<BaseModel> _specialList;
        public List<BaseModel> SpecialList
        {
            get { return _specialList; }
            set
            {
                SetProperty(ref _specialList, value);
            }
        }

        private ShipmentModel _shipment;
        public ShipmentModel Shipment
        {
            get { return _shipment; }
            set
            {
                SetProperty(ref _shipment, value);
            }
        }

        public TruckCheckListViewModel(ShipmentModel Shipment)
        {
            isCheck = true;
            _shipment = Shipment;
            // Every item has Code "001", so items cannot be told apart by code. The labels are the
            // only difference, and in the special list even those repeat.
            _defaultList = new List<BaseModel>()
            {
                new BaseModel(){ Code = "001" , Text = "แถบสะท้อนแสง" , IsActive = false },
                new BaseModel(){ Code = "001" , Text = "ที่ปัดน้ำฝน"  , IsActive = false } ,
                new BaseModel(){ Code = "001" , Text = "ไมล์วัดความเร็วรถ", IsActive = false } ,
                new BaseModel(){ Code = "001" , Text = "สภาพยาง" , IsActive = false } ,
                new BaseModel(){ Code = "001" , Text = "หมอนรองรถ" , IsActive = false }
            };

            _specialList = new List<BaseModel>()
            {
                new BaseModel(){ Code = "001" , Text = "อุปกรณ์เพิ่มเติม", IsActive = false },
                new BaseModel(){ Code = "001" , Text = "อุปกรณ์เพิ่มเติม", IsActive = false } ,
                new BaseModel(){ Code = "001" , Text = "อุปกรณ์เพิ่มเติม", IsActive = false }
            };

            // These calls leave every item inactive and isCheck false, overriding the true set
            // above.
            ShowDeliveryDefault(false);
            ShowDeliverySpecial(false);
        }

        /// <summary>
        /// Changes each existing item in place through Select and rebuilds the list. It assigns the
        /// fields directly, so this view model raises no property-changed notification for
        /// DefaultList or IsCheck.
        /// </summary>
        public void ShowDeliveryDefault(bool CheckValue)
        {
            isCheck = CheckValue;
            _defaultList = _defaultList.Select(dns =>
            {
                dns.IsActive = CheckValue;
                return dns;
            }).ToList();
        }

        /// <summary>
        /// Works like ShowDeliveryDefault on the special list, and also overwrites the shared
        /// isCheck.
        /// </summary>
        public void ShowDeliverySpecial(bool CheckValue)
        {
            isCheck = CheckValue;
            _specialList = _specialList.Select(dns =>
            {
                dns.IsActive = CheckValue;
                return dns;
            }).ToList();
        }

    }
}
