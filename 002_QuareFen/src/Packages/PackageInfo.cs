namespace QuareFen;

/// <summary>
/// Identity of a product package. AppName names its descriptors on the update host; FamilyName is
/// "Id_PublisherId", the form Windows gives a package family name. Equal when all four parts are.
/// In namespace QuareFen, the one namespace all its users (001 Installations, view models,
/// analytics) see without a using.
/// </summary>
public record PackageInfo(string Id, string AppName, string PublisherId, PackageType PackageType)
{
    public string FamilyName => $"{Id}_{PublisherId}";
}

public enum PackageType
{
    Bundle,
    Package,
    OptionalPackage,
}
