using System;
using System.Reflection;

namespace QuareFen.Utils
{
    public static class ApplicationVersion
    {
        /// <summary>
        /// The version of the program's executable assembly.
        /// </summary>
        public static Version GetCurrentApplicationVersion()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
        }
    }
}
