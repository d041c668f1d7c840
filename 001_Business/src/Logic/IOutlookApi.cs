/*
 * Declares the Outlook-side operations that sync relies on: converting, inserting, updating and
 * deleting tasks and mail, reading and moving them between folders, finding items by Outlook or
 * Google id, storing Google ids and snapshots, and clearing custom fields and flags.
 */
using System.Collections.Generic;
using Business.Entities;
using Business.Entities.Config;

namespace Business.Logic
{
    public interface IOutlookApi
    {
        void SetGoogleId(Task googleTask);
        void SetGoogleId(Task googleTask, bool updateListId);
        Task ConvertTask(object oTask);
        void InsertTask(Task oTask, string category);
        void UpdateTask(Task oTask, string category);
        void UpdateMail(Task oMail);

        void DeleteTask(Task oTask);
        void WipeCustomFields(OutlookId outlookId);
        Task GetTask(OutlookId outlookId);
        void ClearOutlookTaskIdsInNonSyncedLists();
        TasksRoot GetOutlookTasks();
        TasksRoot GetOutlookTasks(bool forceGetAll);
        void SetSnapshot(Task task, bool save);
        List<string> GetGoogleIds();
        List<Task> GetSyncedTasks(OutlookFolder outlookFolder);
        void MoveTask(Task task, OutlookFolder destFolder);

        List<Task> GetTodoList(bool onlyMailItems);

        void RemoveMailFlag(Task task);

        bool ExistsItemWithGoogleId(string id);
    }
}
