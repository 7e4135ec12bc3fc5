/*
 * Holds image payloads and their descriptors in three shapes. ImageDataModel is a flat record for
 * one image, carrying raw byte arrays and text forms such as ImageBase64 and ImageData, plus
 * capture details. ImageModel gathers a shipment's registration, party and status fields with
 * several fixed image slots and three lists of ImageDesModel entries. ImageDesModel ties one byte
 * array to a shipment, shipping code, ship-to and image type. No member converts between bytes and
 * text or checks sizes, so filling the right fields is left to callers.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
    public class ImageDataModel : BaseModel
    {
        public string ImageType { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        /// <summary>
        /// FileSize is a float here but a double in ImageModel. Neither class fixes the unit of
        /// size.
        /// </summary>
        public float FileSize { get; set; }
        /// <summary>
        /// Several byte-array fields (ImageBytes, PictureByte, ImageByte, FileData) sit side by
        /// side. Nothing here links them, so a reader must use the one its writer filled.
        /// </summary>
        public byte[] ImageBytes { get; set; }
        public string ImageBase64 { get; set; }
        public string Description { get; set; }
        public bool IsChecked { get; set; }
        public int PictureSeq { get; set; }
        public byte[] PictureByte { get; set; }
        public string SafetyId { get; set; }
        public string ImageName { get; set; }
        public string ImgURI { get; set; }
        public string Gps { get; set; }
        public string Address { get; set; }
        public string CaptureTime { get; set; }
        public string UUID { get; set; }
        public byte[] ImageByte { get; set; }
        public string ImagePath { get; set; }
        public string TopicImage { get; set; }
        public string ShippingCode { get; set; }
        public string ShipmentId { get; set; }
        public string ImageData { get; set; }
        public string ImageFolderPath { get; set; }
        public string ImageDescription { get; set; }
        public string Descriptions { get; set; }
        public byte[] FileData { get; set; }
        /// <summary>
        /// JsonIgnore keeps the Xamarin.Forms ImageSource out of Newtonsoft.Json serialization. It
        /// is therefore not written out, and it stays unset after the object is deserialized,
        /// whatever the bytes or text fields hold.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Xamarin.Forms.ImageSource Image { get; set; }
    }
    public class ImageDesModel
    {
        public string ShipmentNo { get; set; }
        public string ShippingCode { get; set; }
        public string ShipToCode { get; set; }
        public byte[] ImageBytes { get; set; }

        public string ImageType { get; set; }
    }
    public class ImageModel
    {
        public string ShipmentNo { get; set; }
        public string TruckLicense { get; set; }
        public string RegisterStatus { get; set; }
        public string TruckTypeName { get; set; }
        public int TruckRegisterId { get; set; }
        public DateTime RegisterDate { get; set; }
        public string ShipmentStatus { get; set; }
        public string ShipmentName { get; set; }
        public string CarrierCode { get; set; }
        public string CarrierName { get; set; }
        public string ShiptoCode { get; set; }
        public string ShiptoName { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public string RegisterDateString { get; set; }
        public string CreatedUser { get; set; }
        public byte[] ImageBytes { get; set; }
        public byte[] ImageBytesFront { get; set; }
        public byte[] ImageBytesL { get; set; }
        public byte[] ImageBytesN { get; set; }
        //Loading TMS
        public byte[] ImageLoadF { get; set; }
        public byte[] ImageLoadL { get; set; }
        public byte[] ImageLoadR { get; set; }
        public byte[] ImageLoadSig { get; set; }

        public DateTime CreatedDate { get; set; }
        public double FileSize { get; set; }
        public string SoldToCode { get; set; }
        public string SoldToName { get; set; }
        public string CompleteDate { get; set; }
        public string TenderedDate { get; set; }

        public string AcceptedDate { get; set; }
        public bool IsSignatureShipping { get; set; }
        public int PictureShipping { get; set; }
        public int DocSShipping { get; set; }
        public bool IsSignatureShipto { get; set; }
        public string ImageType { get; set; }
        public int PictureShipto { get; set; }
        public int DocShipto { get; set; }

        public List<ImageDesModel> PicList { get; set; }
        public List<ImageDesModel> DocList { get; set; }
        public List<ImageDesModel> DesList { get; set; }
        /// <summary>
        /// The constructor creates PicList, DocList and DesList empty, so adding entries needs no
        /// null check. RegisterDate and CreatedDate, being DateTime, start at DateTime.MinValue.
        /// </summary>
        public ImageModel()
        {
            PicList = new List<ImageDesModel>();
            DocList = new List<ImageDesModel>();

            DesList = new List<ImageDesModel>();
        }
    }
}
