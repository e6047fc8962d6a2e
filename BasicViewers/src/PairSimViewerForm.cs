using BasicViewers.Properties;
using System;
using System.Drawing;
using System.Linq;

namespace BasicViewers
{
    /// <summary>
    /// Draws the distribution of the similarities of all B-list documents to the chosen A-list
    /// document: x are similarity classes, y the number of documents in each class.
    /// </summary>
    public class PairSimViewerForm : GraphViewerForm
    {
        private const int Classes = 10;

        public PairSimViewerForm()
            : base(Resources.PairSimViewer_Pairwise_Similarity_Graph, Resources.PairSimViewerForm_Document_List___X_,
                Resources.PairSimViewerForm_Similarity_values_referring_to_the_selected_document, Resources.PairSimViewer_Pairwise_Similarity_Graph,
                Resources.PairSimViewerForm_Similarity_Values, Resources.PairSimViewerForm_Frequencies, Resources.PairSimViewerForm_Patents)
        {
        }

        /// <summary>
        /// Number of values in each of the equally wide classes between the lower and upper bound;
        /// the upper bound belongs to the last class.
        /// </summary>
        internal int[] Frequencies(double lower, double upper)
        {
            var frequencies = new int[Classes];
            foreach (var value in Values)
                frequencies[Math.Min(Classes - 1, (int)((value - lower) / (upper - lower) * Classes))]++;
            return frequencies;
        }

        protected override void GetRanges(out double minX, out double maxX, out double minY, out double maxY)
        {
            minX = Math.Min(0, Values.DefaultIfEmpty(0).Min());
            maxX = Math.Max(1, Math.Ceiling(Values.DefaultIfEmpty(0).Max() * 10) / 10);
            minY = 0;
            // A multiple of five keeps the five grid steps on whole numbers.
            maxY = Math.Max(5, Math.Ceiling(Frequencies(minX, maxX).Max() / 5.0) * 5);
        }

        protected override void DrawSeries(Graphics graphics, Func<double, double, PointF> map)
        {
            GetRanges(out var minX, out var maxX, out _, out _);
            var frequencies = Frequencies(minX, maxX);
            var width = (maxX - minX) / Classes;
            for (var i = 0; i < Classes; i++)
            {
                var topLeft = map(minX + i * width, frequencies[i]);
                var bottomRight = map(minX + (i + 1) * width, 0);
                var bar = RectangleF.FromLTRB(topLeft.X + 2, topLeft.Y, bottomRight.X - 2, bottomRight.Y);
                graphics.FillRectangle(Brushes.SteelBlue, bar);
                if (frequencies[i] > 0)
                    graphics.DrawString(frequencies[i].ToString(), SystemFonts.DefaultFont, Brushes.Black, bar.X, bar.Y - 14);
            }
        }
    }
}
