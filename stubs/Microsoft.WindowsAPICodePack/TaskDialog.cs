// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows Vista task dialogs): not supported here, so callers take their MessageBox branch.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStandardButtons { None = 0, Cancel = 8 }
    public enum TaskDialogStandardIcon { None = 0, Warning = 65535 }

    public class TaskDialog
    {
        /// <summary>Task dialogs need the Windows common controls v6; there are none here.</summary>
        public static bool IsPlatformSupported { get { return false; } }

        public TaskDialogStandardButtons StandardButtons { get; set; }
        public string Caption { get; set; }
        public string InstructionText { get; set; }
        public string Text { get; set; }
        public TaskDialogStandardIcon Icon { get; set; }
        public List<TaskDialogCommandLink> Controls { get; } = new List<TaskDialogCommandLink>();

        public void Show() { throw new PlatformNotSupportedException("Task dialogs are not supported on this platform."); }
        public void Close() { }
    }

    public class TaskDialogCommandLink
    {
        public TaskDialogCommandLink(string name, string text, string instruction) { Name = name; Text = text; Instruction = instruction; }
        public string Name { get; private set; }
        public string Text { get; private set; }
        public string Instruction { get; private set; }
        /// <summary>Never raised: the dialog is not shown here.</summary>
        public event EventHandler Click { add { } remove { } }
    }
}
