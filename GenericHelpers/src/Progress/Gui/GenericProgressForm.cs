using GenericHelpers.CommandLine;
using GenericHelpers.Properties;
using DalreVia.Plugins.Progress;
using System;
using System.Windows.Forms;

namespace GenericHelpers.Progress.Gui
{
    /// <summary>
    /// Ein GenericProgressForm ist ein Fenster, dass den aktuellen Fortschritt
    /// einer Aktion anzeigt.
    /// Dabei ist wird die Anzeige des Prozentbalken und Informationen im 
    /// Title sowie die eigentliche Berechnung vollständig von einem Objekt
    /// getrennt, so dass es ganz einfach möglich ist verschiedene Rechnungen
    /// durchzuführen, ohne dieses einfache Form immer wieder neu zu definieren.
    /// </summary>
    public partial class GenericProgressForm : Form, IProgressForm, IHasProgressIndicator
    {
        private ProgressFormStatus status;

        /// <summary>
        /// Initialisiert das GenericProgressForm, ohne einen zu kennen.
        /// </summary>
        public GenericProgressForm()
        {
            InitializeComponent();
            // Creating the handle up front lets ThreadSafeClose marshal through Invoke even before
            // the dialog has been shown.
            CreateHandle();
            // The form takes 80 percent of the width of the screen it is on, so a 1920 pixel wide
            // screen gives 1536.
            Width = (int)(Screen.FromControl(this).Bounds.Width * 0.8);

            // The icon of the first open form is used; with no form open the designer icon stays.
            if (Application.OpenForms.Count > 0)
            {
                Icon = Application.OpenForms[0].Icon;
            }
        }

        public GenericProgressForm(string title)
            : this(title, false)
        { ; }

        public GenericProgressForm(string title, bool supportsCancellation)
            : this()
        {
            // Setze den Titel des Fensters
            extendedProgressIndicator1.Title = title;
            extendedProgressIndicator1.Information = Resources.GenericProgressForm_No_further_Information;
            // Erlaube das Abbrechen des Fensters
            button1.Enabled = supportsCancellation;
        }

        #region IProgressForm Members

        /// <summary>
        /// Der ProgressIndicator, den das Fenster anzeigt.
        /// </summary>
        public IProgressIndicator Indicator
        {
            get { return extendedProgressIndicator1; }
        }

        /// <summary>
        /// Gibt den aktuellen Stauts des Fensters zurück.
        /// </summary>
        public ProgressFormStatus Status
        {
            get { return status; }
        }

        #endregion

        #region Form Members

        protected override void OnLoad(EventArgs e)
        {
            // ShowDialog still shows the form after OnLoad, so zero opacity and no taskbar entry
            // keep it out of sight in quiet runs.
            if (CommandLineOptionSet.GetCommandLineArgument().ContainsKey("Quiet"))
            {
                // Fenster unsichtbar machen
                Visible = false;
                ShowInTaskbar = false;
                Opacity = 0;
            }

            base.OnLoad(e);
        }

        #endregion

        #region Angepasste Zustandsmethoden

        /// <summary>
        /// ShowDialog is modal, so this blocks the caller until Stop or the cancel button closes
        /// the form.
        /// </summary>
        public void Start()
        {
            // Versetze das Fenster in den Laufenden Zustand
            status = ProgressFormStatus.Running;
            ShowDialog();
        }

        public void Stop()
        {
            // Versetze das Fenster in den Fertigen Zustand
            status = ProgressFormStatus.Finished;
            // Stop may come from a worker thread, so the close is routed to the thread that owns
            // the form.
            ThreadSafeClose();
        }

        #endregion

        #region HelperMethods

        public void ThreadSafeClose()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Close));
                return;
            }

            Close();
        }

        #endregion

        #region EventMethodes

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion
    }
}
