namespace QuareFen.Wpf.Converters
{
    /// <summary>
    /// How <see cref="MultiBooleanToVisibilityConverter"/> joins its values.
    /// </summary>
    public enum BooleanOperator
    {
        And,
        Or
    }
}
