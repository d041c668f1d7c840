namespace FormsTest.Logic
{
    /// <summary>
    /// Runs at start on the loaded config and records which program version ran it last.
    /// </summary>
    public class ConfigVersioner
    {
        private readonly Config _config;
        private readonly OutlookApi2010 _outlookApi;

        public ConfigVersioner(Config config, OutlookApi2010 outlookApi)
        {
            _config = config;
            _outlookApi = outlookApi;
        }

        /// <summary>
        /// Saves the config only when the version differs from the one stored.
        /// </summary>
        public void Process()
        {
            string version = Business.Context.GetAssemblyVersion();
            if (_config.LastRunVersionNo == version)
            {
                return;
            }
            _config.LastRunVersionNo = version;
            _config.Save();
        }
    }
}
