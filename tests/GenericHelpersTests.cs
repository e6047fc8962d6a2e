/*
 * Tests several helper libraries through their public entry points: command-line parsing, synonym
 * replacement, text filtering, n-gram windows and two storage-backed collections. The command-line
 * cases compile a small console program once, lazily, and run it per case, so the parser sees a
 * real process command line. The other tests call the types directly. The Windows Forms test
 * drives a modal dialog with a timer that closes error boxes and clicks buttons, because the modal
 * call blocks the test thread until the dialog closes. The collection tests derive in-memory
 * subclasses that hold or record what reaches storage.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GenericHelpers.Collections;
using GenericHelpers.NGrams;
using GenericHelpers.TextFilter;
using Xunit;
using Modality = GenericHelpers.SynonymFilter.SynonymFilterModality;

public class GenericHelpersTests
{
    // ---- command line: CommandLineOptionSet reads the process's own command line, so each case
    // runs a small program that prints what GetCommandLineArgument returns.

    private static readonly Lazy<string> Probe = new Lazy<string>(() =>
    {
        // The probe is built on first use and shared by every command-line case. The fresh GUID
        // gives each test run its own folder, so runs don't overwrite one executable.
        string dir = Path.Combine(Path.GetTempPath(), "cmdprobe-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string exe = Path.Combine(dir, "probe.exe");
        // The probe references the assembly that holds CommandLineOptionSet from the location the
        // test host loaded it from, so it calls the same parser the tests link against.
        var parameters = new CompilerParameters(new[] { "System.dll", typeof(GenericHelpers.CommandLine.CommandLineOptionSet).Assembly.Location })
        {
            GenerateExecutable = true,
            OutputAssembly = exe
        };
        // The probe prints each parsed pair as KEY key=value, with trailing whitespace trimmed
        // from the value. It prints the extra list as EXTRA lines starting at index 1, so the
        // first entry the parser puts into that list is never printed.
        const string source = @"using System; using System.Collections.Generic;
class P { static void Main() {
  var extra = new List<string>();
  foreach (var kv in GenericHelpers.CommandLine.CommandLineOptionSet.GetCommandLineArgument(ref extra)) Console.WriteLine(""KEY "" + kv.Key + ""="" + kv.Value.TrimEnd());
  for (int i = 1; i < extra.Count; i++) Console.WriteLine(""EXTRA "" + extra[i]);
} }";
        CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
        // A compile error fails the test with the compiler messages. Lazy in its default mode
        // caches the exception, so every later command-line case fails with it too.
        Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
        return exe;
    });

    private static string[] RunProbe(string arguments)
    {
        // UseShellExecute must be false for RedirectStandardOutput to work. Reading Probe.Value
        // here triggers the build on the first case.
        var info = new ProcessStartInfo(Probe.Value, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        // MONO_PATH lets the Mono runtime load the helper assembly from the test output folder,
        // since probe.exe sits alone in the temporary folder.
        info.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
        using (Process process = Process.Start(info))
        {
            // All output is read before WaitForExit, so a child that fills the pipe buffer cannot
            // block while the test waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output);
            // Splitting on both '\r' and '\n' and dropping empty entries gives one element per
            // printed line with either line ending.
            return output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// Each expected string lists the output lines joined by '|'. In the first case the warning
    /// about the repeated project option has no KEY prefix, so it is printed by the parser itself,
    /// before any pair is written.
    /// </summary>
    [Theory]
    // every switch is stored under its key; the first of a repeated option wins
    [InlineData("-p first.pat --Project=second.pat -1 /docs/a -a -e --Token=run7 --TDM-Limit=500 -q",
        "Option <second.pat> already present!|KEY Project=first.pat|KEY DG1=/docs/a|KEY Evaluate=Evaluate the project automatically|KEY Export=Export the results|KEY Token=run7|KEY TDM Limit=500|KEY Quiet=DalreVia does not show any program windows")]
    // a token no option takes is reported as unknown, the parsed switches are dropped
    [InlineData("-a --bogus", "KEY Unknown Option=--bogus|EXTRA --bogus")]
    [InlineData("relative.pat", "KEY Unknown Option=relative.pat|EXTRA relative.pat")]
    // a lone rooted project file is no option: it comes back among the extra arguments
    [InlineData("/data/Project One.pat", "EXTRA /data/Project One.pat")]
    // help overrides everything else
    [InlineData("-p x.pat -h", "KEY Help=Only show help")]
    public void CommandLineIsParsedIntoItsKeys(string arguments, string expected)
    {
        // A path with a space would split into two arguments, so the rooted case is quoted and
        // reaches the parser as one token, as its expected EXTRA line shows.
        if (arguments.StartsWith("/data/")) arguments = "\"" + arguments + "\"";
        // Comparing the arrays checks the order of the lines as well, and so the order in which
        // the parser yields its keys.
        Assert.Equal(expected.Split('|'), RunProbe(arguments));
    }

    // ---- SynonymFilter: each modality (under the names its callers use) replaces differently

    [Theory]
    [InlineData("cat=kitty", Modality.SimpleFilter, "kitty", "cat", true)]
    [InlineData("cat=kitty", Modality.SimpleFilter, "a kitty", "a kitty", false)]
    [InlineData("cat=kitty", Modality.FilterWithinSentencesCaseInsensitive, "My KITTY and kittycat", "My cat and catcat", true)]
    [InlineData("cat=kitty", Modality.StringReplaceCaseSensitive, "My KITTY and kitty", "My KITTY and cat", true)]
    [InlineData("cat=kitty", Modality.FilterWholeSentences, "My Kitty and kittycat", "My cat and kittycat", true)]
    [InlineData("cat=kitty", Modality.StringReplaceWordBoundaries, "kitty", "cat", true)]
    [InlineData("color=colou?r", Modality.Regex, "The colour, the color", "The color, the color", true)]
    public void SynonymFilterReplacesPerModality(string line, Modality modality, string text, string expected, bool expectedMatch)
    {
        List<string> log;
        // The definition line has the form target=pattern, and a match of the right side is
        // replaced by the left side: kitty becomes cat. The SimpleFilter cases show that only a
        // text equal to the pattern is replaced, so "a kitty" stays unchanged.
        var filter = new GenericHelpers.SynonymFilter.SynonymFilter(new[] { line }, out log);
        bool matched = false;

        // matched starts false and is passed by ref. The false expected in the second case
        // therefore shows that Replace sets it only when something was replaced.
        Assert.Equal(expected, filter.Replace(text, modality, ref matched));
        Assert.Equal(expectedMatch, matched);
        Assert.Empty(log);
    }

    // ---- TextFilter on a text

    [Theory]
    [InlineData(TextFilterListEditor.ListType.Text, TextFilterListEditor.FilterListOptions.WordBoundaries, "the", "The theme of the day", " theme of day", true)]
    [InlineData(TextFilterListEditor.ListType.Text, TextFilterListEditor.FilterListOptions.CaseSensitive, "the", "The theme of the day", "The me of day", true)]
    [InlineData(TextFilterListEditor.ListType.Regex, TextFilterListEditor.FilterListOptions.WordBoundaries | TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary, "word", "a word-list and a word", "a word-list and a ", true)]
    [InlineData(TextFilterListEditor.ListType.Regex, TextFilterListEditor.FilterListOptions.WordBoundaries, "bolt|nut|mm", "a bolt and a walnut of 12 mm", "a and a walnut of 12 ", true)]
    [InlineData(TextFilterListEditor.ListType.Regex, TextFilterListEditor.FilterListOptions.None, "\\d+ ?mm", "bolt of 12 mm length", "bolt of length", true)]
    [InlineData(TextFilterListEditor.ListType.Text, TextFilterListEditor.FilterListOptions.WordBoundaries, "nut", "bolt of 12 mm length", "bolt of 12 mm length", false)]
    public void TextFilterFiltersAText(TextFilterListEditor.ListType type, TextFilterListEditor.FilterListOptions options, string entry, string text, string expected, bool expectedMatch)
    {
        // One entry per case. In all cases a removal leaves a single space where two spaces would
        // meet, but a leading space stays. For example, "the" on word boundaries removes "The" and
        // "the" from "The theme of the day" and gives " theme of day".
        var config = new TextFilterConfig { ListType = type, FilterListOptions = options, FilterList = new List<string> { entry }, IsActive = true };
        List<string> log;
        using (var filter = new TextFilter(config, out log))
        {
            bool matched;
            // With HyphenIsNoWordBoundary, "word-list" survives and only the final "word" goes,
            // leaving a trailing space. Word boundaries also keep "walnut" from losing "nut".
            Assert.Equal(expected, filter.Filter(text, out matched));
            Assert.Equal(expectedMatch, matched);
        }
    }

    /// <summary>
    /// Add opens the filter dialog; its OK with no filter list shows an error box (closed here)
    /// and keeps the dialog open, so the Cancel that follows leaves the collection empty.
    /// </summary>
    [Fact]
    public void AddedFilterWithoutAListIsRefused()
    {
        var filters = new List<TextFilterConfig>();
        var clicked = new List<string>();
        // The timer only ticks while a message loop runs, and here that is the modal dialog's loop
        // inside the Add click below. Both objects are disposed once that click returns, after the
        // dialog has closed.
        using (var collectionForm = new TextFilterCollectionForm(filters))
        using (var timer = new Timer { Interval = 200 })
        {
            timer.Tick += (s, e) =>
            {
                // SingleOrDefault gives null while no config dialog is open yet, and throws if two
                // are open.
                var dialog = Application.OpenForms.OfType<TextFilterConfigForm>().SingleOrDefault();
                // Any other form on this thread is taken to be the error box. InvokeRequired skips
                // forms owned by other threads.
                var boxes = Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f != dialog && f != collectionForm).ToList();
                boxes.ForEach(f => f.Close());
                if (boxes.Any())
                    clicked.Add("error box");
                // OK first, Cancel once the error box is closed
                var next = clicked.Count == 0 ? "buttonOK" : clicked.Count == 2 ? "buttonCancel" : null;
                // The ticks run in this order. The first tick finds no box and a count of 0, so it
                // queues OK. The tick that closes the error box raises the count to 2 and returns.
                // The next tick then queues Cancel. Ticks at a count of 1 or 3 do nothing.
                if (dialog == null || boxes.Any() || next == null)
                    return;
                clicked.Add(next);
                // Controls.Find searches nested controls by name, and Single fails the test if the
                // name is missing or repeated.
                var button = (Button)dialog.Controls.Find(next, true).Single();
                // clicked after the tick, since a timer does not tick again while its handler waits
                dialog.BeginInvoke(new Action(button.PerformClick));
            };
            collectionForm.Show();
            // The timer must start before the click, because the click returns only after the
            // dialog closes.
            timer.Start();
            ((Button)collectionForm.Controls.Find("buttonAddFilter", true).Single()).PerformClick();
        }
        Assert.Empty(filters);
        // The order shows that the error box appeared between the OK click and the Cancel click.
        Assert.Equal(new[] { "buttonOK", "error box", "buttonCancel" }, clicked);
    }

    [Fact]
    public void TextFilterReplacesSynonymsAndReportsDuplicates()
    {
        // In a synonym line the first word replaces each of the others. The asserted result shows
        // that the trailing ';' on the first line does not keep "auto" from matching.
        var config = new TextFilterConfig
        {
            ListType = TextFilterListEditor.ListType.Synonym,
            FilterListOptions = TextFilterListEditor.FilterListOptions.WordBoundaries,
            FilterList = new List<string> { "car=automobile=auto;", "vehicle=Auto" }
        };
        List<string> log;
        using (var filter = new TextFilter(config, out log))
        {
            bool matched;
            // Matching ignores case, so "Automobile" and "auto" both become "car". Word boundaries
            // keep "autograph" intact. "auto" maps to car, not vehicle, because the first line
            // keeps it.
            Assert.Equal("a car and a car, no autograph", filter.Filter("a Automobile and a auto, no autograph", out matched));
            Assert.True(matched);
        }
        // "Auto" is lower-cased and collides with "auto" of line 1
        Assert.Equal(2, log.Count);
        // The log holds two messages. The second names the rejected variant in angle brackets.
        Assert.Contains("<Auto>", log[1]);
    }

    // ---- n-gram windows of NgrammIndexer over TextWordListCollection, as the evaluators loop

    [Theory]
    [InlineData(1, 2, 2, "cc dd|dd ee|ee ff")]
    [InlineData(2, 2, 3, "cc dd|cc ee|dd ee|dd ee|dd ff|ee ff")]
    [InlineData(2, 3, 3, "cc dd ee|dd ee ff")]
    [InlineData(1, 3, 2, "")]
    public void NgrammIndexerWindowsOverTheWords(int minWordLength, int ngramSize, int windowSize, string expected)
    {
        // With minimum length 1 the text splits at the comma, hyphen and exclamation mark into cc,
        // dd, ee and ff. With 2 the longer text drops the one-character tokens A, b and 7 and
        // gives the same four words.
        var words = new TextWordListCollection(minWordLength == 1 ? "cc, dd-ee! ff" : "A cc, b dd-ee! ff 7", minWordLength);
        // The indexer keeps its own position. Each GetNext call yields the index arrays for the
        // next window, so it must be called once per window start.
        var indexer = new NgrammIndexer(ngramSize, windowSize);
        var ngrams = new List<string>();
        // For 4 words and a window of 3 the loop runs twice. The first pass pairs within cc dd ee,
        // the second within dd ee ff, so "dd ee" appears twice.
        for (int i = 0; i <= words.Count - windowSize; i++)
        {
            foreach (int[] indexes in indexer.GetNext())
            {
                // Get maps the index array to the words at those positions.
                ngrams.Add(string.Join(" ", words.Get(indexes)));
            }
        }

        Assert.Equal(4, words.Count);
        // An n-gram larger than its window yields nothing, so the last case expects an empty
        // string.
        Assert.Equal(expected, string.Join("|", ngrams));
    }

    // ---- CachedDictionary: writes stay in the write cache until a flush

    private class MemoryCachedDictionary : CachedDictionary<string, int>
    {
        /// <summary>
        /// Backing store behind the caches. The test reads it to see when a flush has happened.
        /// </summary>
        public readonly Dictionary<string, int> Storage = new Dictionary<string, int>();
        public int StorageWrites;

        public MemoryCachedDictionary()
        {
            ReadCache = new Dictionary<string, int>();
            WriteCache = new Dictionary<string, int>();
        }

        protected override bool StorageTryGetValue(string key, out int value) { return Storage.TryGetValue(key, out value); }
        protected override void StorageUpdate(string key, int value) { StorageWrites++; Storage[key] = value; }
        /// <summary>
        /// The bulk update goes through the single-entry update, so each flushed entry is counted
        /// in StorageWrites.
        /// </summary>
        protected override void StorageUpdate(IEnumerable<KeyValuePair<string, int>> values) { foreach (var kv in values) StorageUpdate(kv.Key, kv.Value); }
        protected override void StorageClear() { Storage.Clear(); }
        protected override bool StorageRemove(string key) { return Storage.Remove(key); }
        protected override int StorageCount() { return Storage.Count; }
        /// <summary>
        /// Reports 1 when the key is in storage and 0 otherwise.
        /// </summary>
        protected override int StorageCountCache(string key) { return Storage.ContainsKey(key) ? 1 : 0; }
    }

    [Fact]
    public void CachedDictionaryWritesBackOnFlush()
    {
        var dictionary = new MemoryCachedDictionary { MaxWriteCacheEntries = 3 };
        dictionary["a"] = 1;
        dictionary.Add("b", 2);

        // The indexer set and Add both stay in the write cache, yet the read and Contains below
        // still see them.
        Assert.Empty(dictionary.Storage);
        Assert.Equal(2, dictionary["b"]);
        Assert.True(dictionary.Contains(new KeyValuePair<string, int>("a", 1)));

        dictionary.Flush();
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, dictionary.Storage);

        // more entries than the limit flush by themselves
        dictionary["c"] = 3;
        dictionary["d"] = 4;
        dictionary["e"] = 5;
        Assert.Equal(2, dictionary.Storage.Count);
        // c, d and e fill the write cache to its limit of three without a flush. f exceeds the
        // limit, and all four entries reach storage: 2 + 4 = 6.
        dictionary["f"] = 6;
        Assert.Equal(6, dictionary.Storage.Count);

        // Remove reaches storage and both caches; Dispose flushes what is left
        dictionary["g"] = 7;
        // a is already in storage from the first flush, so Remove finds it and returns true.
        Assert.True(dictionary.Remove("a"));
        Assert.False(dictionary.ContainsKey("a"));
        // Dispose flushes g. Count is then 6: the seven keys a to g minus the removed a.
        dictionary.Dispose();
        Assert.Equal(7, dictionary.Storage["g"]);
        Assert.Equal(6, dictionary.Count);
    }

    // ---- StorageList: list first, then storage, then the events

    private class RecordingList : StorageList<string>
    {
        /// <summary>
        /// Records each storage call in order, so the test can check what reached storage and when.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        private readonly string[] stored;

        public RecordingList(params string[] stored) { this.stored = stored; }

        protected override IEnumerable<string> StorageLoadAll() { Calls.Add("load"); return stored; }
        /// <summary>
        /// The recorded count is the list's size at the time of the call. "count 2" shows the new
        /// entry is already in the list, next to the loaded one, when storage is told.
        /// </summary>
        protected override void StorageAdd(string entry) { Calls.Add("store " + entry + " count " + List.Count); }
        protected override bool StorageRemove(string entry) { Calls.Add("unstore " + entry); return true; }
        protected override void StorageClear() { Calls.Add("clear"); }
    }

    [Fact]
    public void StorageListAddsRemovesAndClearsWithEvents()
    {
        // The entries are only kept here. The list asks StorageLoadAll for them on first access,
        // which the Calls log records as "load".
        var list = new RecordingList("stored");
        var events = new List<string>();
        // Collection events are logged as their type plus the entries. A null Entries leaves only
        // the type, as with "clear".
        list.CollectionChanged += (sender, e) => events.Add(e.Type + (e.Entries == null ? "" : " " + string.Join(",", e.Entries)));
        ((INotifyPropertyChanged)list).PropertyChanged += (sender, e) => events.Add("changed " + e.PropertyName);

        // loading on first access raises nothing and stores nothing
        Assert.Equal(new[] { "stored" }, list.ToArray());
        Assert.Empty(events);

        list.Add("new");
        // Removing an absent entry returns false and reaches neither storage nor the events, as
        // the two logs below show.
        Assert.False(list.Remove("missing"));
        Assert.True(list.Remove("stored"));
        // The non-generic IList indexer and Contains see the same contents as the generic list.
        Assert.Equal("new", ((IList)list)[0]);
        Assert.True(((IList)list).Contains("new"));
        list.Clear();

        Assert.Empty(list);
        // Loading happened once, each change reached storage once, and Clear reached storage as a
        // single call.
        Assert.Equal(new[] { "load", "store new count 2", "unstore stored", "clear" }, list.Calls);
        // Each change raises its collection event and then a PropertyChanged for Items.
        Assert.Equal(new[] { "add new", "changed Items", "remove stored", "changed Items", "clear", "changed Items" }, events);
    }
}
