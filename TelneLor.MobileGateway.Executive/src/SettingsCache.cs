using System;
using System.Collections.Generic;
using TelneLor.MobileGateway.BusinessObjects;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
	/// This class provides a singleton instance used for caching current server settings 
    /// retrieved from the TelneLor database, and also sets up an event handler to listen
    /// for further changes to any of the settings.
	/// </summary>
	internal sealed class SettingsCache
	{
        #region Data Fields
        private readonly Log _log = new Log();

        /// <summary>
        /// Eager static init with an explicit static constructor: the instance is built on first
        /// access to the type, once, and RefreshSettings runs at that point.
        /// </summary>
        private static readonly SettingsCache _instance = new SettingsCache();
        private readonly Dictionary<String, Setting> _settings = new Dictionary<String, Setting>();

        public static readonly String GATEWAY_PORT_SETTING = "GatewayPortNumber";
        public static readonly String EVENT_LOG_LEVEL_SETTING = "EventLogLevel";
        public static readonly String MAX_THREADPOOL_THREADS_SETTING = "MaxThreadPoolSize";
        public static readonly String IDLE_SESSION_TIMEOUT_SETTING = "IdleSessionTimeout";
        #endregion

        #region Accessors
        public static SettingsCache Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Events

        /// <summary>
        /// The empty delegate makes raising the event safe when there are no subscribers.
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> OnSettingChanged = delegate {};
        #endregion

        #region Constructors

        /// <summary>
        /// A singleton class with this default method is handled by the "lazy initialization"
        /// and then Double-Check Locking patterns, which I'm concerned this code style
        /// does not account for properly.
        /// http://en.wikipedia.org/wiki/Double-checked_locking#Usage_in_Java
        /// 
        /// Taking a different approach for this singleton with a static constructor in
        /// an effort to remove the need to lock when accessing properties, avoinding
        /// potential deadlocks altogether (I'm sure this causes other considerations, however)
        /// http://msdn.microsoft.com/en-us/library/aa645756(VS.71).aspx
        /// </summary>
        static SettingsCache ()
        {}

        private SettingsCache()
        {
            // The subscription comes before the initial load, so a change raised during loading
            // still updates the cache.
            Setting.OnServerSettingChanged += Setting_ServerSettingChanged;
            RefreshSettings();
        }
        #endregion

        #region Methods
        void Setting_ServerSettingChanged(object sender, Setting.ServerSettingChangedEventArgs e)
        {
            try
            {
                _log.InfoFormat("SettingCache received change notification for Setting '{0}'", e.SettingName);

                Setting setting = (Setting)sender;
                lock (_settings)
                {
                    // A clone is stored, and another clone goes to listeners, so no subscriber
                    // shares an object with the cache or with the sender.
                    _settings[e.SettingName] = setting.Clone();
                }

                // Raised outside the lock so handlers can call GetSetting without contending for
                // _settings.
                OnSettingChanged(this, new SettingChangedEventArgs(setting.Clone()));
            }
            catch (Exception ex)
            {
                _log.Error("SettingsCache.Setting_ServerSettingChanged() encountered exception.", ex);
            }
        }


        /// <summary>
        /// Gets a copy of the Setting BusinessObject associated with the name specified.
        /// Returns a copy of the object to preserve thread safety.
        /// </summary>
        public Setting GetSetting(String settingName)
        {
            Setting setting;
            try
            {
                lock (_settings)
                {
                    // An unknown name throws KeyNotFoundException, which is logged and rethrown;
                    // callers fall back to their defaults.
                    setting = _settings [settingName].Clone ();
                }
            }
            catch (Exception e)
            {
                _log.ErrorFormat("SettingsCache.GetSetting could not retrieve Setting with name '{0}' - {1}", 
                    settingName, e.ToString());
                throw;
            }
            
            return setting;
        }

        /// <summary>
        /// This method attempts to refresh cached setting info from the
        /// database.
        /// </summary>
        private void RefreshSettings()
        {
            try
            {
                _log.Info("SettingsCache will refresh settings from database...");
                SettingList settingsList;

                lock (_settings)
                {
                    settingsList = SettingList.GetSettingsList();
                    foreach (Setting setting in settingsList)
                    {
                        // Entries are overwritten by name, never cleared, so a setting that
                        // disappears from the database stays cached.
                        _settings[setting.Name] = setting;
                    }
                }

                _log.InfoFormat("SettingsCache refresh operation succeeded, settings cache contains {0} Setting objects", this._settings.Count);
                
            }
            catch (Exception e)
            {
                // A failed load leaves the cache empty or partly filled; later GetSetting calls
                // then throw for the missing names.
                _log.ErrorFormat("Error in SettingsCache.RefreshSettings. Error occurred attempting to retrieve settings from the database: {0}", e.ToString());
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Event data describing a changed server setting.
        /// </summary>
        public class SettingChangedEventArgs : EventArgs
        {
            public SettingChangedEventArgs(Setting newSetting)
            {
                NewSetting = newSetting;
            }

            /// <summary>
            /// Gets the changed setting.
            /// </summary>
            public Setting NewSetting { get; private set; }

            /// <summary>
            /// Gets the name of the changed setting.
            /// </summary>
            public String SettingName
            {
                get { return NewSetting.Name; }
            }
        }

        #endregion

    }
}
