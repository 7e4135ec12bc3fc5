/*
 * Lets a driver photograph a delivery at its destination and submit the photos with the shipment.
 * TakePicture_Tapped checks permissions, takes a photo, tags it with device id, GPS, address and
 * capture time, adds a thumbnail with its own delete button to stackPict, and appends it to
 * picStore.ImageList. btnConfirm_Clicked reads that same list: with at least one photo it sets the
 * shipment to "UNLOADING", sends picStore through ImageStoreService.ConfirmDestination and returns
 * to DriverHome. The capture frame frameImg is hidden once a third photo is added and shown again
 * after a delete leaves one or two.
 */
using CALRENIA.Models;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TakePictureDestination : ContentPage
	{
		TakePictureDestinationViewModel takePictureVM;
		/// <summary>
		/// Collects every captured photo until confirmation; the capture handler, the delete
		/// buttons and the confirm handler all work on its ImageList.
		/// </summary>
		ImageStoreModel picStore;
		Image image;
		Button btnDelete;
		ShipmentModel shipment;
		ImageDataModel imageTruckBack = new ImageDataModel(), imageTruckLeft = new ImageDataModel(), imageTruckRight = new ImageDataModel();

		/// <summary>
		/// The shipment is kept so confirmation can copy its number and first delivery note's codes
		/// into picStore.
		/// </summary>
		public TakePictureDestination(ShipmentModel Shipment)
		{
			InitializeComponent();

			shipment = Shipment;
			picStore = new ImageStoreModel();
			takePictureVM = new TakePictureDestinationViewModel();
			this.BindingContext = takePictureVM;
		}

		async void btnConfirm_Clicked(object sender, EventArgs e)
		{
			// Stays disabled while the awaits below run, so a second tap cannot start another
			// submission.
			btnConfirm.IsEnabled = false;

			if (picStore.ImageList.Count() > 0)
			{
				await PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);

				// The location and shipping codes come only from the first delivery note.
				picStore.ShipmentNo = shipment.ShipmentNo;
				picStore.LocationCode = shipment.DeliveryNotes.FirstOrDefault().ShipToCode;
				picStore.ShippingCode = shipment.DeliveryNotes.FirstOrDefault().ShippingCode;


				await PopupNavigation.Instance.PopAsync(true);
				var service = new ShipmentService();
				// The status update is awaited before the images are sent, so the two calls never
				// overlap.
				await service.UpdateStatus(shipment.ShipmentNo, "UNLOADING", shipment.DeliveryNotes, "", "", "");
				await new ImageStoreService().ConfirmDestination(picStore);
				await PopupNavigation.Instance.PushAsync(new ConfirmPopup(takePictureVM.Resources["Complete"], takePictureVM.Resources["TakePictureComplete"], "ALERT"));
				// The home page replaces the whole navigation stack; the completion popup stays on
				// top of it for one second before it is dismissed.
				Application.Current.MainPage = new NavigationPage(new DriverHome());
				await Task.Delay(1000);
				await PopupNavigation.Instance.PopAsync(true);
			}
			else
			{
				// With no photos nothing is sent and a warning is shown for two seconds.
				await PopupNavigation.Instance.PushAsync(new ConfirmPopup(takePictureVM.Resources["Warning"], takePictureVM.Resources["PictureError"], "ALERT"));
				await Task.Delay(2000);
				await PopupNavigation.Instance.PopAsync(true);
			}

			btnConfirm.IsEnabled = true;
		}

		async void TakePicture_Tapped(object sender, EventArgs e)
		{
			try
			{
				var CameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
				var StorageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
				var LocationStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

				// If any of the three permissions is missing, all three are requested together,
				// and the results replace the checked values.
				if (CameraStatus != PermissionStatus.Granted || StorageStatus != PermissionStatus.Granted || LocationStatus != PermissionStatus.Granted)
				{
					var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage, Permission.Location });
					CameraStatus = results[Permission.Camera];
					StorageStatus = results[Permission.Storage];
					LocationStatus = results[Permission.Location];
				}

				// The camera opens only when camera, storage and location are all granted;
				// otherwise the tap does nothing.
				if (CameraStatus == PermissionStatus.Granted && StorageStatus == PermissionStatus.Granted && LocationStatus == PermissionStatus.Granted)
				{
					CrossMedia.Current.Initialize();

					var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
					{
						Name = "order_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff"),
						Directory = "CALRENIA/TestTruck",
						PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
						SaveToAlbum = false,
						DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear
					});

					// A null file means no photo came back, so nothing is added.
					if (file == null)
					{
						return;
					}

					var udid = Xamarin.Forms.DependencyService.Get<CALRENIA.UWP.Interfaces.IDeviceInfoService>().GetIdentifier();
					var gps = Xamarin.Forms.DependencyService.Get<CALRENIA.UWP.Interfaces.IGPS>().getXY();
					var capturetime = DateTime.Now;
					var address = Xamarin.Forms.DependencyService.Get<CALRENIA.UWP.Interfaces.IDeviceInfoService>().GetAddress(gps.Latitude, gps.Longitude).Address;

					// The camera placeholder image and label are hidden once any photo exists.
					takePictureVM.ToogleImageCameraVisibility = false;
					takePictureVM.ToogleLblCameraVisibility = false;
					var absoluteLayout = new AbsoluteLayout();
					absoluteLayout.BackgroundColor = Color.Transparent;
					AbsoluteLayout.SetLayoutFlags(absoluteLayout, AbsoluteLayoutFlags.All);
					var stackLayoutImg = new StackLayout();
					stackLayoutImg.InputTransparent = false;
					stackLayoutImg.Spacing = 0;
					AbsoluteLayout.SetLayoutFlags(stackLayoutImg, AbsoluteLayoutFlags.None);
					AbsoluteLayout.SetLayoutBounds(stackLayoutImg, new Rectangle(0, 0, 90, 90));
					// The whole file is read into ImageBytes now; Gps is stored as
					// "latitude,longitude" and CaptureTime as day/month/year.
					var imageItem = new ImageDataModel
					{
						ImgURI = file.Path,
						ImageType = "DES", FileName = System.IO.Path.GetFileName(file.Path), ImageBytes = System.IO.File.ReadAllBytes(file.Path),
						Gps = gps.Latitude.ToString() + "," + gps.Longitude.ToString(),
						Address = address,
						CaptureTime = capturetime.ToString("dd/MM/yyyy HH:mm:ss"),
						UUID = udid
					};

					image = new Image {
						AnchorX = 0, AnchorY = 0, HeightRequest = 80, WidthRequest = 90,
						Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Start,BindingContext = stackLayoutImg
					};
					// The binding resolves against imageItem, set on the next line, so the
					// thumbnail shows the file at ImgURI.
					image.SetBinding(Xamarin.Forms.Image.SourceProperty, "ImgURI");
					image.BindingContext = imageItem;

					imageTruckBack.ImgURI = imageItem.ImgURI;
					imageTruckLeft.ImgURI = imageItem.ImgURI;
					imageTruckRight.ImgURI = imageItem.ImgURI;

					btnDelete = new Button
					{
						AnchorX = 0,
						AnchorY = 0,
						WidthRequest = 30,
						HeightRequest = 110,
						Text = "X ",
						Opacity = 0.7,
						FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
						VerticalOptions = LayoutOptions.Start,
						HorizontalOptions = LayoutOptions.End,
						TextColor = (Color)Application.Current.Resources["SecondaryColor"],
						FontAttributes = FontAttributes.Bold,
						BackgroundColor = Color.Transparent,
						InputTransparent = false,
						BindingContext = new { absoluteLayout, stackLayoutImg, imageItem}
					};
					// The lambda captures this photo's own locals, so each button removes only its
					// own thumbnail and list entry even though the btnDelete field is overwritten
					// on each capture.
					btnDelete.Clicked += async (s, EventArgs) =>
					{
						var delete = await DisplayAlert(takePictureVM.Resources["DeletePicture"], "", takePictureVM.Resources["Delete"], takePictureVM.Resources["Cancel"]);
						if (delete)
						{
							absoluteLayout.Children.Remove(stackLayoutImg);
							picStore.ImageList.Remove(imageItem);
							// The frame is shown again only when one or two photos remain, e.g.
							// deleting one of three leaves 2.
							if (picStore.ImageList.Count() > 0 && picStore.ImageList.Count() < 3)
							{
								frameImg.IsEnabled = true;
								frameImg.IsVisible = true;
							}
						}
					};

					stackLayoutImg.Children.Add(image);
					stackLayoutImg.Children.Add(btnDelete);
					absoluteLayout.Children.Add(stackLayoutImg);

					stackPict.Children.Add(absoluteLayout);

					// The count is taken before the add below, so a value of 2 means this is the
					// third photo, and the frame is hidden to stop a fourth.
					if (picStore.ImageList.Count() >= 2)
					{
						frameImg.IsEnabled = false;
						frameImg.IsVisible = false;
					}

					picStore.ImageList.Add(imageItem);
				}

			}
			catch (Exception ex)
			{
				// Any failure in permissions, camera, file reading or the device services ends
				// here as an alert.
				await DisplayAlert("alert", "Error" + ex.Message, "OK");
			}
		}


		protected override bool OnBackButtonPressed()
		{
			// Returning true stops the default back handling after this page has been popped
			// itself.
			Navigation.PopAsync(true);
			return true;
		}
	}
}
