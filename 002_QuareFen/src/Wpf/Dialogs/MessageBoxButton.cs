namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// The buttons a <see cref="MessageBoxDialog"/> shows.
    /// </summary>
    public enum MessageBoxButton
    {
        OK
    }
}
