/*
 * Folder filter that keeps the SyncConfig it is given, though Passes returns true for every folder
 * without consulting it.
 */
namespace Business.Entities.Config
{
    public class SelectableFolderFilter : IFolderFilter
    {
        SyncConfig _config;

        public SelectableFolderFilter(SyncConfig config)
        {
            _config = config;
        }
		
        #region IFolderFilter Members

        public bool Passes(OutlookFolder folder)
        {
            return true;	            
        }
		    
		#endregion
    }
}
