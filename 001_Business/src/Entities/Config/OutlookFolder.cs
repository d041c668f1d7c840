/*
 * A selectable folder, identified by OutlookId, that lives as a CSLA child object in an
 * OutlookFolderList. Setting Selected notifies the parent list, which clears every other folder's
 * selection when this one becomes selected, so a selection made through this setter clears the
 * others. Equality and hashing go by OutlookId rather than by name.
 */
using System;
using Csla;

namespace Business.Entities.Config
{
    [Serializable]
    public class OutlookFolder : BusinessBase<OutlookFolder>
    {
        public static PropertyInfo<string> NameProperty = RegisterProperty<string>(p => p.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public static PropertyInfo<string> StoreNameProperty = RegisterProperty<string>(p => p.StoreName);
        public string StoreName
        {
            get { return GetProperty(StoreNameProperty); }
            set { SetProperty(StoreNameProperty, value); }
        }

        public OutlookId OutlookId { get; set; }

        public static PropertyInfo<bool> SelectedProperty = RegisterProperty<bool>(p => p.Selected);
        public bool Selected
        {
            get { return GetProperty(SelectedProperty); }
            set
            {
                SetProperty(SelectedProperty, value);
                // When the parent deselects the other folders, it sets their Selected to false.
                // That re-enters this setter but changes nothing further, because
                // SelectedItemChanged acts only on true.
                if (this.Parent != null && this.Parent is OutlookFolderList)
                    ((OutlookFolderList)this.Parent).SelectedItemChanged(this);
            }

        }

        public OutlookFolder()
        {
            MarkAsChild();
        }

        public string DisplayName
        {
            get
            {
                // For example, Name "Inbox" and StoreName "Archive" give "Inbox (Archive)". With
                // ShowStoreName false the result is just "Inbox".
                if (ShowStoreName)
                    return Name + " (" + StoreName + ")";
                else
                    return Name;
            }
        }

        public override string ToString()
        {
            if (ShowStoreName)
                return Name + " (" + StoreName + ")";
            else
                return Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is OutlookFolder)
            {
                OutlookFolder oFolder = (OutlookFolder)obj;
                // Two folders that both lack an OutlookId compare equal.
                if (this.OutlookId == null)
                    return oFolder.OutlookId == null;
                else
                    return (OutlookId.Equals(oFolder.OutlookId));
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            if (this.OutlookId == null)
                return base.GetHashCode();
            return OutlookId.GetHashCode();
        }
        public bool ShowStoreName = true;
    }
}
