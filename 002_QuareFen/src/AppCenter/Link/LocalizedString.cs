/*
 * Same lookup as LStrResource: a XAML markup extension that returns the provider's string for
 * ResourceKey, falls back to the key's text, then optionally strips underscores and appends "...".
 */
#region

using System;
using System.Windows.Markup;
using CommonServiceLocator;

#endregion

namespace QuareFen.AppCenter.Link;

[MarkupExtensionReturnType(typeof(string))]
public class LocalizedString : MarkupExtension
{
    /// <summary>
    /// Fetched once from the service locator at type initialization, so the locator must be
    /// configured before this type is first used.
    /// </summary>
    private static IAppResourcesProvider appResourcesProvider = ServiceLocator.Current.GetInstance<IAppResourcesProvider>();
    private object resourceKey;


    public LocalizedString()
    {
    }

    public LocalizedString(object resourceKey)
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
        // Reached when the parameterless constructor was used and ResourceKey was never assigned.
        if (ResourceKey == null)
        {
            throw new InvalidOperationException("No resource key.");
        }

        string value = appResourcesProvider.GetString(ResourceKey.ToString());
        string str = null;
        if (value != null)
        {
            str = value;
        }
        else
        {
            str = ResourceKey.ToString();
        }

        // Every underscore is removed, not just the first.
        str = IgnoreAccessKeys ? str.Replace("_", string.Empty) : str;
        str = EndsWithEllipsis ? str + "..." : str;
        return str;
    }
}
