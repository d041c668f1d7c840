/*
 * Opens upgrade web pages. DownloadLatest builds an installer address from the detected Outlook
 * version and passes it to the shell. ShowChangeLog does the same for a change log keyed by the
 * running assembly version.
 */
using System.Diagnostics;

namespace FormsTest.Logic
{
    public class VersionUpgrader
    {
        public static void DownloadLatest()
        {
            var officeVersion = Context.GetOutlookVersion();
            string officeName = string.Empty;

            // Each known version maps to its own path segment. Any other version becomes
            // "UnknownOutlookVersion-" plus the raw version string, so a download is still
            // attempted.
            if (officeVersion == Entities.OutlookVersion.Outlook2010)
            {
                officeName = "Outlook2010";
            }
            else if (officeVersion == Entities.OutlookVersion.Outlook2007)
            {
                officeName = "Outlook2007";
            }
            else if (officeVersion == Entities.OutlookVersion.Outlook2003)
            {
                officeName = "Outlook2003";
            }
            else
            {
                officeName = "UnknownOutlookVersion-" + Context.GetOutlookVersionString();
            }

            string downloadUrl = "https://www.product-site.example/files/{0}/newest/TorsaRio.msi";
            // string.Format places the segment into the {0} slot of the path.
            downloadUrl = string.Format(downloadUrl, officeName);

            // Process.Start with an address lets the shell open it in the default handler. The
            // method returns without waiting for the download.
            Process.Start(downloadUrl);
        }

        internal static void ShowChangeLog()
        {
            var assemblyVersion = Business.Context.GetAssemblyVersion();

            var changeLogUri = "http://www.product-site.example/changelog.php?myVersion={0}";
            // The assembly version fills the {0} query value, so the change log page knows which
            // version is running.
            changeLogUri = string.Format(changeLogUri, assemblyVersion);

            Process.Start(changeLogUri);
        }

    }
}
