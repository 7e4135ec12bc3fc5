/*
 * Holds two settable visibility flags, one for a camera image and one for a camera label. Both
 * start as true and change through SetProperty.
 */
namespace CALRENIA.ViewModels
{
    public class TakePictureDestinationViewModel : BaseViewModel
    {
        bool imageCameraVisibility = true;
        bool lblCameraVisibility = true;
        public bool ToogleImageCameraVisibility
        {
            get { return imageCameraVisibility; }
            set { SetProperty(ref imageCameraVisibility, value); }
        }
        public bool ToogleLblCameraVisibility
        {
            get { return lblCameraVisibility; }
            set { SetProperty(ref lblCameraVisibility, value); }
        }
    }
}
