using QuareFen.Core.Contracts.Interfaces;
using System;
using System.IO;
using System.Xml.Linq;

namespace QuareFen.Configuration;

public class XDocumentLoader : IXDocumentLoader
{
    private readonly ILogger logger;

    public XDocumentLoader(ILogger logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// A missing file returns false quietly; a file that is not XML is logged and returns false.
    /// </summary>
    public bool TryLoadDocument(string documentPath, out XDocument xDocument)
    {
        xDocument = null;
        if (!File.Exists(documentPath))
        {
            return false;
        }

        try
        {
            xDocument = XDocument.Load(documentPath);
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError($"{nameof(XDocumentLoader)}: Failed to load {documentPath}", ex);
            return false;
        }
    }
}
