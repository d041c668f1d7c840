/*
 * Defines event data carrying one Task, and a matching handler delegate in the TorsaRio namespace.
 */
using System.Windows.Forms;
using System;
using Business.Entities;
using TorsaRio.UserControls;

namespace TorsaRio.UserControls
{
	public class TaskEventArgs : EventArgs
	{
		public Task MyTask { get; set; }

		public TaskEventArgs(Task task)
		{
			MyTask = task;
		}
	}
}

namespace TorsaRio
{
	public delegate void TaskEventHandler(object sender, TaskEventArgs args);
}
