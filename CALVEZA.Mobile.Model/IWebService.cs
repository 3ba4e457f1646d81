/*
 * Builds an API client of type T for a base path, given a session-id supplier.
 */
using System;

namespace CALVEZA.Mobile.Model
{
    public interface IWebService
    {
        T GenerateApi<T>(string path, Func<string> getSessionId);
    }
}
