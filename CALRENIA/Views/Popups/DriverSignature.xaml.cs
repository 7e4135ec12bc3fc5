/*
 * Captures the driver's signature from a signature pad and publishes it on "IsConfirm" with
 * DriverSignature as sender. Save reads the pad as a PNG stream, copies it into a byte array and
 * wraps it in an ImageDataModel tagged "SIG". Cancel and any exception during capture both publish
 * null, so a subscriber treats null as no signature. The popup closes after either message.
 */
namespace CALRENIA.Views.Popups
{
    using CALRENIA.ViewModels;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using System;
    using System.IO;
    using TMS.Dto;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverSignature : PopupPage
    {
        DriverSignatureViewModel driverSignatureVM;
        public DriverSignature()
        {
            InitializeComponent();
            driverSignatureVM = new DriverSignatureViewModel();
           

            BindingContext = driverSignatureVM;
        }
        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // The type arguments are written out because a bare null gives the compiler no payload
            // type to infer, and subscribers match on ImageDataModel.
            MessagingCenter.Send<DriverSignature, ImageDataModel>(this, "IsConfirm", null);
            PopupNavigation.Instance.PopAsync();
        }
        async void BtnSave_Clicked(object sender, System.EventArgs e)
        {
            ImageDataModel signatureImage = new ImageDataModel();
            try
            {
                using var imagestream = await sigPad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
                byte[] imageByte = new byte[0];
                byte[] buffer = new byte[16 * 1024];
                using (MemoryStream ms = new MemoryStream())
                {
                    int read;
                    // Copies in 16 KB chunks until Read returns 0, so a stream of any length ends
                    // up whole in the MemoryStream.
                    while ((read = imagestream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    imageByte = ms.ToArray();
                }
                signatureImage.ContentType = ".png";
                signatureImage.ImageType = "SIG";
                signatureImage.FileName = "Signature.png";
                signatureImage.FileSize = imagestream.Length;
                signatureImage.ImageBytes = imageByte;
            }
            catch (Exception)
            {
                signatureImage = null;
            }

            MessagingCenter.Send(this, "IsConfirm", signatureImage);
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
