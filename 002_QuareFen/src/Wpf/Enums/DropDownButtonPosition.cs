namespace QuareFen.Wpf.Enums
{
    /// <summary>
    /// The side of a <see cref="Controls.DropDownButton"/> that holds its drop-down part; the
    /// button goes to the visual state "DropDownButtonAt" + the value's name.
    /// </summary>
    public enum DropDownButtonPosition
    {
        Left,
        Right
    }
}
