/*
 * Provides the viewer plugin for the ordered similarity graph. View filters the project's
 * evaluations down to those holding results and passes that list to a new OrderedViewerForm before
 * showing it.
 */
using BasicViewers.Properties;
using DalreVia.Plugins;
using DalreVia.Plugins.Viewers;
using System.Collections.Generic;

namespace BasicViewers
{
    public class OrderedViewer : PluginBase, IViewer
    {
        public void View(IProject project)
        {
            OrderedViewerForm f = new OrderedViewerForm();
            List<IEvaluation> lst = new List<IEvaluation>();
            foreach (IEvaluation ev in project.Evaluations)
            {
                // Evaluations whose Results collection is empty are skipped, so the form never
                // receives one without results.
                if (ev.Results.Count > 0)
                {
                    lst.Add(ev);
                }
            }
            f.Evaluations = lst;
            f.Show();
        }

        public override string Title => Resources.OrderedViewer_Ordered_Similarity_Graph;
        public override string Description => Resources.OrderedViewer_Ordered_Similarity_Graph_in_the_form_of_an_incrementally_increasing_graph_for_all_B_list_documents_relative_to_a_selectable_A_list_document_;
        public override System.Guid TypeId => guid;

        /// <summary>
        /// TypeId returns this fixed value, which is the same for every instance of this viewer.
        /// </summary>
        private readonly System.Guid guid = new System.Guid("AABBAC81-4242-47e5-AE98-61508B929BF9");
    }
}
