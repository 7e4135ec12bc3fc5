namespace CALRENIA.Resources
{
    // DriverDayOffEN/TH.Designer.cs are the designers of CheckInEN/TH.resx under another class name: these are their real names.
    internal class CheckInEN : DriverDayOffEN { }
    internal class CheckInTH : DriverDayOffTH { }
}
