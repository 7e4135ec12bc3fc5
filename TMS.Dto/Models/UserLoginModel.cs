/*
 * Holds a user's login state: credentials, profile and contact fields, authorization flag, role,
 * language, and the related driver, registration, shipment, origin and menu data. The constructor
 * sets IsAuthorize to false and creates empty driver, register, shipment, origin and menu objects,
 * so these can be read without null checks. CheckShipmentStatus is not created and stays null
 * until it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TMS.Dto
{
    public class UserLoginModel : BaseModel
    {
        /// <summary>
        /// UserName carries the Key attribute, so code that honors data annotations treats it as
        /// the unique identifier.
        /// </summary>
        [Key]
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string EMail { get; set; }
        public string ShippingCode { get; set; }
        public string MobileNo { get; set; }
        public string Telephone { get; set; }
        public string CarrierKey { get; set; }
        public string DriverKey { get; set; }
        public string ExpireDate { get; set; }
        public string UserType { get; set; }
        public string TypeName { get; set; }
        /// <summary>
        /// LastLogin and ForgetDate are non-nullable DateTime values, so when unset they read as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LastLogin { get; set; }
        public DateTime ForgetDate { get; set; }
        public string ResetCode { get; set; }
        public int FalseCount { get; set; }
        public bool IsAuthorize { get; set; }
        public string BearerToken { get; set; }
        public string Language { get; set; }
        public string UserCode { get; set; }
        public string ShippingName { get; set; }
        public string DeviceID { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public double CheckInDistance { get; set; }
        /// <summary>
        /// IsDriverReject is nullable, unlike IsAuthorize, so it can record true, false or not set.
        /// </summary>
        public bool? IsDriverReject { get; set; }


        public MstDriverModel DriverInfo { get; set; }
        public RegisterModel RegisterInfo { get; set; }
        public ShipmentModel ShipmentData { get; set; }
        public ShipmentModel CheckShipmentStatus { get; set; }
        public List<MstShippingPointModel> Origins { get; set; }
        public List<MenuItemModel> MenuItems { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Position { get; set; }
        public string OrganizeName { get; set; }
        public byte[] Picture { get; set; }
        public string OptionDelivery { get; set; }

        public UserLoginModel()
        {
            IsAuthorize = false;
            DriverInfo = new MstDriverModel();
            RegisterInfo = new RegisterModel();
            ShipmentData = new ShipmentModel();
            Origins = new List<MstShippingPointModel>();
            MenuItems =new List<MenuItemModel>();
        }
    }
}
