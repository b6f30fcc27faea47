/*
 * Error details shown to the user, plus a fixed new-request help link.
 */
namespace QuareFen.AppCenter;

public record InstallationErrorInfo(string ErrorName, string ErrorText, string Hyperlink)
{
    public string NewHelpCenterRequestHyperlink => "https://support.quarefen.example/hc/requests/new";
}
