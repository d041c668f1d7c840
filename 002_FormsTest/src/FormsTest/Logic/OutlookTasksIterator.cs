using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace FormsTest.Logic
{
    /// <summary>
    /// The Outlook folder an iterator walks.
    /// </summary>
    public class OutlookFolderWrapper
    {
        public OutlookFolderWrapper(MAPIFolder folder)
        {
            Folder = folder;
        }

        public MAPIFolder Folder { get; private set; }

        public IEnumerable Items
        {
            get { return Folder.Items; }
        }
    }

    /// <summary>
    /// Walks the items of a folder. Every GcCollectItemCountThreshold items the garbage collector
    /// runs, so the COM objects of items already handled are released while a large folder is read.
    /// </summary>
    public class OutlookTasksIterator : IEnumerable<object>
    {
        public static int GcCollectItemCountThreshold = 30;

        private readonly OutlookFolderWrapper _folder;

        public OutlookTasksIterator(OutlookFolderWrapper folder)
        {
            _folder = folder;
        }

        public IEnumerator<object> GetEnumerator()
        {
            int count = 0;
            foreach (object item in _folder.Items)
            {
                yield return item;
                count++;
                if (GcCollectItemCountThreshold > 0 && count % GcCollectItemCountThreshold == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
