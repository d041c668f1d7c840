/*
 * Finds one Google task list name that is used twice and, with the user's consent, renames one of
 * those lists to the first free name of the form "name-N", with N starting at 2. The rename goes
 * to Google and is committed before the local list is changed. A true return means one rename was
 * made and more duplicates may remain, so callers repeat until it returns false. Refusing the
 * rename throws and ends the operation.
 */
using Business.Entities;
using System.Windows.Forms;

namespace FormsTest.Logic
{
    public class DupeNameResolver
    {

        public bool CheckForDuplicateGoogleListNames(Business.Logic.GoogleApi googleApi, TasksRoot root)
        {
           string oldName= root.GetDuplicateListName();
            if (oldName!=null)
            {
                // Example: with "Work" duplicated and "Work-2" already taken, the loop tries
                // Work-2, finds it in use, then settles on Work-3.
                int i=2;
                string newName="";
                TaskList existingList=null;
                do
                {

                   newName=oldName +"-"+(i++).ToString();
                   existingList=root.GetListByName(newName);
                } while (existingList!=null);
               // The user is asked only after a free name has been found, so the prompt shows the
               // exact name that will be used.
               bool determined= ShowDupeNameEnquiry(oldName, newName);
               if (determined)
               {
                   // The list renamed is whichever one GetListByName returns for the duplicated
                   // name.
                   TaskList listToRename=root.GetListByName(oldName);
                   googleApi.RenameList(listToRename, newName);
                   // The local name changes only after the Google rename and commit have returned,
                   // so a failing call leaves the local name as it was.
                   googleApi.CommitTransaction();
                   listToRename.name=newName;
                   return true; // there could still be more dupenames
               }
               else
               {
                   throw new Business.Entities.TorsaRioException("TorsaRio does not support a lists with duplicate names exisiting on Google - Aborting", true);
               }
            }
            return false;


        }

        /// <summary>
        /// Virtual, so a subclass can answer the enquiry without showing a message box; only OK
        /// counts as consent.
        /// </summary>
        public virtual bool ShowDupeNameEnquiry(string duplicateName, string newName)
        {
            return ShowDupeNameEnquiryByForm(duplicateName, newName) == DialogResult.OK; 
        }

        private DialogResult ShowDupeNameEnquiryByForm(string duplicateName, string newName)
        {

            string m;
            m = string.Format("There are two lists named \"{0}\" at Google. TorsaRio does not support this. May I rename one of them to '{1}'? (Cancelling will abort any synchronization process)", duplicateName, newName);

            // A null owner shows the box without a parent window.
            return MessageBox.Show(null,  m, "Duplicate list names at Google detected", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

       
    }
}
