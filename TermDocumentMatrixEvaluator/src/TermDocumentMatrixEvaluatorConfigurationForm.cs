using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using TermDocumentMatrixEvaluator.Properties;

namespace TermDocumentMatrixEvaluator
{
    /// <summary>
    /// Edits a copy of the configuration: its properties in a property grid, the black or white
    /// list (a field the grid does not show) one entry per line.
    /// </summary>
    public class TermDocumentMatrixEvaluatorConfigurationForm : Form
    {
        private readonly PropertyGrid propertyGrid;
        private readonly TextBox textBoxBlackOrWhitelist;
        private TermDocumentMatrixEvaluatorConfiguration configuration;

        public TermDocumentMatrixEvaluatorConfigurationForm()
        {
            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.Alphabetical, ToolbarVisible = false };

            var labelBlackOrWhitelist = new Label { Text = "Black or white list (one entry per line)", Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.BottomLeft };
            textBoxBlackOrWhitelist = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, Dock = DockStyle.Fill };
            var panelBlackOrWhitelist = new Panel { Dock = DockStyle.Bottom, Height = 140 };
            panelBlackOrWhitelist.Controls.Add(textBoxBlackOrWhitelist);
            panelBlackOrWhitelist.Controls.Add(labelBlackOrWhitelist);

            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttonOk.Location = new Point(panelButtons.Width - 170, 8);
            buttonCancel.Location = new Point(panelButtons.Width - 87, 8);
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            buttonOk.Click += ButtonOkClick;

            Text = Resources.TermDocumentMatrixEvaluator_Term_Document_Matrix_Evaluation_Module;
            ClientSize = new Size(560, 640);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            // The control added last docks first, so the buttons sit at the very bottom.
            Controls.Add(propertyGrid);
            Controls.Add(panelBlackOrWhitelist);
            Controls.Add(panelButtons);

            Configuration = null;
        }

        /// <summary>
        /// True when OK was pressed with settings the exports cannot use; the caller shows the
        /// dialog again.
        /// </summary>
        public bool ConfigurationError { get; private set; }

        public TermDocumentMatrixEvaluatorConfiguration Configuration
        {
            get
            {
                configuration.BlackOrWhitelist = textBoxBlackOrWhitelist.Lines.Where(line => line.Length > 0).ToArray();
                return configuration;
            }
            set
            {
                // The grid edits a copy, so a cancelled dialog leaves the caller's object as it was.
                if (value != null)
                {
                    var xmlSerializer = new XmlSerializer(typeof(TermDocumentMatrixEvaluatorConfiguration));
                    using (var writer = new StringWriter())
                    {
                        xmlSerializer.Serialize(writer, value);
                        using (var reader = new StringReader(writer.ToString()))
                        {
                            configuration = (TermDocumentMatrixEvaluatorConfiguration)xmlSerializer.Deserialize(reader);
                        }
                    }
                }
                else
                {
                    configuration = new TermDocumentMatrixEvaluatorConfiguration
                    {
                        NgramSize = 1,
                        WindowSize = 1,
                        MinWordLength = 1,
                        MinDocumentsContainTerm = 1,
                        MinAbsoluteTermFrequency = 1,
                        ExportCsv = true,
                        DocumentLocation = string.Empty
                    };
                }

                textBoxBlackOrWhitelist.Lines = configuration.BlackOrWhitelist ?? new string[0];
                propertyGrid.SelectedObject = configuration;
            }
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // Every export writes into DocumentLocation, so it must exist when one is chosen.
            ConfigurationError = (configuration.ExportCsv || configuration.ExportExcel || configuration.ExportSpecial) &&
                                 !Directory.Exists(configuration.DocumentLocation);
            if (ConfigurationError)
            {
                MessageBox.Show(string.Format(Resources.TermDocumentMatrixEvaluatorConfigurationForm_The_directory__X__does_not_exist_, configuration.DocumentLocation),
                    Resources.TermDocumentMatrixEvaluatorConfigurationForm_Invalid_setting_found, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
