using System;
using System.Text;

namespace QuareFen.Extensions.Exceptions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The type and message of the exception and of each inner exception, one per line.
        /// </summary>
        public static string RecursiveMessageDump(this Exception exception)
        {
            var dump = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                dump.AppendLine($"{current.GetType().FullName}: {current.Message}");
            }

            return dump.ToString();
        }
    }
}
