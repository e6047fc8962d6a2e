/*
 * Provides the viewer plugin for the pairwise similarity graph. View keeps only project
 * evaluations that have results, sets them on a new PairSimViewerForm and then shows that form.
 */
using BasicViewers.Properties;
using DalreVia.Plugins;
using DalreVia.Plugins.Viewers;
using System.Collections.Generic;

namespace BasicViewers
{
    public class PairSimViewer : PluginBase, IViewer
    {
        /// <summary>
        /// TypeId returns this constant, so each instance of this viewer reports the same type
        /// identifier.
        /// </summary>
        private readonly System.Guid guid = new System.Guid("BE6B2C81-4242-47e5-AE98-61602BA29BF9");

        public override System.Guid TypeId => guid;

        public override string Title => Resources.PairSimViewer_Pairwise_Similarity_Graph;

        public override string Description => Resources.PairSimViewer_Pairwise_Similarity_Graph_of_a_set_of_B_list_documents_relative_to_a_selectable_A_list_document_;

        public void View(IProject project)
        {
            PairSimViewerForm f = new PairSimViewerForm();
            List<IEvaluation> lst = new List<IEvaluation>();
            foreach (IEvaluation ev in project.Evaluations)
            {
                // An evaluation with zero results is left out, so an empty project yields an empty
                // list.
                if (ev.Results.Count > 0)
                {
                    lst.Add(ev);
                }
            }
            f.Evaluations = lst;
            f.Show();
        }
    }
}
