/*
 * Gives a viewer per-evaluation parameter strings kept in the project's viewer parameter table,
 * keyed by this viewer's Guid and the evaluation. Reading returns the stored string. Writing
 * stores a value only when it differs from the stored one, then raises EntryChanged with the
 * evaluation id, the viewer id and the new value.
 */
using System;
using DalreVia.Plugins.Viewers;
using DalreVia.Projects.SQLite;

namespace DalreVia.Plugins
{
    internal class ViewerParameters : IViewerParameters
    {
        private readonly ViewerParametersTable viewerParametersTable;
        private readonly Guid viewerGuid;

        public ViewerParameters(ProjectTables projectTables, Guid viewerGuid)
        {
            viewerParametersTable = projectTables.ViewerParametersTable;
            this.viewerGuid = viewerGuid;
        }


        public class EntryChangedArgs : EventArgs
        {
            public string EvaluationGuid;
            public string Value;
            public string ViewerGuid;

            public EntryChangedArgs(string evaluationGuid, string viewerGuid, string value)
            {
                EvaluationGuid = evaluationGuid;
                ViewerGuid = viewerGuid;
                Value = value;
            }

            /// <summary>
            /// ViewerGuid and Value stay null with this constructor.
            /// </summary>
            public EntryChangedArgs(string evaluationGuid)
            {
                EvaluationGuid = evaluationGuid;
            }
        }

        public event EventHandler<EntryChangedArgs> EntryChanged;

        public void OnEntryChanged(EntryChangedArgs e)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var handler = EntryChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        public string this[IEvaluation evaluation] {
            get {
                if (evaluation != null) {
                    return viewerParametersTable.Load(viewerGuid, evaluation);
                }
                // A null evaluation reads as an empty string, and writes for it are ignored.
                return string.Empty;
            }
            set {
                if (evaluation == null) {
                    return;
                }
                // Writing text equal to the stored value costs one load, but performs no store and
                // raises no event.
                if (viewerParametersTable.Load(viewerGuid, evaluation) != value) {
                    viewerParametersTable.Store(viewerGuid, evaluation, value);
                    OnEntryChanged(new EntryChangedArgs(evaluation.InstanceId.ToString(), viewerGuid.ToString(), value));
                }
            }
        }
    }
}
