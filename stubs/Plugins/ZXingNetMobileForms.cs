// Stands in for ZXing.Net.Mobile.Forms 2.x: the scanner view (the phone's camera delivers what it reads) and page.
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView), null);

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        public MobileBarcodeScanningOptions Options
        {
            get { return (MobileBarcodeScanningOptions)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        /// <summary>
        /// Both AutoFocus overloads do nothing here; in ZXing.Net.Mobile they ask the camera to
        /// focus.
        /// </summary>
        public void AutoFocus()
        {
        }

        public void AutoFocus(int x, int y)
        {
        }

        // Phone side: the camera read this code; it is delivered only while scanning and analyzing (returns whether it was).
        public bool RaiseScanResult(Result result)
        {
            var handler = OnScanResult;
            if (!IsScanning || !IsAnalyzing || handler == null)
                return false;
            handler(result);
            return true;
        }
    }

    /// <summary>
    /// Empty here, unlike the library's page, which hosts a scanner view with an overlay.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
    }
}
