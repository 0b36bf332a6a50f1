/*
 * Wraps the settings plugin's key-value store in static typed properties so values persist across
 * app runs. Each getter returns the stored value or a fixed default when the key is absent; each
 * setter writes or overwrites it. Keys are the property names via nameof, except GeneralSettings,
 * which uses a constant key. Other code shares state through it, such as the user id and app id
 * that InAppPay reads.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RateMyPicture.Services
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched on each access instead of cached, so every property goes through the plugin's
        /// current instance.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        private const string SettingsKey = "settings_key";
        /// <summary>
        /// An unset GeneralSettings reads back as an empty string.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;
        #endregion


        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }
        /// <summary>
        /// NotificationTokin
        /// </summary>
        public static string NotificationTokin
        {
            get
            {
                // An unset token reads as an empty string, not null.
                return AppSettings.GetValueOrDefault(nameof(NotificationTokin), "");
            }
            set
            {
                // The key is the property's name, so renaming the property would read a different
                // stored value.
                AppSettings.AddOrUpdateValue(nameof(NotificationTokin), value);
            }
        }


        /// <summary>
        /// PhotoDaily
        /// </summary>
        public static int PhotoDaily
        {
            get
            {
                // Reads as 20 until a value has been stored.
                return AppSettings.GetValueOrDefault(nameof(PhotoDaily), 20);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(PhotoDaily), value);
            }
        }


        /// <summary>
        /// Settings.Male
        /// </summary>
        public static bool Male
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Male), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Male), value);
            }
        }

        /// <summary>
        /// Settings.Female
        /// </summary>
        public static bool Female
        {
            get
            {
                // Defaults to true while Male defaults to false, so a fresh install reads Female
                // only.
                return AppSettings.GetValueOrDefault(nameof(Female), true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Female), value);
            }
        }

        /// <summary>
        /// Settings.UserId
        /// </summary>
        public static string UserId
        {
            get
            {
                // Empty until set; InAppPay passes this to GetUserAsync to find the user to
                // credit.
                return AppSettings.GetValueOrDefault(nameof(UserId), "");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(UserId), value);
            }
        }


        /// <summary>
        /// Settings.Regesterd
        /// </summary>
        public static bool Regesterd
        {
            get
            {
                // Reads as false until a value is stored.
                return AppSettings.GetValueOrDefault(nameof(Regesterd), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Regesterd), value);
            }
        }


        /// <summary>
        /// Settings.Daily
        /// </summary>
        public static bool Daily
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Daily), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Daily), value);
            }
        }


        /// <summary>
        /// SearchDailyTime
        /// </summary>
        public static DateTime SearchDailyTime
        {
            get
            {
                // With no stored value the getter returns the current UTC time, so each read of an
                // unset key gives a different value.
                return AppSettings.GetValueOrDefault(nameof(SearchDailyTime), DateTime.UtcNow);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(SearchDailyTime), value);
            }
        }


        /// <summary>
        /// AppId
        /// </summary>
        public static string AppId
        {
            get
            {
                // Empty until InAppPay generates and stores an id before its first purchase.
                return AppSettings.GetValueOrDefault(nameof(AppId), "");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(AppId), value);
            }
        }

    }
}
