/*
 * Holds the switches and names that drive one sync run as public fields, and writes them all out
 * in one line through ToString.
 */
namespace Business.Entities.Config
{
    /// <summary>
    /// The settings one sync run works with, copied from the program's own configuration.
    /// </summary>
    public class SyncConfig
    {
        public bool SkipOrderSync;
        public bool DeleteEmptyListsFromGoogle;
        public bool DupeTasksCheck;
        public bool DupeTasksContentCheck;
        public bool DisableMultipleLists;
        public bool SyncTodoList;
        public bool SyncClearedCompleted;
        public bool SyncMailBody;
        public bool SkipDeleteOutlookTask;
        public string SingleListName;
        public string TodoListGoogleName;
        public OutlookFolder FolderToSync;
        public char? PrimaryCategoryPrefix;

        public override string ToString()
        {
            // Gives each of the thirteen fields as Name=value, comma-separated. Null strings and a
            // null prefix come out empty, and FolderToSync prints through its own ToString. A new
            // field needs both a placeholder and an argument in the same position.
            return string.Format("SkipOrderSync={0}, DeleteEmptyListsFromGoogle={1}, DupeTasksCheck={2}, DupeTasksContentCheck={3}, " +
                "DisableMultipleLists={4}, SingleListName={5}, SyncTodoList={6}, TodoListGoogleName={7}, SyncClearedCompleted={8}, " +
                "SyncMailBody={9}, SkipDeleteOutlookTask={10}, FolderToSync={11}, PrimaryCategoryPrefix={12}",
                SkipOrderSync, DeleteEmptyListsFromGoogle, DupeTasksCheck, DupeTasksContentCheck, DisableMultipleLists, SingleListName,
                SyncTodoList, TodoListGoogleName, SyncClearedCompleted, SyncMailBody, SkipDeleteOutlookTask, FolderToSync, PrimaryCategoryPrefix);
        }
    }
}
