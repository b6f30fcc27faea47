/*
 * Maps a dialog MessageBoxImage value to an icon that DpiAwareImageTools loads from a base name
 * and a file extension.
 */
using System;
using System.Globalization;
using System.Windows.Media.Imaging;

using QuareFen.Wpf.Dialogs;

namespace QuareFen.Wpf.Converters
{
	public class MessageBoxImageToBitmapConverter : BaseValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			BitmapImage img=null;
			// The unboxing cast throws for null or for a value of another type.
			var msgboxImg = (MessageBoxImage)value;
			switch (msgboxImg)
			{
			case MessageBoxImage.Asterisk:
				img = DpiAwareImageTools.LoadImage("information", "png");
				break;
			case MessageBoxImage.Hand:
				img = DpiAwareImageTools.LoadImage("error", "png");
				break;
			case MessageBoxImage.Exclamation:
				img = DpiAwareImageTools.LoadImage("warning", "png");
				break;
			case MessageBoxImage.Question:
				img = DpiAwareImageTools.LoadImage("question", "png");
				break;
			case MessageBoxImage.Done:
				img = DpiAwareImageTools.LoadImage("MessageBoxDone", "png");
				break;
			// Any value not listed converts to null, so no image is shown.
			default:
				break;
			}
			return img;
		}
	}
}
