/*
 * A folder filter whose Passes accepts every Outlook folder without checking anything.
 */
namespace Business.Entities.Config
{
    public class BlankFolderFilter : IFolderFilter
    {
        #region IFolderFilter Members

        public bool Passes(OutlookFolder folder)
        {
            return true;	            
        }
		    
		#endregion
    }
}
