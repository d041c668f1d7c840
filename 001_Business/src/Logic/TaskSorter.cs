/*
 * Reorders a destination task list to follow a source list while moving few tasks. Sort checks
 * that both lists hold the same ids, copies source ordinals onto the matching destination tasks,
 * and leaves the longest common subsequence of the two id orders in place. It then removes every
 * other destination task and reinserts it by ordinal, passing each one to the move delegate with
 * its new predecessor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Business.Entities;

namespace Business.Logic
{
    public class TaskSorter
    {
        public delegate void MoveDelegate(Task toMove, Task previousAtTarget);

        public void Sort(TaskList sourceList, TaskList destList, MoveDelegate moveDelegate)
        {
            // The guard has to pass first: it ensures the ids are distinct and the same in both
            // lists, so CopyOrdinal's dictionary adds and lookups cannot throw.
            if (!GuardOk(sourceList, destList)) return;

            CopyOrdinal(sourceList, destList);
            
            var lcs = new Algorithmic.LongestCommonSubsequence();
            var sourceIds = sourceList.Tasks.Select(p => p.id).ToList();
            var destIds = destList.Tasks.Select(p => p.id).ToList();
            var commonIds = lcs.GetLCS(sourceIds, destIds);
            var tasksToInsert = destList.Tasks.Where(p => !commonIds.Contains(p.id)).ToList();

            foreach (var your in tasksToInsert)
            {
                destList.Remove(your);
            }
            
            InsertSort(tasksToInsert, destList, moveDelegate);
        }

        /// <summary>
        /// Expects the list to be sorted by ordinal. Each task goes before the first task with a
        /// larger ordinal, so ties land after existing tasks; for example, ordinal 2 inserted into
        /// [1,3] stops at i = 1, with ordinal 1 as its predecessor.
        /// </summary>
        internal static void InsertSort(IEnumerable<Task> tasksToInsert, TaskList list, MoveDelegate moveDelegate)
        {
            int i;
            foreach (var task in tasksToInsert)
            {
                i = 0;
                for (i = 0; i < list.Tasks.Count; i++)
                {
                    if (list.Tasks[i].Ordinal > task.Ordinal)
                    {
                        list.Tasks.Insert(i, task);
                        task.ListId = list.id;
                        break;
                    }
                }
                // i reaches Count only when no larger ordinal was found; after an insert inside
                // the loop Count has grown, so the task is not added twice.
                if (i == list.Tasks.Count)
                {
                    list.Tasks.Add(task);
                    task.ListId = list.id;
                }

                // A task placed first has no predecessor, so the delegate gets null.
                Task previousTask = null;
                if (i > 0)
                {
                    previousTask = list.Tasks[i - 1];
                }
                moveDelegate(task, previousTask);
            } 
        }

        private void CopyOrdinal(TaskList sourceList, TaskList destList)
        {
            var dict = new Dictionary<string, int>();
            foreach (var task in sourceList.Tasks)
            {
                dict.Add(task.id, task.Ordinal);
            }
            foreach (var task in destList.Tasks)
            {
                task.Ordinal = dict[task.id];
            }
        }

        internal bool GuardOk(TaskList sourceList, TaskList destList)
        {
            if (sourceList.Tasks.Count != destList.Tasks.Count)
            {
                Trace.WriteLine("TaskSorter.Sort: Lists of different size");
                return false;
            }
            var nonCompletedSource = new HashSet<string>();
            bool testOK = true;
            foreach (var task in sourceList.Tasks)
            {
                nonCompletedSource.Add(task.id);
            }
            foreach (var task in destList.Tasks)
            {
                // With equal counts, duplicates fail here: a repeated destination id is already
                // gone from the set, and a repeated source id leaves some destination id without a
                // match.
                testOK = nonCompletedSource.Remove(task.id);
                if (!testOK)
                {
                    break;
                }
            }
            if (!testOK || nonCompletedSource.Count != 0)
            {
                var message = "TaskSorter.Sort: Destination list contains key not in source list";
                Trace.WriteLine(message);
                return false;
            }
            return true;
        }
    }
}
