/*
 * Runs the text and USPTO file converters through the program's plug-in registry and checks the
 * documents they produce, their ids and the exceptions raised for faulty pages. Converter looks a
 * converter up in the shared AvailableFileConverters list and scans the test output folder only
 * when the id is missing. Convert runs a converter into a fresh SimpleDocument and asserts it
 * reported success. Page writes the sample page into a per-test folder with one text replaced, so
 * every refusal case derives from the same source. The constructor switches both the current
 * thread and new threads to the invariant culture, and Dispose restores them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DalreVia;
using DalreVia.Documents;
using DalreVia.Gui;
using DalreVia.Plugins;
using GenericHelpers.Progress;
using UsptoDocumentFileConverter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other, since the
    /// culture set here applies process-wide to new threads.
    /// </summary>
    [CollectionDefinition("Converters", DisableParallelization = true)]
    public class ConvertersCollection
    {
    }

    /// <summary>
    /// The text and USPTO converters as the program scans and calls them. The USPTO
    /// page's dates are parsed in the current culture, so these tests run alone in the invariant
    /// culture, threads started by the program included.
    /// </summary>
    [Collection("Converters")]
    public class ConvertersTests : IDisposable
    {
        private static readonly Guid UsptoFileTypeId = new Guid("F89634A4-87FC-4d20-B30F-A831CED34C0D");
        private const string PageName = "7,654,321.html";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "conv-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The culture in effect before the test is kept so Dispose can put it back.
        /// </summary>
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public ConvertersTests()
        {
            Directory.CreateDirectory(folder);
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The process-wide default covers threads the program starts itself, which don't take
            // over the current thread's culture.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            // Setting null removes the process-wide default instead of leaving the invariant
            // culture in place.
            CultureInfo.DefaultThreadCurrentCulture = null;
            Directory.Delete(folder, true);
        }

        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "converters", name);
        }

        private static AvailableFileConverter Converter(Guid typeId)
        {
            var converters = AvailableFileConverters.Instance;
            // The registry is shared, so the lock keeps two callers from scanning at once; the
            // scan runs only while the id is missing, and later calls reuse its result.
            lock (converters)
            {
                if (converters.Find(typeId) == null)
                {
                    converters.Scan(AppDomain.CurrentDomain.BaseDirectory);
                }
                // Can still be null if the scan found no such converter, in which case the Convert
                // call below throws.
                return converters.Find(typeId);
            }
        }

        private static SimpleDocument Convert(Guid typeId, string file)
        {
            var document = new SimpleDocument();
            // A false return fails the assertion; an exception from the converter reaches the
            // caller unchanged, which UsptoPageIsRefused relies on.
            Assert.True(Converter(typeId).Convert(file, document, new DummyProcessController()));
            return document;
        }

        /// <summary>
        /// Writes the sample page, changed, under the given name into the test folder.
        /// </summary>
        private string Page(string name, string oldText = null, string newText = null)
        {
            // The page is read fresh on each call; with oldText null it is written unchanged,
            // which puts a valid copy under another name.
            var text = File.ReadAllText(Data(PageName));
            if (oldText != null)
            {
                // A sample page lacking the text fails here, instead of being written unchanged
                // and passing on to the conversion.
                Assert.Contains(oldText, text);
                text = text.Replace(oldText, newText);
            }
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The file converter takes the id from the file name and the text, the folder converter
        /// from the path: a copy in another folder, then a changed text, keep or change the id.
        /// </summary>
        [Theory]
        [InlineData("A78FAB0F-DBB6-4775-AB0D-14CD2D813C5C", true)]
        [InlineData("3256DDA0-9167-4982-854E-592FA7E87837", false)]
        public void TextFileBecomesOneDocument(string converter, bool idFollowsNameAndText)
        {
            var typeId = new Guid(converter);
            var document = Convert(typeId, Data("note.txt"));

            Assert.Equal("Textdokument note", document.Title);
            // Both converters are expected to give ids whose string form starts with "1000".
            Assert.StartsWith("1000", document.DocumentId.ToString());
            Assert.Equal("First line  escaped next page\n", document.Content.Chapters.Single().Content);

            var copy = Path.Combine(folder, "note.txt");
            File.Copy(Data("note.txt"), copy);
            var copyId = Convert(typeId, copy).DocumentId;
            // A copy with the same name and text in another folder: for the true row the ids must
            // be equal, for the false row they must differ.
            Assert.Equal(idFollowsNameAndText, document.DocumentId == copyId);
            File.AppendAllText(copy, "more");
            // After "more" is appended, the true row expects a new id and the false row the same
            // id, because the flag is compared with copyId != newId.
            Assert.Equal(idFollowsNameAndText, copyId != Convert(typeId, copy).DocumentId);
        }

        [Fact]
        public void UsptoPageBecomesDocument()
        {
            var document = Convert(UsptoFileTypeId, Data(PageName));

            Assert.Equal("USPTO-Dokument #7,654,321", document.Title);
            Assert.StartsWith("1111", document.DocumentId.ToString());
            var values = document.Meta.Values;
            Assert.Equal("7,654,321", values["Number"]);
            // Dates come out as yyyy-MM-dd while the invariant culture is in force.
            Assert.Equal("2010-02-02", values["IssueDate"]);
            Assert.Equal("2005-03-03", values["ApplDate"]);
            Assert.Equal("11/123,456", values["ApplNo"]);
            Assert.Equal("Widget with a hook", values["Title"]);
            Assert.Equal("A widget holds things with a hook.", values["Abstract"]);
            Assert.Equal("Brown; Bob", values["PrimaryExaminer"]);
            var lists = document.Meta.ListValues;
            Assert.Equal(new[] { "Doe, John; Springfield; IL", "Roe, Jane A.; Austin; TX" }, lists["Inventors"]);
            Assert.Equal(new[] { "Acme Corp.; Springfield; IL" }, lists["Assignee"]);
            Assert.Equal(new[] { "248/1", "248/2" }, lists["CurrentUSClassifications"]);
            Assert.Equal(new[] { "5,123,456", "June 1992", "Smith" }, lists["ReferencedUSPTODocuments"]);
            Assert.Equal(new[] { "Law & Partners", "LLP" }, lists["AttorneyOrAgent"]);
            Assert.Equal(new[] { "1. A widget comprising a hook.", "2. The widget of claim 1, wherein the hook is bent." }, lists["Claims"]);
            var chapter = document.Content.Chapters.Single();
            Assert.Equal("BACKGROUND OF THE INVENTION", chapter.Title);
            Assert.Equal("\n\nWidgets are known.\n\nThey hold things.", chapter.Content);
            // A second rule after the description is trailer markup as well.
            var twoRules = Convert(UsptoFileTypeId, Page(PageName, "<hr>\n</body>", "<hr>\n<hr>\n</body>"));
            Assert.Equal(chapter.Content, twoRules.Content.Chapters.Single().Content);
        }

        [Theory]
        [InlineData("7,654,322.html", null, null, typeof(Exception))]
        [InlineData(PageName, "<body bgcolor=\"#FFFFFF\">", "<body>This patent has been withdrawn.", typeof(UsptoWithdrawnException))]
        [InlineData(PageName, ">Filed:<", ">Filed<", typeof(UsptoStructureException))]
        [InlineData(PageName, "<i>Primary Examiner:</i>", "Full text is not available for this patent", typeof(UsptoNoFullTextException))]
        [InlineData(PageName, "<center><b>Abstract</b></center>", "<center><b>Summary</b></center>", typeof(Exception))]
        public void UsptoPageIsRefused(string name, string oldText, string newText, Type exception)
        {
            // ThrowsAny accepts any exception; IsType then demands the exact runtime type, so the
            // typeof(Exception) rows require a plain Exception and not a subclass.
            var error = Assert.ThrowsAny<Exception>(() => Convert(UsptoFileTypeId, Page(name, oldText, newText)));

            Assert.IsType(exception, error);
            // Only the first row uses another name, "7,654,322.html", holding the unchanged page
            // of 7,654,321, so only there the mismatch message is checked.
            if (name != PageName)
                Assert.Equal("The document number does not match the file name", error.Message);
        }

        /// <summary>
        /// Files dropped on a group go through the main window's add-documents handler: each is
        /// converted by the converter its name fits, takes a project document number and joins
        /// the group; the same files in the other group are the same project documents.
        /// </summary>
        [Fact]
        public void MainWindowAddsTextFileAndUsptoPageToGroups()
        {
            // Fills the converter registry, if needed, before the window handles the files.
            Converter(UsptoFileTypeId);
            var files = new[] { Data("note.txt"), Data(PageName) };
            using (var form = new MainForm())
            {
                // The project file lies in the per-test folder, so Dispose deletes it.
                Assert.True(form.OpenProject(Path.Combine(folder, "project.pat"), true));
                var project = form.Project;

                // The handler is called directly with a null sender, as a drop on the group would
                // call it.
                form.ProjectControl_DocumentAdd(null, new ProjectControl.DocumentAddEventArgs(project.DocumentGroups[0], files));
                form.ProjectControl_DocumentAdd(null, new ProjectControl.DocumentAddEventArgs(project.DocumentGroups[1], files));

                Assert.Equal(new[] { "Textdokument note", "USPTO-Dokument #7,654,321" }, project.DocumentGroups[0].Select(d => d.Title));
                // The same files in the second group must give the same ids in the same order.
                Assert.Equal(project.DocumentGroups[0].Select(d => d.DocumentId), project.DocumentGroups[1].Select(d => d.DocumentId));
                Assert.Equal(2, project.Documents.Count);
                // Only two project documents with two distinct numbers: the second add reuses the
                // documents of the first rather than adding new ones.
                Assert.Equal(2, project.Documents.Select(d => d.DocumentIdInt).Distinct().Count());
                form.CloseProject();
            }
        }
    }
}
