using System;
using System.Threading.Tasks;
using CALRENIA.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace CALRENIA
{
    public static class PictureProvider
    {
        // Takes a photo with the rear camera, which the driver may crop; null when it is cancelled or there is no camera.
        public static async Task<MediaFile> TakeAndCrop(BaseViewModel vm)
        {
            // This must finish before the camera flags below are read.
            await CrossMedia.Current.Initialize();

            // The alert texts come from vm's resources, so vm must not be null.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert(vm.Resources["NoCamera"], vm.Resources["MsgNoCamera"], vm.Resources["OK"]);
                return null;
            }

            // The millisecond time stamp keeps photos from sharing a name. The photo is not saved
            // to the album.
            return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "CALRENIA",
                Name = "picture_" + DateTime.Now.GetLongString() + ".jpg",
                PhotoSize = PhotoSize.Medium,
                AllowCropping = true,
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear
            });
        }
    }
}
