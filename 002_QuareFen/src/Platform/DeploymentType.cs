namespace QuareFen.Platform
{
    /// <summary>
    /// How the running program was installed; the names are those of QuareFen.Constants.DeploymentTypes.
    /// </summary>
    public enum DeploymentType
    {
        Desktop,
        SideLoading,
        MicrosoftStore,
    }
}
