using System;
using System.Xml.Linq;

namespace QuareFen.Configuration;

/// <summary>
/// Loads the document at the path and loads it again once the reload interval has passed, so a
/// changed file is seen while the program runs. A missing or broken file gives an empty document.
/// </summary>
public class ReloadingXDocumentProvider : IXDocumentProvider
{
    private static readonly TimeSpan DefaultReloadInterval = TimeSpan.FromSeconds(5);

    private readonly object sync = new object();
    private readonly IXDocumentLoader xDocumentLoader;
    private readonly string documentPath;
    private readonly TimeSpan reloadInterval;
    private XDocument document;
    private DateTime loadedAtUtc;

    public ReloadingXDocumentProvider(IXDocumentLoader xDocumentLoader, string documentPath, TimeSpan? reloadInterval = null)
    {
        this.xDocumentLoader = xDocumentLoader;
        this.documentPath = documentPath;
        this.reloadInterval = reloadInterval ?? DefaultReloadInterval;
    }

    public XDocument GetDocument()
    {
        lock (sync)
        {
            if (document == null || DateTime.UtcNow - loadedAtUtc >= reloadInterval)
            {
                document = xDocumentLoader.TryLoadDocument(documentPath, out var loaded) ? loaded : new XDocument();
                loadedAtUtc = DateTime.UtcNow;
            }

            return document;
        }
    }
}
