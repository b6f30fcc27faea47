/*
 * Extracts the first icon in a file as a managed Icon of either the large or small size, releasing
 * every native handle it obtains.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Wpf.Windows.FrameworkFork;
    using System;
    using System.Drawing;

    public class IconHelper
    {
        public static Icon ExtractIcon(string path, bool largeIcon)
        {
            var largeIconPtr = new IntPtr[1];
            var smallIconPtr = new IntPtr[1];

            var iconResourceIndex = 0;

            try
            {
                // Asks for one icon at index 0; a count of zero means nothing was extracted, and
                // null is returned.
                if (NativeMethods.ExtractIconEx(path, iconResourceIndex, largeIconPtr, smallIconPtr, 1) > 0)
                {
                    var targetPtr = largeIcon ? largeIconPtr[0] : smallIconPtr[0];

                    if (targetPtr != IntPtr.Zero)
                    {
                        // The clone gives an Icon that no longer depends on the native handle, so
                        // the handle can be destroyed here. Its slot is then zeroed so the finally
                        // block does not destroy it twice.
                        var icon = (Icon)Icon.FromHandle(targetPtr).Clone();

                        NativeMethods.DestroyIcon(targetPtr);
                        (largeIcon ? largeIconPtr : smallIconPtr)[0] = IntPtr.Zero;

                        return icon;
                    }
                }

                return null;
            }
            finally
            {
                foreach (var iconPtr in largeIconPtr)
                {
                    if (iconPtr != IntPtr.Zero)
                    {
                        NativeMethods.DestroyIcon(iconPtr);
                    }
                }

                foreach (var iconPtr in smallIconPtr)
                {
                    if (iconPtr != IntPtr.Zero)
                    {
                        NativeMethods.DestroyIcon(iconPtr);
                    }
                }
            }
        }
    }
}
