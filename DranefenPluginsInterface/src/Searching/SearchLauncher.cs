using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Dranefen.General;

namespace Dranefen.PluginsInterface.Searching
{
    ///<summary>
    ///Provides functions to launch and handle search operations.
    ///</summary>
    public sealed class SearchLauncher
    {
        private List<ExaminedFile> fileList = new List<ExaminedFile>();
        private List<ExaminedFile> sourceFiles;
        private List<FailedToAnalyzeItem> failedFiles = new List<FailedToAnalyzeItem>();
        private int examinedCount;
        private List<ProviderInstance> providerInstanceList;
        private SearchParameters searchParams;
        private WorkerThread[] workerThreads;
        private int totalThreads = 1;
        private bool backgroundRunning;
        private bool cancelling;
        private object searchExceptionLocker = new object();
        private event EventHandler<SearchProgressEventArgs> fileAnalyzed;
        private event EventHandler searchStarted;
        private event EventHandler searchCompleted;
        private event EventHandler searchCancelled;
        private event EventHandler<FailedSearchEventArgs> searchFailed;
        private event EventHandler<SearchResultEventArgs> foundMatch;
        private event EventHandler<FailedFileSearchEventArgs> failedToAnalyze;

        ///<summary>
        ///Raised whenever a file has been analyzed.
        ///</summary>
        public event EventHandler<SearchProgressEventArgs> FileAnalyzed
        {
            add { fileAnalyzed += value; }
            remove { fileAnalyzed -= value; }
        }
        ///<summary>
        ///Raised when search started.
        ///</summary>
        public event EventHandler SearchStarted
        {
            add { searchStarted += value; }
            remove { searchStarted -= value; }
        }
        ///<summary>
        ///Raised when search completed successfully.
        ///</summary>
        public event EventHandler SearchCompleted
        {
            add { searchCompleted += value; }
            remove { searchCompleted -= value; }
        }
        ///<summary>
        ///Raised when search has been cancelled.
        ///</summary>
        public event EventHandler SearchCancelled
        {
            add { searchCancelled += value; }
            remove { searchCancelled -= value; }
        }
        ///<summary>
        ///Raised if whole search process has failed.
        ///</summary>
        public event EventHandler<FailedSearchEventArgs> SearchFailed
        {
            add { searchFailed += value; }
            remove { searchFailed -= value; }
        }
        ///<summary>
        ///Raised when a file has matched search parameters.
        ///</summary>
        public event EventHandler<SearchResultEventArgs> FoundMatch
        {
            add { foundMatch += value; }
            remove { foundMatch -= value; }
        }
        ///<summary>
        ///Raised when a file has failed analysis.
        ///</summary>
        public event EventHandler<FailedFileSearchEventArgs> FailedToAnalyze
        {
            add { failedToAnalyze += value; }
            remove { failedToAnalyze -= value; }
        }
        private void RaiseFileAnalyzed(object sender, SearchProgressEventArgs e)
        {
            if (this.fileAnalyzed != null) this.fileAnalyzed(sender, e);
        }
        private void RaiseSearchStarted(object sender, EventArgs e)
        {
            if (this.searchStarted != null) this.searchStarted(sender, e);
        }
        private void RaiseSearchCompleted(object sender, EventArgs e)
        {
            if (this.searchCompleted != null) this.searchCompleted(sender, e);
        }
        private void RaiseSearchCancelled(object sender, EventArgs e)
        {
            if (this.searchCancelled != null) this.searchCancelled(sender, e);
        }
        private void RaiseSearchFailed(object sender, FailedSearchEventArgs e)
        {
            if (this.searchFailed != null) this.searchFailed(sender, e);
        }
        private void RaiseFoundMatch(object sender, SearchResultEventArgs e)
        {
            if (this.foundMatch != null) this.foundMatch(sender, e);
        }
        private void RaiseFailedToAnalyze(object sender, FailedFileSearchEventArgs e)
        {
            if (this.failedToAnalyze != null) this.failedToAnalyze(sender, e);
        }

        ///<summary>
        ///Launcher class constructor.
        ///</summary>
        public SearchLauncher()
        {
        }

        ///<summary>
        ///Launcher class constructor that contains some initializing parameters.
        ///</summary>
        public SearchLauncher(string[] paths, string[] patterns, bool includeSubFolders)
        {
            LoadFiles(paths, patterns, includeSubFolders);
        }

        ///<summary>
        ///Launcher class constructor that contains some initializing parameters.
        ///</summary>
        public SearchLauncher(string path, string[] patterns, bool includeSubFolders)
        {
            LoadFiles(path, patterns, includeSubFolders);
        }

        ///<summary>
        ///Launcher class constructor that contains some initializing parameters.
        ///</summary>
        public SearchLauncher(string path, string patterns, bool includeSubFolders)
        {
            LoadFiles(path, patterns, includeSubFolders);
        }

        ///<summary>
        ///Loads file into Logs structure, ready to begin analysis. Not thread safe.
        ///</summary>
        public void LoadFiles(string path, string patterns, bool includeSubFolders)
        {
            // Splitting on an empty separator set splits on white space, so "*.txt *.log" gives
            // two patterns and repeated spaces give no empty entries.
            LoadFiles(path, patterns.Split("".ToCharArray(), StringSplitOptions.RemoveEmptyEntries), includeSubFolders);
        }

        ///<summary>
        ///Loads file into Logs structure, ready to begin analysis. Not thread safe.
        ///</summary>
        public void LoadFiles(string path, string[] patterns, bool includeSubFolders)
        {
            // ClearAll cancels any running search before the new list is built.
            ClearAll();
            List<string> files = new List<string>();
            files = Files.ListFilesRaw(path, patterns, (includeSubFolders) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            this.sourceFiles = new List<ExaminedFile>();
            foreach (string file in files)
            {
                this.sourceFiles.Add(new ExaminedFile(file));
            }
        }

        ///<summary>
        ///Loads file into Logs structure, ready to begin analysis. Not thread safe.
        ///</summary>
        public void LoadFiles(string[] paths, string[] patterns, bool includeSubFolders)
        {
            // Called before ClearAll, which cancels again; the second call finds no workers and
            // does nothing.
            CancelSearch(true);
            ClearAll();
            List<string> files = new List<string>();
            this.sourceFiles = new List<ExaminedFile>();
            foreach (string path in paths)
            {
                // Null or empty paths are skipped, so a path array with gaps still loads the other
                // folders.
                if (!String.IsNullOrEmpty(path))
                {
                    files = Files.ListFilesRaw(path, patterns, (includeSubFolders) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    foreach (string file in files)
                    {
                        this.sourceFiles.Add(new ExaminedFile(file));
                    }
                }
            }
        }

        ///<summary>
        ///Uses file list provided to load files for searching.
        ///</summary>
        public void LoadFiles(List<string> files)
        {
            // The whole reload runs under the launcher lock, so it cannot interleave with
            // BeginSearch or CancelSearch.
            lock (this)
            {
                CancelSearch(true);
                ClearAll();
                this.sourceFiles = new List<ExaminedFile>();
                foreach (string file in files)
                {
                    this.sourceFiles.Add(new ExaminedFile(file));
                }
            }
        }

        ///<summary>
        ///Begins search operation asynchronously.
        ///</summary>
        ///<param name="providerInstance">Provides plugin and plugin parameters to be used in search process.</param>
        ///<param name="searchParams">Provides search parameters such as comparison type and compare mode.</param>
        public void BeginSearch(ProviderInstance providerInstance, SearchParameters searchParams)
        {
            // The single analyzer is wrapped in a new list and the list overload is called while
            // the lock is still held; the lock is re-entrant.
            lock (this)
            {
                providerInstanceList = new List<ProviderInstance>();
                providerInstanceList.Add(providerInstance);
                BeginSearch(providerInstanceList, searchParams);
            }
        }

        ///<summary>
        ///Begins search operation asynchronously.
        ///</summary>
        ///<param name="providerInstances">Provides plugins and plugin parameters to be used in search process.</param>
        ///<param name="searchParams">Provides search parameters such as comparison type and compare mode.</param>
        public void BeginSearch(List<ProviderInstance> providerInstances, SearchParameters searchParams)
        {
            lock (this)
            {
                // A running search is aborted and joined first, so the results cleared next are
                // not written to by old workers.
                CancelSearch(true);
                ClearSearchResults();
                // With nothing loaded no worker starts, and neither SearchStarted nor
                // SearchCompleted is raised.
                if (sourceFiles == null || sourceFiles.Count == 0) return;
                // Analyzers run in priority order, which decides which one can end the loop early
                // for a file; the caller's list is sorted in place.
                providerInstances.Sort(new PluginProirityComparer());
                this.backgroundRunning = true;
                RaiseSearchStarted(this, new EventArgs());
                this.examinedCount = 0;
                this.workerThreads = new WorkerThread[totalThreads];
                this.providerInstanceList = providerInstances;
                this.searchParams = searchParams;
                // Integer division; the last worker takes the remainder. Example: 10 files over 3
                // threads gives ranges 0-3, 3-6 and 6-10.
                int filesPerThread = sourceFiles.Count / totalThreads;
                for (int i = 0; i < totalThreads; i++)
                {
                    workerThreads[i] = new WorkerThread(new Thread(
                        delegate(object e)
                        {
                            try
                            {
                                int startRange;
                                WorkerThread t = e as WorkerThread;
                                startRange = t.StartIndex;
                                int endRange = t.EndIndex;
                                // The loop also ends when backgroundRunning is cleared, whether by
                                // a fatal error in any worker or by cancellation.
                                for (int searchIndex = startRange; searchIndex < endRange && this.backgroundRunning && !this.cancelling; searchIndex++)
                                {
                                    ExaminedFile file = sourceFiles[searchIndex];
                                    // Stays -1 until the analyzer loop begins, and after that
                                    // points at the analyzer that was running when an exception
                                    // was thrown, which is the one reported as failed.
                                    int index = -1;
                                    try
                                    {
                                        bool isMatched = true;
                                        bool stopSearch = false;
                                        index = 0;
                                        while (index < providerInstanceList.Count && !stopSearch && !this.cancelling && backgroundRunning)
                                        {
                                            bool result = providerInstanceList[index].Plugin.AnalyzeFile(file, searchParams, providerInstanceList[index].Parameters);
                                            // With MatchAll true the loop stops at the first
                                            // analyzer returning false; with MatchAll false it
                                            // stops at the first returning true. isMatched keeps
                                            // the last result seen, so when no analyzer stops the
                                            // loop the file matches only if the last one ran true.
                                            stopSearch = this.searchParams.MatchAll ^ result;
                                            isMatched = result;
                                            ++index;
                                        }
                                        if (isMatched)
                                        {
                                            lock (fileList) { fileList.Add(file); }
                                            this.RaiseFoundMatch(this, new SearchResultEventArgs(file));
                                        }
                                    }
                                    catch (ThreadAbortException) { }
                                    catch (Exception ex)
                                    {
                                        lock (failedFiles) { failedFiles.Add(new FailedToAnalyzeItem(file, providerInstanceList[index].Plugin, ex)); }
                                        this.RaiseFailedToAnalyze(this, new FailedFileSearchEventArgs(providerInstanceList[index].Plugin, file, ex));
                                    }
                                    finally
                                    {
                                        // During cancellation progress is neither counted nor
                                        // reported, but the file is still disposed.
                                        if (!this.cancelling)
                                        {
                                            // examinedCount is shared by all workers and
                                            // incremented atomically.
                                            int examined = Interlocked.Increment(ref this.examinedCount);
                                            this.RaiseFileAnalyzed(this, new SearchProgressEventArgs(file, examined, sourceFiles.Count));
                                        }
                                        // Every file in the range is disposed once it is examined,
                                        // whether it matched, failed or was cut off by
                                        // cancellation.
                                        file.Dispose();
                                    }
                                }
                                // Each worker marks its own range done, then asks the launcher
                                // whether all workers are done; only the last one to finish raises
                                // SearchCompleted.
                                if (!this.cancelling) { t.CompleteSearch(); this.CompleteSearch(); }
                            }
                            catch (ThreadAbortException) { }
                            catch (Exception ex)
                            {
                                // The lock and the backgroundRunning check together make
                                // SearchFailed fire at most once, even when several workers fail,
                                // and clearing the flag stops the remaining workers' loops.
                                lock (this.searchExceptionLocker)
                                {
                                    if (this.backgroundRunning)
                                    {
                                        this.backgroundRunning = false;
                                        this.RaiseSearchFailed(this, new FailedSearchEventArgs(ex));
                                    }
                                }
                            }
                        }), i * filesPerThread, (i == totalThreads - 1) ? sourceFiles.Count : ((i + 1) * filesPerThread));
                    workerThreads[i].Thread.Start(workerThreads[i]);
                }
            }
        }

        ///<summary>
        ///Cancels any searching operations.
        ///</summary>
        public void CancelSearch()
        {
            CancelSearch(true);
        }

        ///<summary>
        ///Cancels any searching operations.
        ///</summary>
        ///<param name="aggresive">If true, actively cancels search operation, else passively cancels search process and waits for completion.</param>
        public void CancelSearch(bool aggresive)
        {
            lock (this)
            {
                if (this.workerThreads != null)
                {
                    // Workers read this flag to stop between files and between analyzers, and to
                    // skip progress reporting and completion.
                    this.cancelling = true;
                    foreach (WorkerThread workerThread in this.workerThreads)
                    {
                        // Abort stops a worker in the middle of an analyzer; without it Join waits
                        // until the worker sees the cancelling flag.
                        if (aggresive) workerThread.Thread.Abort();
                        workerThread.Thread.Join();
                    }
                    // Reset only after every worker has been joined, so no worker can still see it
                    // as false while running. SearchCancelled is raised even when the workers had
                    // already finished.
                    this.cancelling = false;
                    this.RaiseSearchCancelled(this, new EventArgs());
                    this.backgroundRunning = false;
                }
                // Cleared even when no search was running, so a later CompleteSearch finds nothing
                // to complete.
                this.workerThreads = null;
            }
        }

        ///<summary>
        ///Clears all search parameters, files and search results.
        ///</summary>
        public void ClearAll()
        {
            lock (this)
            {
                CancelSearch(true);
                if (this.sourceFiles != null)
                {
                    this.sourceFiles.Clear();
                    this.sourceFiles = null;
                }
                this.failedFiles.Clear();
                this.fileList.Clear();
            }
        }

        ///<summary>
        ///Clears all search results objects.
        ///</summary>
        public void ClearSearchResults()
        {
            lock (this)
            {
                CancelSearch(true);
                this.failedFiles.Clear();
                this.fileList.Clear();
            }
        }

        /// <summary>
        /// Runs on a worker thread under the launcher lock; completion is raised only once every
        /// worker has marked itself done.
        /// </summary>
        private void CompleteSearch()
        {
            // Waits for the launcher lock, but gives up when a cancellation holding it is waiting
            // for this worker.
            while (!Monitor.TryEnter(this, 10))
            {
                if (this.cancelling) return;
            }
            try
            {
                // workerThreads is null once the search has been cancelled, so a worker finishing
                // after that raises no SearchCompleted.
                if (this.workerThreads != null)
                {
                    bool allComplete = true;
                    // Stops at the first worker that is not yet marked completed.
                    for (int i = 0; i < this.workerThreads.Length && allComplete; ++i)
                    {
                        allComplete = this.workerThreads[i].Completed;
                    }
                    if (allComplete)
                    {
                        this.RaiseSearchCompleted(this, new EventArgs());
                        this.backgroundRunning = false;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        ///<summary>
        ///Gets source files.
        ///</summary>
        public List<ExaminedFile> SourceFiles
        {
            get { return this.sourceFiles; }
        }

        ///<summary>
        ///Gets matched files.
        ///</summary>
        public List<ExaminedFile> MatchedFiles
        {
            get { return this.fileList; }
        }

        ///<summary>
        ///Gets files with failed analysis.
        ///</summary>
        public List<FailedToAnalyzeItem> FailedFiles
        {
            get { return this.failedFiles; }
        }

        ///<summary>
        ///Gets and sets total threads to use for search.
        ///</summary>
        public int TotalThreads
        {
            get { return this.totalThreads; }
            set
            {
                CancelSearch(true);
                // Clamped to the range 1 to 32; 0 or a negative value gives 1, and 100 gives 32. A
                // running search is cancelled first because the thread count decides how the files
                // are split.
                this.totalThreads = Math.Min(Math.Max(value, 1), 32);
            }
        }

        ///<summary>
        ///Gets whether file are loaded, ready for analysis.
        ///</summary>
        public bool Loaded
        {
            // False both when nothing has been loaded and when the loaded list is empty.
            get { return (this.sourceFiles != null) ? (this.sourceFiles.Count > 0) : false; }
        }

        ///<summary>
        ///Gets whether analysis is in progress.
        ///</summary>
        public bool Running
        {
            // Set when workers start, cleared by completion, by cancellation or by the first fatal
            // error.
            get { return this.backgroundRunning; }
        }

        ///<summary>
        ///Holds a search thread and the range of files it examines.
        ///</summary>
        private sealed class WorkerThread
        {
            private Thread thread;
            private bool completed;
            private int startIndex;
            private int endIndex;

            public WorkerThread(Thread thread, int startIndex, int endIndex)
            {
                this.thread = thread;
                this.startIndex = startIndex;
                this.endIndex = endIndex;
            }

            public int EndIndex
            {
                get { return this.endIndex; }
            }

            public int StartIndex
            {
                get { return this.startIndex; }
            }

            public bool Completed
            {
                get { return this.completed; }
            }

            public Thread Thread
            {
                get { return this.thread; }
            }

            public void CompleteSearch()
            {
                // Set only by the worker itself, after its range is done and only when no
                // cancellation is under way.
                this.completed = true;
            }
        }
    }

    ///<summary>
    ///Provides parameter for search operation and comparison.
    ///</summary>
    public sealed class SearchParameters
    {
        private StringComparison comparisonType;
        private TextCompareModes textCompareModes;
        private bool matchAll;

        ///<summary>
        ///SearchParameters class constructor.
        ///</summary>
        ///<param name="comparisonType">Type of .NET string comparison used in string comparison.</param>
        ///<param name="textCompareModes">Type of string comparison used in string comparison.</param>
        ///<param name="matchAll">Whether a file must match all providers to be matched.</param>
        public SearchParameters(StringComparison comparisonType, TextCompareModes textCompareModes, bool matchAll)
        {
            this.comparisonType = comparisonType;
            this.textCompareModes = textCompareModes;
            this.matchAll = matchAll;
        }

        ///<summary>
        ///Gets .NET string comparison mode used in string comparison.
        ///</summary>
        public StringComparison ComparisonType
        {
            get { return this.comparisonType; }
        }

        ///<summary>
        ///Gets string comparison mode used in string comparison.
        ///</summary>
        public TextCompareModes TextCompareModes
        {
            get { return textCompareModes; }
        }

        ///<summary>
        ///Gets whether a file must match all providers to be matched.
        ///</summary>
        public bool MatchAll
        {
            get { return this.matchAll; }
        }

        ///<summary>
        ///Compares strings according to proper compare mode and comparison type.
        ///</summary>
        public bool StringsMatch(string text, string compareWith)
        {
            // A null on either side never matches.
            if (text == null || compareWith == null) return false;
            if (textCompareModes == TextCompareModes.Equals)
            {
                // Equals mode uses ordinal equality and ignores ComparisonType.
                return text == compareWith;
            }
            if (textCompareModes == TextCompareModes.Contains)
            {
                // Contains mode uses ComparisonType; an empty compareWith matches any text.
                return text.IndexOf(compareWith, 0, text.Length, comparisonType) > -1;
            }
            // Any other mode never matches.
            return false;
        }
    }

    ///<summary>
    ///Hold search progress information for event subscribers.
    ///</summary>
    public sealed class SearchProgressEventArgs : SearchResultEventArgs
    {
        private float progress;
        int currentIndex;

        ///<summary>
        ///SearchProgressEventArgs class constructor.
        ///</summary>
        public SearchProgressEventArgs(ExaminedFile currentFile, int currentIndex, int totalFiles)
            : base(currentFile)
        {
            // This is the running count of examined files across all workers, not the file's
            // position in the source list.
            this.currentIndex = currentIndex;
            // Fraction from 0 to 1; the 5th of 20 files gives 0.25. With totalFiles zero the
            // result is NaN or infinity, not an exception.
            this.progress = (float)currentIndex / (float)totalFiles;
        }

        ///<summary>
        ///Gets progress of search.
        ///</summary>
        public float Progress
        {
            get { return this.progress; }
        }

        ///<summary>
        ///Gets currect index of file which is being examined.
        ///</summary>
        public int CurrentIndex
        {
            get { return this.currentIndex; }
        }
    }

    ///<summary>
    ///Holds search result for event subscribers.
    ///</summary>
    public class SearchResultEventArgs : EventArgs
    {
        private ExaminedFile currentFile;

        ///<summary>
        ///SearchResultEventArgs class constructor.
        ///</summary>
        public SearchResultEventArgs(ExaminedFile currentFile)
        {
            this.currentFile = currentFile;
        }

        ///<summary>
        ///Get currently examined file.
        ///</summary>
        public ExaminedFile CurrentFile
        {
            get { return this.currentFile; }
        }
    }
}
