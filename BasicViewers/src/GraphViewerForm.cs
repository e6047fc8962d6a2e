using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BasicViewers
{
    /// <summary>
    /// Common window of the two viewers: an evaluation and an A-list document are chosen on the
    /// left, the similarity of every B-list document to that document is drawn on the right with
    /// System.Drawing.
    /// </summary>
    public abstract class GraphViewerForm : Form
    {
        private readonly ComboBox comboBoxEvaluation = new ComboBox { Name = "comboBoxEvaluation", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label labelDocumentList = new Label { Name = "labelDocumentList", Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.BottomLeft };
        private readonly ListBox listBoxDocuments = new ListBox { Name = "listBoxDocuments", Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Panel panelGraph = new Panel { Name = "panelGraph", Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly List<IEvaluation> evaluations = new List<IEvaluation>();
        private readonly List<IReadOnlyDocument> documents = new List<IReadOnlyDocument>();

        /// <summary>
        /// Similarities of the B-list documents to the chosen A-list document in ascending order;
        /// missing pairs (NaN) are left out.
        /// </summary>
        internal List<float> Values { get; } = new List<float>();

        private readonly string[] texts;
        private readonly string documentListLabel;

        /// <summary>
        /// texts: title and subtitle above the graph, the titles of the x and y axes, and the
        /// series name of the legend.
        /// </summary>
        protected GraphViewerForm(string title, string documentListLabel, params string[] texts)
        {
            this.texts = texts;
            Text = title;
            Size = new Size(900, 560);
            this.documentListLabel = documentListLabel;

            var panelLeft = new Panel { Dock = DockStyle.Left, Width = 260, Padding = new Padding(6) };
            panelLeft.Controls.Add(listBoxDocuments);
            panelLeft.Controls.Add(labelDocumentList);
            panelLeft.Controls.Add(comboBoxEvaluation);
            Controls.Add(panelGraph);
            Controls.Add(panelLeft);

            comboBoxEvaluation.SelectedIndexChanged += ComboBoxEvaluationSelectedIndexChanged;
            listBoxDocuments.SelectedIndexChanged += (s, e) => UpdateValues();
            panelGraph.Paint += PanelGraphPaint;
            panelGraph.Resize += (s, e) => panelGraph.Invalidate();
        }

        public List<IEvaluation> Evaluations
        {
            set
            {
                evaluations.Clear();
                evaluations.AddRange(value);
                comboBoxEvaluation.Items.Clear();
                comboBoxEvaluation.Items.AddRange(evaluations.Select(ev => (object)ev.Title).ToArray());
                if (evaluations.Count > 0)
                    comboBoxEvaluation.SelectedIndex = 0;
            }
        }

        private IEvaluation SelectedEvaluation => comboBoxEvaluation.SelectedIndex < 0 ? null : evaluations[comboBoxEvaluation.SelectedIndex];

        private void ComboBoxEvaluationSelectedIndexChanged(object sender, EventArgs e)
        {
            documents.Clear();
            listBoxDocuments.Items.Clear();
            if (SelectedEvaluation != null)
                documents.AddRange(SelectedEvaluation.Project.DocumentGroups[0]);
            listBoxDocuments.Items.AddRange(documents.Select(d => (object)d.Title).ToArray());
            // The (x) of the label stands for the number of documents listed.
            labelDocumentList.Text = documentListLabel.Replace("(x)", "(" + documents.Count.ToString(CultureInfo.CurrentCulture) + ")");
            if (documents.Count > 0)
                listBoxDocuments.SelectedIndex = 0;
            else
                UpdateValues();
        }

        private void UpdateValues()
        {
            Values.Clear();
            var evaluation = SelectedEvaluation;
            if (evaluation != null && listBoxDocuments.SelectedIndex >= 0)
            {
                var documentA = documents[listBoxDocuments.SelectedIndex];
                foreach (var documentB in evaluation.Project.DocumentGroups[1])
                {
                    var value = evaluation.Results[documentA, documentB];
                    if (!float.IsNaN(value))
                        Values.Add(value);
                }
                Values.Sort();
            }
            panelGraph.Invalidate();
        }

        /// <summary>
        /// Gives the range of both axes for the current values.
        /// </summary>
        protected abstract void GetRanges(out double minX, out double maxX, out double minY, out double maxY);

        /// <summary>
        /// Draws the values; map turns a value pair into a point of the plot area.
        /// </summary>
        protected abstract void DrawSeries(Graphics graphics, Func<double, double, PointF> map);

        private void PanelGraphPaint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var titleFont = new Font(Font.FontFamily, 11f, FontStyle.Bold))
            {
                var size = panelGraph.ClientSize;
                var centered = new StringFormat { Alignment = StringAlignment.Center };
                g.DrawString(texts[0], titleFont, Brushes.Black, new RectangleF(0, 6, size.Width, 22), centered);
                g.DrawString(texts[1], Font, Brushes.DimGray, new RectangleF(0, 28, size.Width, 18), centered);

                var plot = new RectangleF(70, 60, Math.Max(10, size.Width - 100), Math.Max(10, size.Height - 120));
                GetRanges(out var minX, out var maxX, out var minY, out var maxY);
                if (maxX <= minX) maxX = minX + 1;
                if (maxY <= minY) maxY = minY + 1;
                PointF Map(double x, double y) => new PointF(
                    plot.Left + (float)((x - minX) / (maxX - minX) * plot.Width),
                    plot.Bottom - (float)((y - minY) / (maxY - minY) * plot.Height));

                // Grid and tick labels, five steps on each axis.
                for (var i = 0; i <= 5; i++)
                {
                    var y = minY + (maxY - minY) * i / 5;
                    var py = Map(minX, y).Y;
                    g.DrawLine(Pens.Gainsboro, plot.Left, py, plot.Right, py);
                    var label = y.ToString("0.##", CultureInfo.CurrentCulture);
                    var labelSize = g.MeasureString(label, Font);
                    g.DrawString(label, Font, Brushes.Black, plot.Left - labelSize.Width - 4, py - labelSize.Height / 2);

                    var x = minX + (maxX - minX) * i / 5;
                    var px = Map(x, minY).X;
                    g.DrawLine(Pens.Gainsboro, px, plot.Top, px, plot.Bottom);
                    label = x.ToString("0.##", CultureInfo.CurrentCulture);
                    labelSize = g.MeasureString(label, Font);
                    g.DrawString(label, Font, Brushes.Black, px - labelSize.Width / 2, plot.Bottom + 4);
                }
                g.DrawRectangle(Pens.Black, plot.X, plot.Y, plot.Width, plot.Height);

                DrawSeries(g, Map);

                g.DrawString(texts[2], Font, Brushes.Black, new RectangleF(plot.Left, plot.Bottom + 22, plot.Width, 18), centered);
                var state = g.Save();
                g.TranslateTransform(8, plot.Top + plot.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(texts[3], Font, Brushes.Black, 0, 0, centered);
                g.Restore(state);

                // Legend: the series name and the number of values drawn.
                var legend = texts[4] + " (" + Values.Count.ToString(CultureInfo.CurrentCulture) + ")";
                var legendSize = g.MeasureString(legend, Font);
                var legendX = plot.Right - legendSize.Width - 8;
                g.FillRectangle(Brushes.SteelBlue, legendX - 16, plot.Top + 8, 10, 10);
                g.DrawString(legend, Font, Brushes.Black, legendX, plot.Top + 6);
            }
        }
    }
}
