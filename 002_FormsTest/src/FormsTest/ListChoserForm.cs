/*
 * A dialog that lists task list names and returns the one the user picks. When the form loads, a
 * background worker fetches the Google lists and, if an Outlook API was given, the Outlook
 * category names. The completion handler then binds the merged list to the drop-down and enables
 * OK. A load failure is kept in Error and closes the dialog with Abort. On OK, the chosen name is
 * left in SelectedList for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FormsTest.Logic;
using FormsTest.Forms;
using Business.Entities;
using Business.Logic;

namespace FormsTest {
    public partial class ListChoserForm : Form {

        public string SelectedList { get; set; }

        private OutlookApi2010  _outlook;
        private GoogleApi       _google;

        private List<string> _lists;

        #region Constructors

        /// <summary>
        /// With Outlook given, the merged list includes its categories, and the Cancel button stays
        /// hidden.
        /// </summary>
        public ListChoserForm(GoogleApi google, OutlookApi2010 outlook) {
            InitializeComponent();

            _google   = google;
            _outlook  = outlook;

            this.Load += new EventHandler(ListChoserForm_Load);
        }

        public ListChoserForm(GoogleApi google)
        {
            InitializeComponent();

            _google   = google;

            CancelButton.Visible = true;

            // The field named CancelButton hides the form's own CancelButton property, so base is
            // needed here; this makes Escape press the button.
            base.CancelButton = CancelButton;

            this.HeaderLabel.Text = "Please select target list";

            this.Load += new EventHandler(ListChoserForm_Load);
            
        }

        #endregion

        #region Async methods
        
        /// <summary>
        /// The worker is started from the UI thread, so RunWorkerCompleted runs back on it, and
        /// BindUI can touch the controls there.
        /// </summary>
        void ListChoserForm_Load(object sender, EventArgs e) {
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork              += new DoWorkEventHandler(LoadLists_DoWork);
            _worker.RunWorkerCompleted  += new RunWorkerCompletedEventHandler(LoadLists_RunWorkerCompleted);
            _worker.RunWorkerAsync();
        }

        public Exception Error { get; set; }

        void LoadLists_RunWorkerCompleted(object obj, RunWorkerCompletedEventArgs args) {

            if(args.Error != null) {
                Error       = args.Error;
                // Setting DialogResult on a form shown modally closes it; the caller reads Error
                // after ShowDialog returns Abort.
                DialogResult = DialogResult.Abort;
                return;
            }
            
            BindUI();
        }

        void LoadLists_DoWork(object obj, DoWorkEventArgs args) {

            TasksRoot list  = _google.GetAllLists(true);
            
            List<string> outlookLists = new List<string>();
            // _outlook is null when the one-argument constructor was used, so only Google lists
            // are offered.
            if(_outlook != null) {
                outlookLists = _outlook.GetCategoryNames();
            }

            // _lists is filled on the worker thread and only read by BindUI, which runs after
            // DoWork has finished.
            _lists = new List<string>();
            foreach(TaskList l in list.lists) {
                if(l != null) {
                    _lists.Add(l.NameSafe.Trim());
                }
            }
            // Contains compares exactly, so Google "Work " (trimmed to "Work") suppresses Outlook
            // "Work", but Outlook "work" is added as a second entry.
            foreach(string name in outlookLists) {
                if(!_lists.Contains(name))
                    _lists.Add(name);
            }
        }

        private void BindUI() {
            // Binding replaces the "Loading..." placeholder item the combo box starts with.
            ListComboBox.DataSource     = _lists;
            OkButton.Enabled            = true;
            ListComboBox.Enabled        = true;
            // The progress bar sits on top of the combo box at the same position, so hiding it
            // reveals the list.
            this.progressBar1.Visible   = false;
        }

        #endregion

        #region Event handlers

        private void OkButton_Click(object sender, System.EventArgs e) {
            DialogResult = DialogResult.OK;
            
            // With a plain string list as DataSource and no ValueMember, SelectedValue is the
            // selected string itself.
            SelectedList = (string)ListComboBox.SelectedValue;

            Close();
        }

        private void CancelButton_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
    }
}
