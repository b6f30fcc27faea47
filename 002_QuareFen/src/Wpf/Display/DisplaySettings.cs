namespace QuareFen.Wpf.Display
{
    /// <summary>
    /// Useful class for gettings or setting common display settings like DPI scale factor.
    /// </summary>
    public class DisplaySettings
    {
        /// <summary>
        /// Calculates the scale factor for the actual DPI value.
        /// </summary>
        /// <value>
        /// Scale factor if actual DPI 
        /// </value>
        public static DpiScaleFactor ScaleFactor
        {
            // This is recomputed on every read. None results only for a negative DPI, because the
            // ranges cover 0 to int.MaxValue. For example, 96 gives Small and 144 gives Large.
            get
            {
                int dpiLevel = DpiHelper.GetCurrentDPI();

                DpiScaleFactor scaleFactor = DpiScaleFactor.None;
                string imageDecoration = string.Empty; // = 100%
                // DpiHelper thresholds are used here, while DpiAwareImageTools uses UIHelper's
                // copies.
                if (DpiHelper.SmallLowerTreshold <= dpiLevel && dpiLevel <= DpiHelper.SmallUpperTreshold)
                {
                    scaleFactor = DpiScaleFactor.Small;
                }
                else if (DpiHelper.MediumLowerTreshold <= dpiLevel && dpiLevel <= DpiHelper.MediumUpperTreshold)
                {
                    scaleFactor = DpiScaleFactor.Medium;
                }
                else if (DpiHelper.LargeLowerTreshold <= dpiLevel && dpiLevel <= DpiHelper.LargeUpperTreshold)
                {
                    scaleFactor = DpiScaleFactor.Large;
                }
                else if (DpiHelper.XLargeLowerTreshold <= dpiLevel && dpiLevel <= DpiHelper.XLargeUpperTreshold)
                {
                    scaleFactor = DpiScaleFactor.ExtraLarge;
                }
                return scaleFactor;
            }
        }
    }
}
