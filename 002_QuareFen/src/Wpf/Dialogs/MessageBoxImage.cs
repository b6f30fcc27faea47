namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// The icon a <see cref="MessageBoxDialog"/> shows; None shows no icon.
    /// </summary>
    public enum MessageBoxImage
    {
        None,
        Hand,
        Question,
        Exclamation,
        Asterisk,
        Done
    }
}
