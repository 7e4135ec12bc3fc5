// Stands in for ZXing.Net.Mobile 2.x (namespace ZXing.Mobile): the scanning options; ZXing.Result is the real ZXing.Net one.
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public bool? TryHarder { get; set; }

        public bool? PureBarcode { get; set; }

        public bool? AutoRotate { get; set; }

        public bool? UseFrontCameraIfAvailable { get; set; }

        public int DelayBetweenContinuousScans { get; set; } = 1000;

        public int DelayBetweenAnalyzingFrames { get; set; } = 150;

        public int InitialDelayBeforeAnalyzingFrames { get; set; } = 300;

        public bool UseNativeScanning { get; set; }
    }
}
