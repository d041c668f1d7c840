/*
 * Event data for a task list change: the list, the kind of move and the tasks affected. All of
 * them are settable, and the constructor sets none.
 */
using System;
using System.Collections.Generic;
using Business.Entities;

namespace TorsaRio.UserControls
{
	public class TaskListEventArgs : EventArgs
	{
		public TaskList ChangedList { get; set; }
		public ChangeType ChangeType { get; set; }
		public List<Task> ChangedTasks { get; set; }


		public TaskListEventArgs()
		{
		}
	}
}
