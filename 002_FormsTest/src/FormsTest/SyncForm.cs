/*
 * Shows one progress window that runs batch actions through the shared session and lists each
 * executed sync action in a grid. Static entry points either create the single instance or, while
 * a batch is running, queue further batches under a lock on the queue. Session events may arrive
 * off the UI thread, so they are marshalled with Invoke. They drive OnSyncBegin and
 * OnSyncCompleted, and the latter starts the next queued batch or closes a collapsed form. A test
 * run holds the form open in a review layout until the user commits. The form is also the
 * session's progress indicator and saves its view, size and location on toggle, resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using Business.Logic;
using FormsTest.Entities;
using FormsTest.Forms;
using FormsTest.Logic;
using FormsTest.ViewModels;
using System.Collections;
using Business.Entities;

namespace FormsTest
{
    /// <summary>
    /// Single progress and review window for batch actions. Static members keep at most one live
    /// instance, and the session's events are wired in the constructor and unwired in the Disposed
    /// handler.
    /// </summary>
    public class SyncForm : Form, IProgressIndicator
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar ProgressBar1;
        private System.Windows.Forms.DataGridView ActionGridView;
        private System.Windows.Forms.BindingSource syncActionModelBindingSource;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button SyncButton;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private FormsTest.UserControls.PDButton DetailsButton;
        private System.Windows.Forms.Button LogButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn Index;
        private System.Windows.Forms.DataGridViewImageColumn targetImageDataGridViewImageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn actionDescriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn entityTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn entityNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn reasonDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProgressText;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.TextBox ConfirmationTextBox;

        /// <summary>
        /// The one live form. The Disposed handler resets it to null, so the next ShowAndDoBatch
        /// builds a fresh form.
        /// </summary>
        private static SyncForm _instance;
        /// <summary>
        /// Rows shown in the grid, numbered from 1 in the order the actions arrive. OnSyncBegin
        /// empties it unless clearing is suppressed.
        /// </summary>
        private BindingList<SyncActionModel> _actions;
        /// <summary>
        /// Hand-off slot between a session callback or loop and AddQueuedObject on the UI thread.
        /// AddQueuedObject empties it after use, so a second call adds nothing.
        /// </summary>
        private SyncAction _queuedObject;
        /// <summary>
        /// Size of the details view, kept separately because the collapsed view always has the
        /// fixed minimum size.
        /// </summary>
        private Size _detailsSize;
        /// <summary>
        /// _firstTime limits the version check to the first sync. _isVersionCheckResultProcessed
        /// stops the result from being shown more than once.
        /// </summary>
        private bool _firstTime, _isVersionCheckResultProcessed;
        /// <summary>
        /// _isCurrentBatchTestRun holds the form in review mode awaiting Commit. _isBatchRunning
        /// tells ShowAndDoBatch to queue new batches instead of starting them.
        /// </summary>
        private bool _isCurrentBatchTestRun, _isBatchRunning;
        private VersionCheckResult _versionCheckResult;
        private BatchAction _actionToRun;
        /// <summary>
        /// When true, a new batch keeps the existing rows. RunNextBatchInQueue sets it back to
        /// false once the queue is empty.
        /// </summary>
        private bool _dontResetBeforeStart;
        /// <summary>
        /// Batches requested while one is running. Access is locked on the queue itself from both
        /// ShowAndDoBatch and RunNextBatchInQueue.
        /// </summary>
        private Queue<BatchAction> _batchQueue;
        private bool _isInDetailsMode;
        /// <summary>
        /// Context of the constructing thread, handed to each row model.
        /// </summary>
        private System.Threading.SynchronizationContext _syncContext;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncForm));
            this.ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this.ActionGridView = new System.Windows.Forms.DataGridView();
            this.Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.targetImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.actionDescriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.entityTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.entityNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.reasonDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProgressText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.syncActionModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SyncButton = new System.Windows.Forms.Button();
            this.LogButton = new System.Windows.Forms.Button();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.ConfirmationTextBox = new System.Windows.Forms.TextBox();
            this.DetailsButton = new FormsTest.UserControls.PDButton();
            ((System.ComponentModel.ISupportInitialize)(this.ActionGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncActionModelBindingSource)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgressBar1.Location = new System.Drawing.Point(84, 10);
            this.ProgressBar1.Maximum = 15;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(558, 25);
            this.ProgressBar1.Step = 1;
            this.ProgressBar1.TabIndex = 0;
            this.ProgressBar1.Value = 1;
            // 
            // ActionGridView
            // 
            this.ActionGridView.AllowUserToAddRows = false;
            this.ActionGridView.AllowUserToDeleteRows = false;
            this.ActionGridView.AllowUserToOrderColumns = true;
            this.ActionGridView.AllowUserToResizeColumns = false;
            this.ActionGridView.AllowUserToResizeRows = false;
            this.ActionGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ActionGridView.AutoGenerateColumns = false;
            this.ActionGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ActionGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Index,
            this.targetImageDataGridViewImageColumn,
            this.actionDescriptionDataGridViewTextBoxColumn,
            this.entityTypeDataGridViewTextBoxColumn,
            this.entityNameDataGridViewTextBoxColumn,
            this.reasonDataGridViewTextBoxColumn,
            this.ProgressText});
            this.ActionGridView.ContextMenuStrip = this.contextMenuStrip1;
            this.ActionGridView.DataSource = this.syncActionModelBindingSource;
            this.ActionGridView.Location = new System.Drawing.Point(12, 74);
            this.ActionGridView.Name = "ActionGridView";
            this.ActionGridView.RowHeadersVisible = false;
            this.ActionGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ActionGridView.Size = new System.Drawing.Size(630, 185);
            this.ActionGridView.TabIndex = 3;
            this.ActionGridView.Visible = false;
            this.ActionGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SyncForm_KeyDown);
            // 
            // Index
            // 
            this.Index.DataPropertyName = "Index";
            this.Index.HeaderText = "#";
            this.Index.Name = "Index";
            this.Index.Width = 40;
            // 
            // targetImageDataGridViewImageColumn
            // 
            this.targetImageDataGridViewImageColumn.DataPropertyName = "TargetImage";
            this.targetImageDataGridViewImageColumn.HeaderText = "Target";
            this.targetImageDataGridViewImageColumn.Name = "targetImageDataGridViewImageColumn";
            this.targetImageDataGridViewImageColumn.ReadOnly = true;
            this.targetImageDataGridViewImageColumn.Width = 50;
            // 
            // actionDescriptionDataGridViewTextBoxColumn
            // 
            this.actionDescriptionDataGridViewTextBoxColumn.DataPropertyName = "ActionDescription";
            this.actionDescriptionDataGridViewTextBoxColumn.HeaderText = "Action";
            this.actionDescriptionDataGridViewTextBoxColumn.Name = "actionDescriptionDataGridViewTextBoxColumn";
            this.actionDescriptionDataGridViewTextBoxColumn.ReadOnly = true;
            this.actionDescriptionDataGridViewTextBoxColumn.Width = 60;
            // 
            // entityTypeDataGridViewTextBoxColumn
            // 
            this.entityTypeDataGridViewTextBoxColumn.DataPropertyName = "EntityType";
            this.entityTypeDataGridViewTextBoxColumn.HeaderText = "Entity";
            this.entityTypeDataGridViewTextBoxColumn.Name = "entityTypeDataGridViewTextBoxColumn";
            this.entityTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.entityTypeDataGridViewTextBoxColumn.Width = 70;
            // 
            // entityNameDataGridViewTextBoxColumn
            // 
            this.entityNameDataGridViewTextBoxColumn.DataPropertyName = "EntityName";
            this.entityNameDataGridViewTextBoxColumn.HeaderText = "Description";
            this.entityNameDataGridViewTextBoxColumn.Name = "entityNameDataGridViewTextBoxColumn";
            this.entityNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.entityNameDataGridViewTextBoxColumn.Width = 150;
            // 
            // reasonDataGridViewTextBoxColumn
            // 
            this.reasonDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.reasonDataGridViewTextBoxColumn.DataPropertyName = "Reason";
            this.reasonDataGridViewTextBoxColumn.HeaderText = "Reason";
            this.reasonDataGridViewTextBoxColumn.Name = "reasonDataGridViewTextBoxColumn";
            this.reasonDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ProgressText
            // 
            this.ProgressText.DataPropertyName = "ProgressText";
            this.ProgressText.HeaderText = "Progress";
            this.ProgressText.Name = "ProgressText";
            this.ProgressText.ReadOnly = true;
            this.ProgressText.Width = 60;
            // 
            // syncActionModelBindingSource
            // 
            this.syncActionModelBindingSource.DataSource = typeof(FormsTest.ViewModels.SyncActionModel);
            this.syncActionModelBindingSource.CurrentItemChanged += new System.EventHandler(this.syncActionModelBindingSource_CurrentItemChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(103, 26);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(561, 265);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 4;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SyncButton
            // 
            this.SyncButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SyncButton.Location = new System.Drawing.Point(480, 265);
            this.SyncButton.Name = "SyncButton";
            this.SyncButton.Size = new System.Drawing.Size(75, 23);
            this.SyncButton.TabIndex = 5;
            this.SyncButton.Text = "&Sync again";
            this.SyncButton.UseVisualStyleBackColor = true;
            this.SyncButton.Click += new System.EventHandler(this.SyncButton_Click);
            // 
            // LogButton
            // 
            this.LogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LogButton.Location = new System.Drawing.Point(403, 265);
            this.LogButton.Name = "LogButton";
            this.LogButton.Size = new System.Drawing.Size(71, 23);
            this.LogButton.TabIndex = 7;
            this.LogButton.Text = "View log";
            this.LogButton.UseVisualStyleBackColor = true;
            this.LogButton.Visible = false;
            this.LogButton.Click += new System.EventHandler(this.LogButton_Click);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusLabel.Location = new System.Drawing.Point(12, 265);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(385, 18);
            this.StatusLabel.TabIndex = 8;
            this.StatusLabel.Text = "[StatusLabel]";
            this.StatusLabel.Visible = false;
            // 
            // ConfirmationTextBox
            // 
            this.ConfirmationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfirmationTextBox.BackColor = System.Drawing.Color.LemonChiffon;
            this.ConfirmationTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ConfirmationTextBox.Location = new System.Drawing.Point(12, 42);
            this.ConfirmationTextBox.Name = "ConfirmationTextBox";
            this.ConfirmationTextBox.Size = new System.Drawing.Size(630, 26);
            this.ConfirmationTextBox.TabIndex = 9;
            this.ConfirmationTextBox.Text = "Awaiting confirmation before committing actions";
            this.ConfirmationTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // DetailsButton
            // 
            this.DetailsButton.Image = ((System.Drawing.Image)(resources.GetObject("DetailsButton.Image")));
            this.DetailsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.DetailsButton.IsExpanded = false;
            this.DetailsButton.Location = new System.Drawing.Point(12, 10);
            this.DetailsButton.Name = "DetailsButton";
            this.DetailsButton.Size = new System.Drawing.Size(66, 26);
            this.DetailsButton.TabIndex = 6;
            this.DetailsButton.Text = "Details";
            this.DetailsButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DetailsButton.UseVisualStyleBackColor = true;
            this.DetailsButton.Expanded += new System.EventHandler(this.DetailsButton_Click);
            this.DetailsButton.Collapsed += new System.EventHandler(this.DetailsButton_Click);
            // 
            // SyncForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(654, 297);
            this.Controls.Add(this.ConfirmationTextBox);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.SyncButton);
            this.Controls.Add(this.DetailsButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.LogButton);
            this.Controls.Add(this.ActionGridView);
            this.Controls.Add(this.ProgressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SyncForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TorsaRio Synchronizing Tasks";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SyncForm_FormClosing);
            this.Load += new System.EventHandler(this.SyncForm_Load);
            this.ResizeEnd += new System.EventHandler(this.SyncForm_ResizeEnd);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SyncForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ActionGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncActionModelBindingSource)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Wires the session events and then forces handle creation. WinForms reports
        /// InvokeRequired as false on a control without a handle, so background callbacks that
        /// arrived before Show would otherwise run on the wrong thread.
        /// </summary>
        public SyncForm(BatchAction actionToRun)
        {
            InitializeComponent();
            _actions = new BindingList <SyncActionModel>();
            _firstTime = true;
            _detailsSize = new Size (702, 380);
            _actionToRun = actionToRun;
            _batchQueue = new Queue<BatchAction>();
            _syncContext = System.Threading.SynchronizationContext.Current;

            SetDefaultStatusText();

            Context.Session.SessionStarting += Session_SessionStarting;
            Context.Session.SessionComplete += Session_SessionComplete;
            Context.Session.LoginStarting += Session_LoginStarting;
            Context.Session.SyncStarting += Session_SyncBegin;
            Context.Session.SyncActionExecuted += Syncer_SyncActionExecuted;
            Context.Session.ErrorOccured += Session_ErrorOccured;
            Context.Session.CommitStarted += Session_CommitStarted;
            Context.Session.CommitCompleted += Session_CommitCompleted;
            Context.Session.IssueDeleteWarning += Session_IssueDeleteWarning;
            Disposed += SyncForm_Disposed;

            CreateHandle();
        }

        /// <summary>
        /// Undoes every subscription made in the constructor and detaches the progress indicator,
        /// so the session holds no reference to a dead form.
        /// </summary>
        void SyncForm_Disposed(object sender, EventArgs e)
        {
            Context.Session.SessionStarting -= Session_SessionStarting;
            Context.Session.SessionComplete -= Session_SessionComplete;
            Context.Session.LoginStarting -= Session_LoginStarting;
            Context.Session.SyncStarting -= Session_SyncBegin;
            Context.Session.SyncActionExecuted -= Syncer_SyncActionExecuted;
            Context.Session.ErrorOccured -= Session_ErrorOccured;
            Context.Session.CommitCompleted -= Session_CommitCompleted;
            Context.Session.CommitStarted -= Session_CommitStarted;
            Context.Session.IssueDeleteWarning -= Session_IssueDeleteWarning;
            Context.Session.ClearProgressIndicator();

            _instance = null;
        }

        /// <summary>
        /// Closes the live form if there is one. Closing disposes it through SyncForm_FormClosing.
        /// </summary>
        public static void CloseSingleton()
        {
            if (_instance != null)
            {
                _instance.Close();
                _instance = null;
            }
        }

        public static void ShowAndSync()
        {
            ShowAndDoBatch(new SyncBatchAction());
        }

        public static void ShowAndDoBatch(BatchAction action)
        {
            ShowAndDoBatch(action, false);
        }

        /// <summary>
        /// Picks one of three paths. With no live form, a new form is built and its Load handler
        /// runs the action. If a batch is running, the action is queued, and OnSyncCompleted will
        /// start it later. Otherwise the existing form is raised and the action runs at once. The
        /// trial check comes first, so an expired trial does nothing.
        /// </summary>
        public static void ShowAndDoBatch(BatchAction action, bool dontClearExistingHistory)
        {
            if (!Context.Config.IsTrialExpired())
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new SyncForm(action);
                    _instance._dontResetBeforeStart = dontClearExistingHistory;
                    Context.IsSyncFormShowing = true;
                    _instance.Show();
                }
                else
                {
                    bool queueObject = false;
                    // The running flag is read and the action enqueued under the same lock
                    // RunNextBatchInQueue uses, so an action cannot be queued just after the queue
                    // was found empty.
                    lock (_instance._batchQueue)
                    {
                        if (_instance._isBatchRunning)
                        {
                            _instance._batchQueue.Enqueue(action);
                            queueObject = true;
                        }
                    }
                    // Set even when the action is queued, so it applies to whichever batch starts
                    // next.
                    _instance._dontResetBeforeStart = dontClearExistingHistory;
                    if (!queueObject)
                    {
                        _instance.BringToFront();
                        Context.IsSyncFormShowing = true;
                        _instance.Show();
                        _instance.PerformBatchAction(action);

                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread, resets progress and rows, then dispatches on the action's
        /// runtime type. The checks are separate ifs, so a type matching none only resets the form.
        /// </summary>
        private void PerformBatchAction(BatchAction action)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<BatchAction>(PerformBatchAction), action);

                return;
            }

            OnSyncBegin(false);
            if (action.TestRun)
            {
                DetailsButton.IsExpanded = true;
            }
            if (action is SyncBatchAction)
            {
                Sync((SyncBatchAction)action);
            }

            if (action is OutlookMoveBatchAction)
            {
                MoveToDifferentOutlookFolder((OutlookMoveBatchAction)action);
            }

            if (action is ExistingTransactionBatchAction)
            {
                AddExistingActions((ExistingTransactionBatchAction)action);
            }
        }

        /// <summary>
        /// Lists already-prepared actions without running a batch, then shows the delete warning.
        /// The warning switches the form to test-run mode, so the enabled button reads Commit.
        /// </summary>
        private void AddExistingActions(ExistingTransactionBatchAction existingTransactionBatchAction)
        {
            // Each action goes through the _queuedObject slot, so numbering and listeners match
            // actions reported live by the session.
            foreach (SyncAction queuedObject in existingTransactionBatchAction.SyncActions)
            {
                _queuedObject = queuedObject;
                AddQueuedObject();
            }

            SyncButton.Enabled = true;
            IssueDeleteWarning();
        }

        private void BindUISafe()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)BindUI);
                return;
            }

            BindUI();
        }

        private void BindUI()
        {
            syncActionModelBindingSource.DataSource = _actions;
            Refresh();
        }

        /// <summary>
        /// Opens the details view if needed so the pending rows are visible, then switches to
        /// Commit and Cancel before the modal warning.
        /// </summary>
        private void IssueDeleteWarning()
        {
            if (!_isInDetailsMode)
            {
                DetailsButton.IsExpanded = true;
                ShowDetails(true);
            }

            EnableForTestRun(true);

            string message = 
                "There are over 10 tasks pending deletion. " + 
                "Please review the pending actions and click Commit if you want to go ahead or Cancel if this is not what you intend. " + 
                System.Environment.NewLine + System.Environment.NewLine +
                "Note that deleting synchronization history under the advanced tab will change the behaviour from deletion to creation.";

            string caption = "TorsaRio delete warning";

            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #region Implement IProgressIndicator

        /// <summary>
        /// Advances the bar by one. At Maximum the bar wraps to 0 first, so the value cycles 1 to
        /// Maximum; with Maximum 15, a value of 15 becomes 1. The IsDisposed check comes before
        /// Invoke, so late calls on a closed form are dropped.
        /// </summary>
        public void NextMajorStep()
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke((MethodInvoker)NextMajorStep);
                return;
            }

            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                ProgressBar1.Value = 0;
            }

            ProgressBar1.Value += 1;
        }

        /// <summary>
        /// Behaves the same as NextMajorStep: one step per call, wrapping from Maximum back to 1.
        /// </summary>
        public void NextMinorStep()
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke((MethodInvoker)NextMinorStep);
                return;
            }

            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                ProgressBar1.Value = 0;
            }

            ProgressBar1.Value += 1;
        }

        /// <summary>
        /// Replaces the bar's Maximum. A disposed form ignores the call.
        /// </summary>
        public void SetStepCount(int max)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new Action<int>(SetStepCount), max);
                return;
            }

            ProgressBar1.Maximum = max;
        }

        /// <summary>
        /// Writes the old and new text to the trace before replacing the status label.
        /// </summary>
        public void SetStatusText(string text)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new Action<string>(SetStatusText), text);
                return;
            }

            System.Diagnostics.Trace.WriteLine("Setting status text: " + text + ", previous value: " + StatusLabel.Text);
            StatusLabel.Text = text;
        }

        /// <summary>
        /// Grows the bar's Maximum by the given count, for work found after the step count was set.
        /// </summary>
        public void AddToStepCount(int count)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new Action<int>(AddToStepCount), count);
                return;
            }

            ProgressBar1.Maximum += count;
        }

        #endregion

        /// <summary>
        /// Toggles between the grid view and the compact bar-only view. The two branches shift
        /// Location by -5 and +5, so a round trip returns the window to where it started. Layout is
        /// suspended so the many changes apply together.
        /// </summary>
        private void ShowDetails (bool show)
        {
            _isInDetailsMode = show;
            if (show)
            {
                SuspendLayout();
                ActionGridView.Visible = true;

                FormBorderStyle = FormBorderStyle.Sizable;

                // The details view restores the remembered size. The collapsed branch always uses
                // its fixed minimum.
                Size = _detailsSize;
                this.MinimumSize = new Size(400, 140);

                CloseButton.Visible = true;
                SyncButton.Visible = true;

                DetailsButton.Image = FormsTest.Properties.Resources.more2_single_up;
                
                Location = new Point(Left - 5, Top - 5);
                SizeGripStyle = SizeGripStyle.Show;

                StatusLabel.Visible = true;

                ResumeLayout();
            }
            else
            {
                SuspendLayout();

                ActionGridView.Visible = false;

                FormBorderStyle = FormBorderStyle.FixedSingle;
                this.MinimumSize = new Size(347, 71);
                Size = this.MinimumSize;

                CloseButton.Visible = false;
                SyncButton.Visible = false;

                DetailsButton.Image = FormsTest.Properties.Resources.more2_single_down;

                Location = new Point(Left + 5, Top + 5);
                SizeGripStyle = SizeGripStyle.Hide;

                StatusLabel.Visible = false;

                ResumeLayout();
            }
        }

        /// <summary>
        /// Marks a batch as running, blocks Sync or Commit, and restarts the bar. Rows are kept
        /// when the caller asked for history to stay or when forceDontReset is passed, as a commit
        /// does.
        /// </summary>
        private void OnSyncBegin(bool forceDontReset)
        {
            _isBatchRunning = true;
            SyncButton.Enabled = false;
            ProgressBar1.Value = ProgressBar1.Minimum;

            if (!_dontResetBeforeStart && !forceDontReset)
            {
                _actions.Clear();
            }
        }

        /// <summary>
        /// Runs for both a session end and a commit end. UI updates are skipped on a disposed form,
        /// but the queue is still consulted. The form closes only when nothing else starts and the
        /// details view is collapsed.
        /// </summary>
        private void OnSyncCompleted()
        {
            _isBatchRunning = false;

            if (!IsDisposed)
            {
                ProgressBar1.Value = ProgressBar1.Maximum;
                SyncButton.Enabled = true;
                SetStatusTextFromSelectedLine();
            }

            if (!RunNextBatchInQueue() && !DetailsButton.IsExpanded)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns true when the form must stay open: either a queued batch was started, or a test
        /// run is waiting for Commit. During a test run nothing is dequeued. Queued batches wait
        /// until SyncAgainOrCommit clears the flag and the commit completes.
        /// </summary>
        private bool RunNextBatchInQueue()
        {
            BatchAction action = null;
            if (_isCurrentBatchTestRun)
            {
                return true;
            }
            lock (_batchQueue)
            {
                if (_batchQueue.Count > 0)
                {
                    action = _batchQueue.Dequeue();
                    System.Diagnostics.Trace.WriteLine("New action in queue: " + action);
                }
                else
                {
                    _dontResetBeforeStart = false;
                }
            }

            // The batch starts outside the lock, so ShowAndDoBatch is not blocked while it runs.
            if (action != null)
            {
                PerformBatchAction(action);
            }

            return (action != null);
        }

        /// <summary>
        /// Wraps the pending action in a row model with a 1-based index. With 3 rows present the
        /// new row gets 4. Listeners attach after the row is added.
        /// </summary>
        private void AddQueuedObject()
        {
            if (_queuedObject != null)
            {
                int count = _actions.Count + 1;
                SyncActionModel model = new SyncActionModel(_queuedObject, count, _syncContext);
                _actions.Add(model);
                model.AttachListeners();
                _queuedObject = null;
            }
        }

        /// <summary>
        /// Restores the saved position, details size and view. With no saved state the form opens
        /// expanded at its default size.
        /// </summary>
        private void LoadWindowSettings ()
        {
            SyncWindowState state = SyncWindowState.Load();

            if (state != null)
            {
                Rectangle screen = System.Windows.Forms.SystemInformation.VirtualScreen;

                Location = state.WindowLocation;
                _detailsSize = state.WindowSize;

                // Each dimension is raised to at least 200 so a corrupt or tiny saved size cannot
                // hide the grid.
                if (_detailsSize.Height < 200)
                {
                    _detailsSize.Height = 200;
                }

                if (_detailsSize.Width < 200)
                {
                    _detailsSize.Width = 200;
                }

                // Pulls the window back onto the virtual screen, whose origin is left of or above
                // zero when a monitor stands there. For example, with the screen's right edge at
                // 1920, a width of 702 and X at 1500, Left becomes 1218. The left and top checks
                // run after this, so those edges win when the window is larger than the screen.
                if (Location.X + _detailsSize.Width > screen.Right)
                {
                    this.Left = screen.Right - _detailsSize.Width;
                }

                if (Location.Y + _detailsSize.Height > screen.Bottom)
                {
                    this.Top = screen.Bottom - _detailsSize.Height;
                }

                if (Location.X < screen.Left)
                {
                    this.Left = screen.Left;
                }

                if (Location.Y < screen.Top)
                {
                    this.Top = screen.Top;
                }

                DetailsButton.IsExpanded = state.IsInDetailsView;
            }
            else
            {
                DetailsButton.IsExpanded = true;
            }
        }

        /// <summary>
        /// The live Size is recorded only in the details view. A collapsed form keeps the last
        /// details size, so expanding restores it.
        /// </summary>
        private void SaveWindowSettings()
        {
            if (DetailsButton.IsExpanded)
            {
                _detailsSize = Size;
            }

            SyncWindowState state = new SyncWindowState(_detailsSize, Location, DetailsButton.IsExpanded);
            state.Save();
        }

        /// <summary>
        /// Runs a sync batch after confirming credentials. The version check starts only on the
        /// first sync of this form. Its callback is processed now or when the session completes.
        /// </summary>
        private void Sync (SyncBatchAction action)
        {
            if (!CommonDialogs.CheckCredentialsSet())
            {
                // Missing credentials end the form here. Closing saves the window settings, clears
                // the showing flag and disposes the form, as a close by the user does.
                Close();
                return;
            }

            if (_firstTime)
            {
                new VersionChecker().CheckBegin(CheckForLatestVersionComplete);
            }

            EnableForTestRun(action.TestRun);
            Context.Session.BeginBatch(action);
            _firstTime = false;
        }

        /// <summary>
        /// Switches the buttons and the confirmation banner between review and normal mode. The
        /// grid moves down to make room for the banner or back up over it. The Top checks keep
        /// repeated calls from changing the height again.
        /// </summary>
        private void EnableForTestRun(bool isTestRun)
        {
            _isCurrentBatchTestRun = isTestRun;

            if (isTestRun)
            {
                SyncButton.Text = "C&ommit";
                CloseButton.Text = "Cancel";
                ConfirmationTextBox.Visible = true;

                if (ActionGridView.Top != 74)
                {
                    ActionGridView.Top = 74;
                    ActionGridView.Height -= 22;
                }
            }
            else
            {
                SyncButton.Text = "&Sync again";
                CloseButton.Text = "Close";
                ConfirmationTextBox.Visible = false;

                if (ActionGridView.Top != 42)
                {
                    ActionGridView.Top = 42;
                    ActionGridView.Height += 22;
                }
            }

            // Keeps the grid's bottom at least 6 pixels above the buttons. With SyncButton.Top 265
            // and a grid bottom of 274, diff is 265 - 6 - 274 = -15, and the grid shrinks by 15.
            int diff = SyncButton.Top - 6 - ActionGridView.Bottom;
            if (diff < 0)
            {
                ActionGridView.Height += diff;
            }
        }

        /// <summary>
        /// Runs the move batch through the session with the same test-run handling as a sync, but
        /// without the credential or version checks.
        /// </summary>
        private void MoveToDifferentOutlookFolder(OutlookMoveBatchAction action)
        {
            EnableForTestRun(action.TestRun);
            Context.Session.BeginBatch(action);
        }

        /// <summary>
        /// Stores the check result. It is shown immediately only when no sync is in progress;
        /// otherwise Session_SessionComplete shows it once the session ends.
        /// </summary>
        private void CheckForLatestVersionComplete(IAsyncResult result)
        {
            System.Diagnostics.Trace.WriteLine("CheckForLatestVersionComplete");

            _versionCheckResult = (VersionCheckResult)result;

            if (!Context.Session.IsSyncing)
            {
                System.Diagnostics.Trace.WriteLine("CheckForLatestVersionComplete.ProcessVersionCheckResult");
                ProcessVersionCheckResult();
            }
        }

        private void ProcessVersionCheckResult()
        {
            System.Diagnostics.Trace.WriteLine("ProcessVersionCheckResult");
            // Each session completion comes here, but the result is shown only once.
            if (_versionCheckResult != null && !_isVersionCheckResultProcessed)
            {
                _isVersionCheckResultProcessed = true;
                CommonDialogs.ProcessMinimumVersionCheck(_versionCheckResult);
            }
        }

        private void SetDefaultStatusText()
        {
            StatusLabel.Text = "Select a single row in order to view detailed result";
        }

        /// <summary>
        /// In review mode the flag is cleared before the commit starts, so RunNextBatchInQueue can
        /// proceed when the commit completes. Otherwise a new sync begins directly on the session,
        /// and its SessionStarting event resets the form.
        /// </summary>
        private void SyncAgainOrCommit()
        {
            if (_isCurrentBatchTestRun)
            {
                _isCurrentBatchTestRun = false;
                Context.Session.CommitTransactionAsync();
            }
            else
            {
                Context.Session.BeginBatch(new SyncBatchAction());
            }
        }

        /// <summary>
        /// Only marshals to the UI thread; no work follows.
        /// </summary>
        public void Session_SyncBegin()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_SyncBegin);
                return;
            }
        }

        /// <summary>
        /// Only marshals to the UI thread; no work follows.
        /// </summary>
        public void Session_LoginStarting()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_LoginStarting);
                return;
            }
        }

        /// <summary>
        /// The pending version result is handled before completion, because completion may close
        /// the form.
        /// </summary>
        void Session_SessionComplete()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_SessionComplete);
                return;
            }

            System.Diagnostics.Trace.WriteLine("SessionComplete");
            ProcessVersionCheckResult();
            OnSyncCompleted();
        }

        /// <summary>
        /// Clears the rows for a new session unless history retention was requested.
        /// </summary>
        void Session_SessionStarting()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_SessionStarting);
                return;
            }

            OnSyncBegin(false);
        }

        /// <summary>
        /// A finished commit completes the cycle like a session end, which may start a queued batch
        /// or close the form.
        /// </summary>
        void Session_CommitCompleted()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_CommitCompleted);
                return;
            }

            System.Diagnostics.Trace.WriteLine("CommitComplete");
            OnSyncCompleted();
        }

        /// <summary>
        /// Leaves review mode and restarts progress while keeping the reviewed rows, since
        /// OnSyncBegin is forced not to clear.
        /// </summary>
        void Session_CommitStarted()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_CommitStarted);
                return;
            }

            EnableForTestRun(false);
            OnSyncBegin(true);
        }

        /// <summary>
        /// Passes the session's error straight to the shared error dialog.
        /// </summary>
        private void Session_ErrorOccured(Exception ex, ErrorPackage package, string caption)
        {
            CommonDialogs.ShowError(ex, package, caption);

        }

        void Session_IssueDeleteWarning()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)Session_IssueDeleteWarning);
                return;
            }

            IssueDeleteWarning();
        }

        void SyncButton_Click(object sender, EventArgs e)
        {
            SyncAgainOrCommit();
        }

        /// <summary>
        /// The action is placed in the slot before marshalling. Invoke blocks until AddQueuedObject
        /// has run on the UI thread, so the slot is consumed before the next callback.
        /// </summary>
        void Syncer_SyncActionExecuted(SyncAction action)
        {
            if (IsDisposed)
            {
                return;
            }

            _queuedObject = action;

            if (InvokeRequired)
            {
                Invoke((MethodInvoker)AddQueuedObject);
                return;
            }

            AddQueuedObject();
        }

        /// <summary>
        /// Both the Expanded and Collapsed events arrive here, so the button's current state picks
        /// the view. The choice is then saved.
        /// </summary>
        void DetailsButton_Click(object sender, EventArgs e)
        {
            ShowDetails(DetailsButton.IsExpanded);
            SaveWindowSettings();
        }

        void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Restores the saved view, binds the rows, and registers as the session's progress
        /// indicator before starting the action passed to the constructor.
        /// </summary>
        void SyncForm_Load(object sender, EventArgs e)
        {
            LoadWindowSettings();

            // The saved location is where the window stood in the saved view, so the shift
            // ShowDetails makes when toggling is undone here.
            Point location = Location;
            ShowDetails(DetailsButton.IsExpanded);
            Location = location;
            BindUI();
            Context.Session.SetProgressIndicator(this);
            PerformBatchAction(_actionToRun);
        }

        /// <summary>
        /// Saves settings and detaches the grid's data, then disposes the form. Disposal
        /// unsubscribes the session events and clears the singleton.
        /// </summary>
        void SyncForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveWindowSettings();
            syncActionModelBindingSource.DataSource = null;
            System.Diagnostics.Trace.WriteLine("SyncForm closing");
            Dispose();
            Context.IsSyncFormShowing = false;
        }

        void SyncForm_ResizeEnd(object sender, EventArgs e)
        {
            SaveWindowSettings();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataObject dataObject = this.ActionGridView.GetClipboardContent();
            //Place the data object in the Clipboard; with no cells selected there is nothing to copy
            if (dataObject != null)
                Clipboard.SetDataObject(dataObject, true);
        }

        private void LogButton_Click(object sender, EventArgs e)
        {
            ShowLog();
        }

        /// <summary>
        /// Ctrl+Alt+D opens the last sync log. The form and the grid both route their KeyDown here.
        /// </summary>
        private void SyncForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.Alt && e.KeyCode == Keys.D)
            {
                ShowLog();            
            }
        }

        private void ShowLog()
        {
            ErrorForm.Show("Log", "Last sync log", Context.Session.LastSyncLog.ToString());
        }

        /// <summary>
        /// Shows the current row's text. When no row is selected and no batch is running, the
        /// default hint is shown instead.
        /// </summary>
        private void syncActionModelBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            SetStatusTextFromSelectedLine();
            if (ActionGridView.SelectedRows.Count == 0 && !_isBatchRunning)
            {
                SetDefaultStatusText();
            }
        }

        /// <summary>
        /// Current is null while the list is empty, and then the label is left unchanged.
        /// </summary>
        private void SetStatusTextFromSelectedLine()
        {
            if (syncActionModelBindingSource.Current != null)
            {
                SyncActionModel model = syncActionModelBindingSource.Current as SyncActionModel;
                if (model != null)
                {
                    StatusLabel.Text = model.ErrorText;
                }
            }
        }
    }
}
