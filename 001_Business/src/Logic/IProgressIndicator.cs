/*
 * Declares a progress reporter that advances major and minor steps, sets or grows the step total
 * and shows status text, next to data-contract enums for execution results, sync operation kinds,
 * entity kinds and sync direction.
 */
using Google.Apis.Tasks.v1.Data;
using System.Runtime.Serialization;

namespace Business.Logic
{
    public interface IProgressIndicator
    {
        void NextMajorStep();
        void NextMinorStep();
        void SetStepCount(int max);
        void AddToStepCount(int count); 
        void SetStatusText(string text);
    }
}

namespace Business.Entities
{
    /// <summary>
    /// Each enum here is marked for DataContract serialization, and each member is marked with
    /// EnumMember so it serializes by name.
    /// </summary>
    [DataContract]
    public enum ExecutionResult
    {
        [EnumMember]Success,
        [EnumMember]Warning,
        [EnumMember]MinorError,
        [EnumMember]Error,
        [EnumMember]ItemFailed,
        [EnumMember]Critical,
        [EnumMember]FatalError
    }

    [DataContract]
    public enum SyncType
    {
        [EnumMember]DeleteTask,
        [EnumMember]UpdateTask,
        [EnumMember]CreateTask,
        [EnumMember]MoveTask,
        [EnumMember]ReorderTask,
        [EnumMember]ReorderTaskHierarchy,
        [EnumMember]DeleteList,
        [EnumMember]RenameList,
        [EnumMember]CreateList,
        [EnumMember]TaskReordering,
        [EnumMember]DeleteDuplicate,
        [EnumMember]UniqifyDuplicate,
        [EnumMember]FetchNewIds,
        [EnumMember]Other,
        [EnumMember]FolderCheck
    }

    [DataContract]
    public enum EntityType
    {
        [EnumMember]Task, [EnumMember]List, [EnumMember]Mail
    }

    [DataContract]
    public enum SyncDirection
    {
        [EnumMember]GoogleToOutlook,
        [EnumMember]OutlookToGoogle,
        [EnumMember]NoSync
    }
}
