namespace QuareFen.Wpf
{
    /// <summary>
    /// The scaled image set to load for the screen's DPI (see <see cref="Display.DisplaySettings"/>);
    /// None loads the image without a scale decoration.
    /// </summary>
    public enum DpiScaleFactor
    {
        None,
        Small,
        Medium,
        Large,
        ExtraLarge
    }
}
