/*
 * A settings panel that edits the shared MobileContext.Config object. Designer bindings tie most
 * controls to configBindingSource, and BindUI points that source at the live Config and refills
 * the two combo boxes. Each change handler also writes its control's value straight back into
 * Config. The AuthButton handler disables the owning SettingsForm's buttons while a modal AuthForm
 * is open, then rebinds. The public TasksWiped flag is raised after a successful wipe or a later
 * font-size change, for code holding this control to read.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Business.Entities;
using TorsaRio.Entities;

namespace TorsaRio.UserControls
{
    public class SettingsUserControl : UserControl
    {
        /// <summary>
        /// Set to true after a successful wipe or a font-size change made after construction;
        /// nothing in this class resets it to false.
        /// </summary>
        public bool TasksWiped;
        private SettingsForm _settingsForm;
        /// <summary>
        /// Stays false while the constructor runs InitializeComponent and BindUI, so the font-size
        /// handler fired by that setup does not raise TasksWiped.
        /// </summary>
        private bool _initDone;
        #region TEMPLATE
        public SettingsUserControl(SettingsForm sf)
        {
            _settingsForm = sf;

            InitializeComponent();
            // Must run before _initDone is set, otherwise setting FontSizeComboBox.SelectedIndex
            // here would raise TasksWiped on every construction.
            BindUI();
            _initDone = true;
        }
        #endregion

        #region Event handlers
        private void AuthButton_Click(object sender, EventArgs e)
        {
            AuthForm af = new AuthForm(MobileContext.Config.Username);
            // Centres the dialog on the primary screen using integer division. For example, a
            // 480-wide screen and a 400-wide dialog give x = 40.
            var rect = Screen.PrimaryScreen.Bounds;
            var x = (rect.Width - af.Width) / 2;
            var y = (Screen.PrimaryScreen.Bounds.Height - af.Height) / 2;
            af.Location = new Point(x, y);

            // The settings form's buttons stay disabled until the modal dialog closes and
            // rebinding finishes.
            _settingsForm.EnableButtons(false);
            af.ShowDialog();
            af.Dispose();
            // Rebinds after the dialog, so the controls show Config as it stands once the dialog
            // has closed. ResetBindings(false) refreshes the bound values without re-reading the
            // property list.
            BindUI();
            configBindingSource.ResetBindings(false);
            // Only the left case is forced here; the right case comes from the Checked binding on
            // radioButton2.
            if (!MobileContext.Config.RightHandedCheckBoxes)
            {
                radioButton1.Checked = true;
            }
            _settingsForm.EnableButtons(true);
        }
        private void BindUI()
        {
            configBindingSource.DataSource = MobileContext.Config;
            CreateListBoxData();
            radioButton2.Checked = MobileContext.Config.RightHandedCheckBoxes;
            radioButton1.Checked = !MobileContext.Config.RightHandedCheckBoxes;
        }
        private void CreateListBoxData()
        {
            // Cleared because BindUI runs again after every authentication dialog. The font list
            // is instead added only once, guarded by its Count check.
            AutoSyncComboBox.Items.Clear();

            var intervals = SyncIntervalList.GetSyncIntervalList();
            foreach(var key in intervals.Keys)
            {
                var kv = new WelsaviaKvp(key, intervals[key]);
                AutoSyncComboBox.Items.Add(kv);
                // Selects the entry whose key equals the stored interval. If no key matches, the
                // box is left with no selection after the Clear.
                if (MobileContext.Config.AutoSyncIntervalMinutes == key)
                {
                    AutoSyncComboBox.SelectedItem = kv;
                }
            }

            if (FontSizeComboBox.Items.Count == 0)
            {
                FontSizeComboBox.Items.Add(FontSizeEnum.Small);
                FontSizeComboBox.Items.Add(FontSizeEnum.Normal);
                FontSizeComboBox.Items.Add(FontSizeEnum.Large);
            }
            // The enum value is used directly as the list index, so the items above must stay in
            // the same order as the enum's numeric values.
            FontSizeComboBox.SelectedIndex = (int)MobileContext.Config.FontSize;
        }

        private void Help2Button_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("After having authenticated with Google Accounts, an authentication token is stored on this device in order to relogin automatically every time the program synchronizes the task list. This is an encryptet piece of information from Google. Your Google password is not stored on this device.", "Google Authentication");
        }

        private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only the button that became checked writes Config. The matching event from the other
            // button, as it unchecks, is ignored.
            if(radioButton2.Checked)
            {
                MobileContext.Config.RightHandedCheckBoxes = true;
            }
        }

        private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
        {
            if(radioButton1.Checked)
            {
                MobileContext.Config.RightHandedCheckBoxes = false;
            }
        }

        private void CloseSyncCheckBox_CheckStateChanged(object sender, System.EventArgs e)
        {
            MobileContext.Config.AutoSyncOnClose = CloseSyncCheckBox.Checked;
        }

        private void StartupSyncCheckBox_CheckStateChanged(object sender, System.EventArgs e)
        {
            MobileContext.Config.AutoSyncOnStart = StartupSyncCheckBox.Checked;
        }

        private void StartupSyncCheckBox_Click(object sender, System.EventArgs e)
        {
        }

        private void checkBox1_Click(object sender, System.EventArgs e)
        {
        }

        private void WipeButton_Click(object sender, System.EventArgs e)
        {
            // Button2 makes Cancel the default, so only an explicit OK proceeds to the wipe.
            DialogResult result = MessageBox.Show("Are you sure you wish to delete all tasks on this device?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.OK)
            {
                // No message on failure here, because WipeTasks has already shown the error.
                if (WipeTasks())
                {
                    MessageBox.Show("All tasks deleted successfully", "Wipe complete");
                }
            }
        }

        /// <summary>
        /// Deletes every task the Outlook API returns, list by list, then clears the sync history.
        /// Any exception stops the loop and is shown to the user, leaving the tasks already deleted
        /// gone; false is returned then.
        /// </summary>
        private bool WipeTasks()
        {
            try
            {
                MobileOutlookApi moApi = new MobileOutlookApi();
                var tr = moApi.GetOutlookTasks();
                foreach (var glist in tr.lists)
                {
                    foreach (var gtask in glist.child_entity)
                    {
                        moApi.DeleteTask(gtask.OutlookTask);
                    }
                }
                // Reached only after every delete returned without throwing; the sync history is
                // cleared after that.
                TasksWiped = true;
                SyncHistory.Wipe();
                return true;
            }
            catch (Exception oex)
            {
                MessageBox.Show("Error:" + oex.Message, "Error");
                return false;
            }
        }

        private void MaxPerPageControl_ValueChanged(object sender, EventArgs e)
        {
            // NumericUpDown holds a decimal; the designer sets its minimum to 1, so the stored
            // value is at least 1.
            MobileContext.Config.MaxTasksPerPage = (int)MaxPerPageControl.Value;
        }

        private void HideCompletedCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            MobileContext.Config.HideCompletedTasks = HideCompletedCheckBox.Checked;

        }

        private void AutoSyncComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var kv = AutoSyncComboBox.SelectedItem as WelsaviaKvp;
            // SelectedItem is null when nothing is selected, for example right after Items.Clear
            // in CreateListBoxData.
            if (kv == null)
            {
                return;
            }
            MobileContext.Config.AutoSyncIntervalMinutes = kv.Key;

        }

        private void AutoSyncBgCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            MobileContext.Config.AutoSyncInBackground = AutoSyncBgCheckBox.Checked;
        }

        private void FontSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            MobileContext.Config.FontSize = (FontSizeEnum)FontSizeComboBox.SelectedIndex;
            // Only changes made after construction count. The initial selection set by BindUI runs
            // while _initDone is still false.
            if(_initDone)
            {
                TasksWiped = true;
            }
        }
        #endregion

        #region Component Designer generated code
        // Required by the Component Designer
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Disposing the components container also releases the two binding sources created with
		/// it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label AuthLabel;
        private ShadedButton AuthButton;
        private System.Windows.Forms.BindingSource configBindingSource;
        private ShadedButton Help2Button;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox CloseSyncCheckBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox StartupSyncCheckBox;
        private System.Windows.Forms.Label label3;
        private ShadedButton WipeButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown MaxPerPageControl;
        private System.Windows.Forms.CheckBox HideCompletedCheckBox;
        private System.Windows.Forms.CheckBox AutoSyncBgCheckBox;
        private System.Windows.Forms.ComboBox AutoSyncComboBox;
        private System.Windows.Forms.BindingSource syncIntervalListBindingSource;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox FontSizeComboBox;
        /// <summary>
        /// Builds and lays out the controls. It binds AuthLabel, radioButton2, both sync
        /// checkboxes, MaxPerPageControl, HideCompletedCheckBox and AutoSyncBgCheckBox to Config
        /// properties. Only the two sync checkboxes write back on each property change.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.AuthLabel = new System.Windows.Forms.Label();
            this.configBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.CloseSyncCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.StartupSyncCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.MaxPerPageControl = new System.Windows.Forms.NumericUpDown();
            this.HideCompletedCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoSyncBgCheckBox = new System.Windows.Forms.CheckBox();
            this.syncIntervalListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.AutoSyncComboBox = new System.Windows.Forms.ComboBox();
            this.WipeButton = new TorsaRio.UserControls.ShadedButton();
            this.Help2Button = new TorsaRio.UserControls.ShadedButton();
            this.AuthButton = new TorsaRio.UserControls.ShadedButton();
            this.label7 = new System.Windows.Forms.Label();
            this.FontSizeComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.configBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.syncIntervalListBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(418, 40);
            this.label1.Text = "Authentication token stored for:";
            // 
            // AuthLabel
            // 
            this.AuthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AuthLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.configBindingSource, "UsernameText", true));
            this.AuthLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.AuthLabel.Location = new System.Drawing.Point(26, 57);
            this.AuthLabel.Name = "AuthLabel";
            this.AuthLabel.Size = new System.Drawing.Size(402, 40);
            this.AuthLabel.Text = "No one";
            // 
            // configBindingSource
            // 
            this.configBindingSource.DataSource = typeof(Config);
            // 
            // radioButton1
            // 
            this.radioButton1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.radioButton1.Location = new System.Drawing.Point(3, 15);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(171, 48);
            this.radioButton1.TabIndex = 6;
            this.radioButton1.Text = "Left";
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "RightHandedCheckBoxes", true));
            this.radioButton2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.radioButton2.Location = new System.Drawing.Point(209, 15);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(207, 48);
            this.radioButton2.TabIndex = 7;
            this.radioButton2.Text = "Right";
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 196);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(384, 40);
            this.label2.Text = "Check boxes to the...:";
            // 
            // CloseSyncCheckBox
            // 
            this.CloseSyncCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "AutoSyncOnClose", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.CloseSyncCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.CloseSyncCheckBox.Location = new System.Drawing.Point(46, 972);
            this.CloseSyncCheckBox.Name = "CloseSyncCheckBox";
            this.CloseSyncCheckBox.Size = new System.Drawing.Size(326, 57);
            this.CloseSyncCheckBox.TabIndex = 9;
            this.CloseSyncCheckBox.Text = "Autosync when minimized";
            this.CloseSyncCheckBox.Visible = false;
            this.CloseSyncCheckBox.CheckStateChanged += new System.EventHandler(this.CloseSyncCheckBox_CheckStateChanged);
            this.CloseSyncCheckBox.Click += new System.EventHandler(this.checkBox1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButton2);
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Location = new System.Drawing.Point(5, 234);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(455, 64);
            // 
            // StartupSyncCheckBox
            // 
            this.StartupSyncCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "AutoSyncOnStart", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.StartupSyncCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.StartupSyncCheckBox.Location = new System.Drawing.Point(4, 318);
            this.StartupSyncCheckBox.Name = "StartupSyncCheckBox";
            this.StartupSyncCheckBox.Size = new System.Drawing.Size(473, 80);
            this.StartupSyncCheckBox.TabIndex = 11;
            this.StartupSyncCheckBox.Text = "Autosync on startup";
            this.StartupSyncCheckBox.CheckStateChanged += new System.EventHandler(this.StartupSyncCheckBox_CheckStateChanged);
            this.StartupSyncCheckBox.Click += new System.EventHandler(this.StartupSyncCheckBox_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(0, 629);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(436, 45);
            this.label3.Text = "Maintenance:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(46, 768);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(377, 178);
            this.label4.Text = "Deletes all tasks on this device. Use this function when local data is corrupted, you change account, or for other reasons wish to refetch all tasks from Google.";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(6, 493);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 48);
            this.label5.Text = "Max";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(221, 493);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(267, 53);
            this.label6.Text = "tasks per page";
            // 
            // MaxPerPageControl
            // 
            this.MaxPerPageControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.configBindingSource, "MaxTasksPerPage", true));
            this.MaxPerPageControl.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.MaxPerPageControl.Location = new System.Drawing.Point(97, 493);
            this.MaxPerPageControl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxPerPageControl.Name = "MaxPerPageControl";
            this.MaxPerPageControl.Size = new System.Drawing.Size(113, 53);
            this.MaxPerPageControl.TabIndex = 26;
            this.MaxPerPageControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxPerPageControl.ValueChanged += new System.EventHandler(this.MaxPerPageControl_ValueChanged);
            // 
            // HideCompletedCheckBox
            // 
            this.HideCompletedCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "HideCompletedTasks", true));
            this.HideCompletedCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.HideCompletedCheckBox.Location = new System.Drawing.Point(122, 988);
            this.HideCompletedCheckBox.Name = "HideCompletedCheckBox";
            this.HideCompletedCheckBox.Size = new System.Drawing.Size(154, 64);
            this.HideCompletedCheckBox.TabIndex = 35;
            this.HideCompletedCheckBox.Text = "Hide completed tasks";
            this.HideCompletedCheckBox.Visible = false;
            this.HideCompletedCheckBox.CheckStateChanged += new System.EventHandler(this.HideCompletedCheckBox_CheckStateChanged);
            // 
            // AutoSyncBgCheckBox
            // 
            this.AutoSyncBgCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AutoSyncBgCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.configBindingSource, "AutoSyncInBackground", true));
            this.AutoSyncBgCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.AutoSyncBgCheckBox.Location = new System.Drawing.Point(8, 404);
            this.AutoSyncBgCheckBox.Name = "AutoSyncBgCheckBox";
            this.AutoSyncBgCheckBox.Size = new System.Drawing.Size(328, 80);
            this.AutoSyncBgCheckBox.TabIndex = 44;
            this.AutoSyncBgCheckBox.Text = "Autosync every";
            this.AutoSyncBgCheckBox.CheckStateChanged += new System.EventHandler(this.AutoSyncBgCheckBox_CheckStateChanged);
            // 
            // syncIntervalListBindingSource
            // 
            this.syncIntervalListBindingSource.DataSource = typeof(Business.Entities.SyncIntervalList);
            // 
            // AutoSyncComboBox
            // 
            this.AutoSyncComboBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.AutoSyncComboBox.Location = new System.Drawing.Point(317, 416);
            this.AutoSyncComboBox.Name = "AutoSyncComboBox";
            this.AutoSyncComboBox.Size = new System.Drawing.Size(159, 58);
            this.AutoSyncComboBox.TabIndex = 45;
            this.AutoSyncComboBox.SelectedIndexChanged += new System.EventHandler(this.AutoSyncComboBox_SelectedIndexChanged);
            // 
            // WipeButton
            // 
            this.WipeButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.WipeButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.WipeButton.Location = new System.Drawing.Point(44, 689);
            this.WipeButton.Name = "WipeButton";
            this.WipeButton.Size = new System.Drawing.Size(385, 64);
            this.WipeButton.TabIndex = 17;
            this.WipeButton.TextCopy = "Wipe tasks on device";
            this.WipeButton.Click += new System.EventHandler(this.WipeButton_Click);
            // 
            // Help2Button
            // 
            this.Help2Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Help2Button.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Help2Button.Location = new System.Drawing.Point(427, 51);
            this.Help2Button.Name = "Help2Button";
            this.Help2Button.Size = new System.Drawing.Size(49, 46);
            this.Help2Button.TabIndex = 5;
            this.Help2Button.TextCopy = "?";
            this.Help2Button.Click += new System.EventHandler(this.Help2Button_Click);
            // 
            // AuthButton
            // 
            this.AuthButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AuthButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AuthButton.Location = new System.Drawing.Point(26, 123);
            this.AuthButton.Name = "AuthButton";
            this.AuthButton.Size = new System.Drawing.Size(410, 63);
            this.AuthButton.TabIndex = 2;
            this.AuthButton.TextCopy = "Authenticate";
            this.AuthButton.Click += new System.EventHandler(this.AuthButton_Click);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(8, 571);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(200, 48);
            this.label7.Text = "Font size:";
            // 
            // FontSizeComboBox
            // 
            this.FontSizeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FontSizeComboBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.FontSizeComboBox.Location = new System.Drawing.Point(196, 572);
            this.FontSizeComboBox.Name = "FontSizeComboBox";
            this.FontSizeComboBox.Size = new System.Drawing.Size(279, 51);
            this.FontSizeComboBox.TabIndex = 55;
            this.FontSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.FontSizeComboBox_SelectedIndexChanged);
            // 
            // SettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.FontSizeComboBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.AutoSyncComboBox);
            this.Controls.Add(this.AutoSyncBgCheckBox);
            this.Controls.Add(this.HideCompletedCheckBox);
            this.Controls.Add(this.MaxPerPageControl);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.WipeButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.StartupSyncCheckBox);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.CloseSyncCheckBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Help2Button);
            this.Controls.Add(this.AuthButton);
            this.Controls.Add(this.AuthLabel);
            this.Controls.Add(this.label1);
            this.Name = "SettingsUserControl";
            this.Size = new System.Drawing.Size(480, 1020);
            ((System.ComponentModel.ISupportInitialize)(this.configBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.syncIntervalListBindingSource)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
