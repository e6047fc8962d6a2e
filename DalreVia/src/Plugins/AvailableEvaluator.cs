/*
 * Wraps an evaluator plugin type, rejecting types that lack the evaluator interfaces, and runs
 * pairwise comparisons for simple evaluators. SimpleEvaluation pairs each document of the first
 * group with each document of the second. It skips pairs already in the result set and stores each
 * new comparison result. Between pairs it reports a percentage and checks for cancellation. Count
 * supplies the group sizes used to shrink the progress total when results are symmetric.
 */
using System;
using System.Collections.Generic;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Evaluators;
using DalreVia.Plugins.Progress;
using DalreVia.Projects;
using DalreVia.Properties;

namespace DalreVia.Plugins
{
    internal class AvailableEvaluator : AvailablePlugin
    {
        internal override Type Type
        {
            set {
                // Both checks run before base.Type is assigned, so a rejected type is never stored
                // through this setter.
                if (value.GetInterface(typeof(IEvaluator).ToString()) == null) {
                    throw new ArgumentException("Type");
                }
                if (value.GetInterface(typeof(ISimpleEvaluator).ToString()) == null &&
                    value.GetInterface(typeof(IComplexEvaluator).ToString()) == null) {
                    throw new ArgumentException(
                        Resources.AvailableEvaluator_The_Evaluation_Module_implements_neither_ISimpleEvaluator_nor_IComplexEvaluator_,
                        "Type");
                }
                base.Type = value;
            }
        }

        internal static void SimpleEvaluation(IProcessController processController, ISimpleEvaluator instance,
            IProject project, IEnumerable<IReadOnlyDocument>[] documentGroups, IResultSet results)
        {
            if (documentGroups.Length != 2) {
                throw new Exception(
                    Resources
                        .AvailableEvaluator_This_Evaluation_Module_only_supports_projects_with_two_document_groups_);
            }
            var total = project.DocumentComparisons;
            var progress = 0;
            var compared = 0;
            // The cast requires results to be a ResultCache; any other IResultSet implementation
            // raises InvalidCastException here.
            if (((ResultCache)results).ResultBuilder.IsSymmetric) {
                var count1 = Count(documentGroups[0]);
                var count2 = Count(documentGroups[1]);
                var max = Math.Max(count1, count2);
                var min = Math.Min(count1, count2);
                var diff = max - min;
                // Example: groups of 3 and 5 give max 5, min 3 and diff 2, so total = 15 - 3 = 12;
                // when one group is empty, max equals diff and total is max*(max+1)/2.
                total = max == diff
                    ? max * (max + 1) / 2
                    : max * (max + 1) / 2 - diff * (diff + 1) / 2;
            }
            foreach (var document0 in documentGroups[0]) {
                foreach (var document1 in documentGroups[1]) {
                    processController.CheckForPendingCancellation();
                    if (!results.Contains(document0, document1)) {
                        // Integer division gives whole percentages; progress counts only pairs
                        // actually compared, so pairs already in the result set do not advance it.
                        processController.Progress.Report(progress * 100 / total,
                            string.Format(Resources.AvailableEvaluator_Comparing_documents___X__and__Y_, document0.Title,
                                document1.Title));
                        compared++;
                        // Compare runs at below-normal thread priority, and priority is set back
                        // to Normal once the result is stored.
                        System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;
                        results[document0, document1] = instance.Compare(document0, document1);
                        System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Normal;
                        progress++;
                    }
                }
            }
        }

        /// <summary>
        /// Counts by enumerating the sequence once, so a lazily produced group is enumerated again
        /// by the nested loops in SimpleEvaluation.
        /// </summary>
        internal static int Count(IEnumerable<IReadOnlyDocument> documents)
        {
            var i = 0;
            foreach (var document in documents) {
                i++;
            }
            return i;
        }
    }
}
