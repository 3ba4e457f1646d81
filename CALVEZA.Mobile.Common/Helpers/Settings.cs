/*
 * Persists device and session values as key-value pairs through the cross-platform settings
 * plugin. Each property reads with a fallback and writes with AddOrUpdateValue, so nothing is held
 * in memory and every get goes to the store.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace CALVEZA.Mobile.Common.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        private const string DeviceGuidKey = "Guid_Key";
        /// <summary>
        /// The stored key names differ from the property names, and changing any key string leaves
        /// values saved under the old one unreachable.
        /// </summary>
        private const string SessionIdKey = "Gateway_Id_Key";
        private const string DeviceNeedsVerificationKey = "Device_Needs_Verification_Key";
		private const string OldWayKey = "Old_Way_Key";
		private const string DeviceTokenKey = "DeviceToken";

        /// <summary>
        /// Resolved on every access rather than cached in a field.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static Guid DeviceGuid
        {
            get
            {
                // Guid.Empty is returned until a value is set, so a stored empty Guid cannot be
                // told apart from no value.
                return AppSettings.GetValueOrDefault(DeviceGuidKey, Guid.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DeviceGuidKey, value);
            }
        }

        public static string SessionId
        {
            get
            {
                // An empty string likewise stands for an unset session.
                return AppSettings.GetValueOrDefault(SessionIdKey, string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SessionIdKey, value);
            }
        }
		
        public static bool DeviceNeedsVerification
        {
            get
            {
                // False is both the default and a valid stored value.
                return AppSettings.GetValueOrDefault(DeviceNeedsVerificationKey, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DeviceNeedsVerificationKey, value);
            }
        }

        public static string DeviceToken 
        {
            get
            {
                return AppSettings.GetValueOrDefault(DeviceTokenKey, string.Empty);
            }
            set 
            {
                AppSettings.AddOrUpdateValue(DeviceTokenKey, value);
            }
        }

		public static bool OldWayChecked
		{
			get
			{
				return AppSettings.GetValueOrDefault(OldWayKey, false);
			}
			set
			{
				AppSettings.AddOrUpdateValue(OldWayKey, value);
			}
		}
    }
}
