using System;
using System.Configuration;
using System.Collections.Specialized;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Helper methods for getting settings from the App.config.
    /// </summary>
    public static class AppConfigHelper
    {
        /// <summary>
        /// Gets the value from the given Section Name with the given Key.  If the value is not found, then returns the defaultValue
        /// Has exception handling for converting the string value to a value of type T.
        /// </summary>
        /// <typeparam name="T">Type of the return value.</typeparam>
        /// <param name="section">Name of the section to pull the Key/Value from.</param>
        /// <param name="key">Key in the given Section to find the Value for.</param>
        /// <param name="defaultValue">Default value to return if the Value cannot be located or cast to the given type, T.</param>
        /// <returns>Value from App.config.  Default value if Value is not located or cannot be cast to T.</returns>
        public static T GetKeyValue<T>(string section, string key, T defaultValue)
        {
            // Settings are read only from a section handled as a NameValueCollection; a missing
            // section or one of any other shape falls through to the default.
            if (ConfigurationManager.GetSection(section) is NameValueCollection collection)
            {
                string stringValue = collection.Get(key);
                // A key that is absent or empty is treated as unset and gives the default, so an
                // empty value can never be converted to T.
                if (!string.IsNullOrEmpty(stringValue))
                {
                    try
                    {
                        // Convert.ChangeType uses the current culture, so a decimal or date
                        // setting is read by the machine's locale rules.
                        return (T)Convert.ChangeType(stringValue, typeof(T));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, $"Unable to cast {stringValue} as {typeof(T)}.");
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Caches the value after the first read, so changes to the config file while the app runs
        /// are not picked up.
        /// </summary>
        private static int? deviceStatusUpdateRetryCount;
        /// <summary>
        /// Gets the DeviceStatusUpdateRetryCount from the App.config Section, "DefaultSetting".
        /// </summary>
        public static int DeviceStatusUpdateRetryCount
        {
            get
            {
                if (!deviceStatusUpdateRetryCount.HasValue)
                {
                    // Falls back to 1 retry when the setting is missing or not a valid integer.
                    int retryCount = GetKeyValue("DefaultSetting", "DeviceStatusUpdateRetryCount", 1);
                    deviceStatusUpdateRetryCount = retryCount;
                }
                return deviceStatusUpdateRetryCount.Value;
            }
        }

    }
}
