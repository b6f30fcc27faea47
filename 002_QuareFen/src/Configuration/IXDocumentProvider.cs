/*
 * Supplies an XML document; the caller passes no path or other arguments.
 */
using System.Xml.Linq;

namespace QuareFen.Configuration;

public interface IXDocumentProvider
{
    XDocument GetDocument();
}
