/*
 * Exposes the running application's version as a System.Version value.
 */
namespace QuareFen.AppCenter
{
    using System;

    public interface IAppVersionProvider
    {
        Version AppVersion { get; }
    }
}
