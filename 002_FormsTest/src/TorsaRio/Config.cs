using System.IO;
using System.Xml.Serialization;
using Business.Entities;

namespace TorsaRio
{
    /// <summary>
    /// Text size of the task rows and the list combo; Normal is the settings form's name for Medium.
    /// </summary>
    public enum FontSizeEnum
    {
        Small = 0,
        Medium = 1,
        Normal = 1,
        Large = 2
    }

    /// <summary>
    /// Slots that Timing.Time tags its entries with.
    /// </summary>
    public static class Timeslot
    {
        public const int SetTask0 = 0;
        public const int SetTask6 = 6;
    }

    /// <summary>
    /// The mobile program's settings, kept as XML in Context.ConfigPath. IsNew stays true for the
    /// whole run that found no saved settings.
    /// </summary>
    public class Config
    {
        public static string FileName = "TorsaRio.config.xml";

        public Config()
        {
            MaxTasksPerPage = 20;
            RightHandedCheckBoxes = true;
            FontSize = FontSizeEnum.Medium;
            AutoSyncIntervalMinutes = 60;
            OutlookWinsSyncConflict = true;
        }

        /// <summary>
        /// The Google session of the last sign-in; null when signed out.
        /// </summary>
        public CookieCollection Cookies { get; set; }
        public string Username { get; set; }
        public bool IsGoogleAppsAccount { get; set; }
        public string GoogleAppsDomain { get; set; }
        public int MaxTasksPerPage { get; set; }
        public bool RightHandedCheckBoxes { get; set; }
        public FontSizeEnum FontSize { get; set; }
        public bool IsLicenseAccepted { get; set; }
        public bool AutoSyncOnStart { get; set; }
        public bool AutoSyncOnClose { get; set; }
        public bool AutoSyncInBackground { get; set; }
        public int AutoSyncIntervalMinutes { get; set; }
        public bool OutlookWinsSyncConflict { get; set; }
        public bool HideCompletedTasks { get; set; }

        [XmlIgnore]
        public bool IsNew { get; set; }

        public string UsernameText
        {
            get { return Username ?? "No one"; }
        }

        public string GoogleAppsDomainOrNull
        {
            get { return IsGoogleAppsAccount ? GoogleAppsDomain : null; }
        }

        static string FilePath
        {
            get { return Path.Combine(Business.Context.ConfigPath, FileName); }
        }

        public static Config Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Config { IsNew = true };
            }
            using (var stream = File.OpenRead(FilePath))
            {
                var config = (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
                // A config saved signed out comes back with an empty collection, not null.
                if (config.Cookies != null && config.Cookies.Count == 0)
                {
                    config.Cookies = null;
                }
                return config;
            }
        }

        public void Save()
        {
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(Config)).Serialize(stream, this);
            }
        }
    }
}
