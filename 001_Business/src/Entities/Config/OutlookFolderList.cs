using System;
using Csla;

namespace Business.Entities.Config
{
    [Serializable]
    public class OutlookFolderList : BackgroundLoadingList<OutlookFolderList, OutlookFolder>
    {
        public OutlookFolderList()
        {
            MarkAsChild();
        }

        /// <summary>
        /// Every Outlook folder starts with defaultSelection; when a config folder has the same
        /// OutlookId, its saved choice is used instead. A null OutlookId on an Outlook folder
        /// throws.
        /// </summary>
        public static OutlookFolderList NewList(OutlookFolderList outlookFolders, OutlookFolderList configFolders, bool defaultSelection)
        {
            OutlookFolderList list = new OutlookFolderList();
            foreach (OutlookFolder of in outlookFolders)
            {
                // The folder leaves the source list's parentage and these setters run before it is
                // added to the new list, so the single-selection rule in SelectedItemChanged does
                // not act here.
                ((Csla.Core.IEditableBusinessObject)of).SetParent(null);
                of.Selected = defaultSelection;
                foreach (OutlookFolder cf in configFolders)
                {
                    if (of.OutlookId.Equals(cf.OutlookId))
                    {
                        of.Selected = cf.Selected;
                        break;
                    }
                }
                list.Add(of);
            }
            return list;
        }

        /// <summary>
        /// Only a change to true deselects the others; setting false leaves the rest unchanged.
        /// Their recursive calls are harmless because they pass false.
        /// </summary>
        internal void SelectedItemChanged(OutlookFolder theChangedOne)
        {
            if (theChangedOne.Selected)
            {
                foreach (OutlookFolder of in this)
                {
                    if (of != theChangedOne)
                        of.Selected = false;
                }
            }
        }
    }
}
