/*
 * API base address, read from an environment variable on each access or else a fixed default, and
 * a constant key.
 */
using System;

namespace CALVEZA.Mobile.Common
{
    public static class WhiteLabelConstants
    {
        public static string ApiBaseUrl => Environment.GetEnvironmentVariable("CALVEZA_API_URL") ?? "http://127.0.0.1:5080";

        public const string ApiKey = "CALVEZA-Mobile";
    }
}
