/*
 * Declares a test deciding whether a given OutlookFolder passes a filter.
 */
namespace Business.Entities.Config
{
    public interface IFolderFilter
    {
        bool Passes(OutlookFolder folder);
    }
}
