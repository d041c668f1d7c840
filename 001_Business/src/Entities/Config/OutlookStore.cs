/*
 * Two CSLA business types: a store with a name and an identifier, each held as a registered
 * managed property, and a plain editable list of such stores with no added behavior.
 */
using Csla;

namespace Business.Entities.Config
{
    public class OutlookStore : BusinessBase<OutlookStore>
    {
        public static PropertyInfo<string> NameProperty = RegisterProperty<string>(p => p.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public static PropertyInfo<string> StoreIdProperty = RegisterProperty<string>(p => p.StoreId);
        public string StoreId
        {
            get { return GetProperty(StoreIdProperty); }
            set { SetProperty(StoreIdProperty, value); }
        }
    }

    public class OutlookStoreList : BusinessListBase<OutlookStoreList, OutlookStore>
    {
    }
}
