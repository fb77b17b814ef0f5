/*
 * Checks that a search launcher runs a search plug-in over a folder and keeps only the files it
 * accepts. TitleSearch judges each examined file by passing the file's title and the Text of its
 * own Parameters to the search parameters' StringsMatch. The test writes four files, starts an
 * asynchronous search for "*.txt" with a case-insensitive contains match for "cat", waits for
 * completion or failure, and compares the matched file names.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Searching;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 008, the plug-in interface: searching through a search plug-in.
    /// </summary>
    public class PluginsInterfaceTests
    {
        /// <summary>
        /// Matches files whose title holds the text given in its parameters.
        /// </summary>
        public class TitleSearch : SearchingPluginBase
        {
            /// <summary>
            /// AnalyzeFile casts whatever parameters it is handed to this type, so a
            /// ProviderInstance must pair TitleSearch with a Parameters object.
            /// </summary>
            public class Parameters : PluginParameters
            {
                public string Text;
            }

            public override string Title { get { return "Title"; } }
            public override string Description { get { return string.Empty; } }
            public override string Author { get { return "Tests"; } }
            public override Version Version { get { return new Version(1, 0); } }
            public override DateTime ReleaseDate { get { return new DateTime(2026, 1, 1); } }
            public override string WebSite { get { return string.Empty; } }
            public override string Type { get { return "Search"; } }
            public override string Category { get { return "Files"; } }
            public override bool Browsable { get { return true; } }
            public override PluginParameters DefaultParameters { get { return null; } }
            public override PluginSettingsEditor CreateSettingsDialog() { return null; }

            public override bool AnalyzeFile(ExaminedFile file, SearchParameters searchParams, PluginParameters parameters)
            {
                // With the case-insensitive Contains mode used below, "cat" matches the titles of
                // Cat.txt and concatenate.txt but not dog.txt.
                return searchParams.StringsMatch(file.Filename.Title, ((Parameters)parameters).Text);
            }
        }

        [Fact]
        public void SearchLauncherKeepsTheFilesASearchPluginMatches()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // cat.log holds "cat" in its title but the *.txt pattern leaves it out, so it checks
            // the launcher's filter rather than the plug-in.
            foreach (string name in new[] { "Cat.txt", "concatenate.txt", "dog.txt", "cat.log" })
                File.WriteAllText(Path.Combine(folder, name), name);

            SearchLauncher launcher = new SearchLauncher(folder, "*.txt", false);
            ManualResetEvent done = new ManualResetEvent(false);
            // Either event sets the handle, so a failed search ends the wait at once instead of at
            // the timeout, and the name check then fails.
            launcher.SearchCompleted += (s, e) => done.Set();
            launcher.SearchFailed += (s, e) => done.Set();

            launcher.BeginSearch(new ProviderInstance(new TitleSearch(), new TitleSearch.Parameters { Text = "cat" }),
                new SearchParameters(StringComparison.OrdinalIgnoreCase, TextCompareModes.Contains, true));

            // WaitOne returns false after ten seconds without a signal, and the test fails here.
            Assert.True(done.WaitOne(10000));
            // Sorted, so the check doesn't depend on the order in which the search reports its
            // matches.
            Assert.Equal(new[] { "Cat.txt", "concatenate.txt" }, launcher.MatchedFiles.Select(f => Path.GetFileName(f.Filename.FullName)).OrderBy(n => n).ToArray());
            Directory.Delete(folder, true);
        }
    }
}
