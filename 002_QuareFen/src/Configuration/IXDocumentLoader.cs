/*
 * Tries to load an XML document from a path and reports whether it succeeded.
 */
using System.Xml.Linq;

namespace QuareFen.Configuration;

public interface IXDocumentLoader
{
    bool TryLoadDocument(string documentPath, out XDocument xDocument);
}
