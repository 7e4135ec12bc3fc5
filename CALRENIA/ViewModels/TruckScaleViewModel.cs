/*
 * Exposes a bindable sequence of truck scales. It starts as an empty list set through the
 * property, so bindings see no null at first.
 */
using System.Collections.Generic;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class TruckScaleViewModel : BaseViewModel
    {
        public IEnumerable<TruckScaleModel> _truckscale;
        public IEnumerable<TruckScaleModel> TruckScale
        {
            get => _truckscale;
            set { SetProperty(ref _truckscale, value); OnPropertyChanged(nameof(TruckScale)); }
        }

        public TruckScaleViewModel()
        {
          TruckScale = new List<TruckScaleModel>();
        }
    }
}
