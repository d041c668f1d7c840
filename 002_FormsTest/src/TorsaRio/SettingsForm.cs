/*
 * Settings screen that hosts one SettingsUserControl in a scrolling SmoothListbox and reports back
 * through two public flags. However the form closes, Done saves the config and copies TasksWiped
 * from the control. It also sets CredentialsChanged when the user name differs from the one read
 * at construction. TaskEventArgs carries a single task.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TorsaRio.Entities;
using TorsaRio.UserControls;

namespace TorsaRio
{   
    public class TaskEventArgs : EventArgs
    {
        public Business.Entities.Task Task;
    }

    public class SettingsForm : Form
    {
        private IContainer components;
        private MainMenu mainMenu1;
        private SmoothListbox smoothListbox1;
        private MenuItem DoneMenuItem;
        private SettingsUserControl _settingsControl;
        private string _usernameBefore;
        public bool CredentialsChanged;
        public bool TasksWiped;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.DoneMenuItem = new System.Windows.Forms.MenuItem();
            this.smoothListbox1 = new TorsaRio.UserControls.SmoothListbox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.DoneMenuItem);
            // 
            // DoneMenuItem
            // 
            this.DoneMenuItem.Text = "Done";
            this.DoneMenuItem.Click += new System.EventHandler(this.DoneMenuItem_Click);
            // 
            // smoothListbox1
            // 
            this.smoothListbox1.BackColor = System.Drawing.Color.White;
            this.smoothListbox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.smoothListbox1.Location = new System.Drawing.Point(0, 0);
            this.smoothListbox1.Name = "smoothListbox1";
            this.smoothListbox1.Size = new System.Drawing.Size(480, 536);
            this.smoothListbox1.TabIndex = 0;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Controls.Add(this.smoothListbox1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "SettingsForm";
            this.Text = "TorsaRio - Settings";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SettingsForm_Closing);
            this.Validated += new System.EventHandler(this.SettingsForm_Validated);
            this.ResumeLayout(false);
        }

        public SettingsForm()
        {
            this.InitializeComponent();
            // Captured before the control can change it, as the baseline for CredentialsChanged.
            _usernameBefore = MobileContext.Config.Username;
            var control = new SettingsUserControl(this) { Width = smoothListbox1.Width };
            this.smoothListbox1.AddControl(control);
            _settingsControl = control;
        }

        private void DoneMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises Closing, which calls Done again, so the config is saved twice on this
            // path.
            Done();
            Close();
        }           

        private void SettingsForm_Validated(object sender, EventArgs e)
        {
        }

        private void SettingsForm_Closing(object sender, CancelEventArgs e)
        {
            // While EnableButtons(false) keeps Done disabled, any attempt to close is refused.
            if (!DoneMenuItem.Enabled)
            {
                e.Cancel = true;
                return;
            }
            Done();
        }

        private void Done()
        {
            MobileContext.Config.Save();
            if (MobileContext.Config.Username != _usernameBefore)
            {
                CredentialsChanged = true;
            }
            TasksWiped = _settingsControl.TasksWiped;
        }

        internal void EnableButtons(bool enable)
        {
            DoneMenuItem.Enabled = enable;
        }
    }
}
