using System.Configuration;

namespace Sputnik.Properties
{
    /// <summary>
    /// The program's application settings: the connection string of the coridium data context
    /// (read from the program's .config file; empty when it gives none).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.ConnectionString)]
        [DefaultSettingValue("")]
        public string coridiumConnectionString
        {
            get { return (string)this["coridiumConnectionString"]; }
        }
    }
}
