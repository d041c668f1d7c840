using System.Drawing;
using FormsTest.Logic;

namespace FormsTest.Entities
{
    /// <summary>
    /// Position, expanded size and details mode of the sync window, kept in the registry beside
    /// the config.
    /// </summary>
    public class SyncWindowState
    {
        private const string RegistryKey = "syncwindow";

        public SyncWindowState()
        {
        }

        public SyncWindowState(Size windowSize, Point windowLocation, bool isInDetailsView)
        {
            WindowSize = windowSize;
            WindowLocation = windowLocation;
            IsInDetailsView = isInDetailsView;
        }

        public Size WindowSize { get; set; }

        public Point WindowLocation { get; set; }

        public bool IsInDetailsView { get; set; }

        /// <summary>
        /// Null when nothing is stored yet.
        /// </summary>
        public static SyncWindowState Load()
        {
            return RegistrySaver.Load<SyncWindowState>(RegistryKey);
        }

        public void Save()
        {
            new RegistrySaver(RegistryKey).Save(this);
        }
    }
}
