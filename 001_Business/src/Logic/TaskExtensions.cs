/*
 * Adds a linear search returning the index of the first task whose id equals the given string, or
 * -1 when none matches.
 */
using System.Collections.Generic;
using Business.Entities;

namespace Business.Logic
{
    public static class TaskExtensions
    {
        public static int IndexOfId(this List<Task> task, string id)
        {
            for (int i = 0; i < task.Count; i++)
            {
                if (task[i].id == id)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
