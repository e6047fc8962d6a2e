using BasicViewers.Properties;
using System;
using System.Drawing;
using System.Linq;

namespace BasicViewers
{
    /// <summary>
    /// Draws the similarities of all B-list documents to the chosen A-list document in ascending
    /// order: x is the rank of the document, y its similarity.
    /// </summary>
    public class OrderedViewerForm : GraphViewerForm
    {
        public OrderedViewerForm()
            : base(Resources.OrderedViewer_Ordered_Similarity_Graph, Resources.OrderedViewerForm_Document_List___X_,
                Resources.OrderedViewerForm_Documents_in_ascending_order_by_similarity, Resources.Global_Similarity_values_in_relation_to_the_selected_document,
                Resources.OrderedViewerForm_Patents, Resources.OrderedViewerForm_Similarity, Resources.OrderedViewerForm__Value__)
        {
        }

        protected override void GetRanges(out double minX, out double maxX, out double minY, out double maxY)
        {
            // Ranks start at 1; a multiple of five keeps the five grid steps on whole ranks.
            minX = 0;
            maxX = Math.Max(5, Math.Ceiling(Values.Count / 5.0) * 5);
            minY = Math.Min(0, Values.DefaultIfEmpty(0).Min());
            maxY = Math.Max(1, Math.Ceiling(Values.DefaultIfEmpty(0).Max() * 10) / 10);
        }

        protected override void DrawSeries(Graphics graphics, Func<double, double, PointF> map)
        {
            var points = Values.Select((v, i) => map(i + 1, v)).ToArray();
            using (var pen = new Pen(Color.SteelBlue, 2f))
            {
                if (points.Length > 1)
                    graphics.DrawLines(pen, points);
                foreach (var point in points)
                    graphics.FillEllipse(Brushes.SteelBlue, point.X - 3, point.Y - 3, 6, 6);
            }
        }
    }
}
