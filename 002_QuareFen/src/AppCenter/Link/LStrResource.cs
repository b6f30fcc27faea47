/*
 * XAML markup extension turning a resource key into display text: the shared provider's string for
 * the key, or the key's own text if there is none, optionally without underscores and with an
 * ellipsis.
 */
using System;
using System.Windows.Markup;
using CommonServiceLocator;

namespace QuareFen.AppCenter.Link;

[MarkupExtensionReturnType(typeof(string))]
public class LStrResource : MarkupExtension
{
    /// <summary>
    /// Resolved once from the service locator at type initialization and shared by all instances,
    /// so the locator must be configured first.
    /// </summary>
    private static IAppResourcesProvider appResourcesProvider = ServiceLocator.Current.GetInstance<IAppResourcesProvider>();
    private object resourceKey;
    public LStrResource()
    {
    }

    public LStrResource(object resourceKey)
    {
        this.resourceKey = resourceKey ?? throw new ArgumentNullException(nameof(resourceKey));
    }

    [ConstructorArgument("resourceKey")]
    public object ResourceKey
    {
        get => resourceKey;
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            resourceKey = value;
        }
    }

    public bool IgnoreAccessKeys { get; set; }

    public bool EndsWithEllipsis { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        if (ResourceKey == null)
        {
            throw new InvalidOperationException("No resource key.");
        }

        string value = appResourcesProvider.GetString(ResourceKey.ToString());
        string str = null;
        if (value is not null)
        {
            str = value;
        }
        else
        {
            str = ResourceKey.ToString();
        }

        // Underscores are removed before the ellipsis is added: key "Save_As" unresolved, with
        // both flags set, gives "SaveAs...".
        str = IgnoreAccessKeys ? str.Replace("_", string.Empty) : str;
        str = EndsWithEllipsis ? str + "..." : str;
        return str;
    }
}
