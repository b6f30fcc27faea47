/*
 * Immutable record pairing an image name and URL with its WPF image source.
 */
using System.Windows.Media;


namespace QuareFen.AppCenter;

public record ImageInfo(string Name, string Url, ImageSource ImageSource);
