/*
 * Acts as the root of a folder tree and loads its child nodes on a dedicated background thread
 * with a configurable priority. Loading starts only from the Unloaded state unless it is forced,
 * and a previous loading thread is aborted first. The node listens to the static
 * FileSystemWatchers event through a weak reference. A change reported for exactly this node's
 * path schedules a refresh one second later, and further changes restart that delay. AbortLoading
 * stops the thread and then asks every child node to stop creating its own children.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Dranefen.General;

namespace Dranefen.GUI
{
    public sealed class RootFolderTreeNode : BaseFolderTreeNode
    {
        private bool isAborting = false;

        public RootFolderTreeNode(string path, string[] patterns, ThreadPriority loadingPriority)
            : base(path, patterns)
        {
            this.loadingPriority = loadingPriority;

            // The handler is added to a static event and holds this node only through a weak
            // reference, so the static event does not keep this node reachable.
            WeakReference weakSelf = new WeakReference(this);
            FileSystemWatchers.FileSystemContentChanged += delegate(object sender, ContentChangedEventArgs args)
            {
                RootFolderTreeNode node = weakSelf.Target as RootFolderTreeNode;
                if (node == null)
                {
                    return;
                }

                string changedPath = args.Path;

                if (changedPath == node.Path)
                {
                    // Changes to other paths are ignored. Only an exact string match on this
                    // node's path schedules a refresh.
                    node.ScheduleRefresh(args.EventArgs);
                }
            };
        }

        private static int refreshDelay = 1000;

        private ThreadPriority loadingPriority;

        public ThreadPriority LoadingPriority
        {
            get { return this.loadingPriority; }
            set { this.loadingPriority = value; }
        }

        public void BeginLoading()
        {
            this.BeginLoading(false);
        }

        public void BeginLoading(bool force)
        {
            bool startLoading = false;

            // The state check and the switch to StartedLoadingChildren happen together under the
            // lock, so two concurrent calls cannot both start loading unless force is used.
            lock (this)
            {
                if (this.LoadingState == NodeLoadingState.Unloaded || force)
                {
                    this.LoadingState =
                        NodeLoadingState.StartedLoadingChildren;
                    startLoading = true;
                }
            }

            if (startLoading)
            {
                if (this.loadingThread != null)
                {
                    // An earlier loader is aborted and given up to 3 seconds to end before the new
                    // thread replaces it.
                    this.loadingThread.Abort();
                    this.loadingThread.Join(3000);
                    this.loadingThread = null;
                }

                this.loadingThread = new Thread(this.LoadChildren);
                this.loadingThread.Priority = this.loadingPriority;
                this.loadingThread.Start();
            }
        }

        public void AbortLoading()
        {
            lock (this)
            {
                // The first caller sets the flag under the lock, and concurrent callers return at
                // once instead of aborting twice.
                if (this.isAborting)
                {
                    return;
                }

                this.isAborting = true;
            }

            if (this.loadingThread != null)
            {
                this.loadingThread.Abort();
                this.loadingThread.Join(3000);
                this.loadingThread = null;

                lock (this)
                {
                    // Children are told to stop only after the loading thread has ended, so no new
                    // children appear during this loop.
                    if (this.ChildNodes != null)
                    {
                        foreach (ChildFolderTreeNode childNode in this.ChildNodes)
                        {
                            if (childNode != null)
                            {
                                childNode.AbortChildCreation();
                            }
                        }
                    }
                }
            }

            this.isAborting = false;
        }

        private Thread loadingThread = null;

        private void LoadChildren(object state)
        {
            // Children are created, starting at depth 0, only when LoadNodeDetails reports
            // success.
            if (this.LoadNodeDetails(this))
            {
                this.CreateChildren(this, 0);
            }
        }

        private int maxLoadingDepth = 0;

        public int MaxLoadingDepth
        {
            get { return this.maxLoadingDepth; }
            set { this.maxLoadingDepth = value; }
        }

        private bool loadEmptyFolders = false;

        public bool LoadEmptyFolders
        {
            get { return this.loadEmptyFolders; }
            set { this.loadEmptyFolders = value; }
        }

        private void OnFileSystemContentChanged(object sender, ContentChangedEventArgs args)
        {
            string changedPath = args.Path;

            // This uses the same exact-path filter as the weak handler set up in the constructor.
            if (changedPath == this.Path)
            {
                this.ScheduleRefresh(args.EventArgs);
            }
        }

        private System.Threading.Timer refreshTimer = null;

        private void ScheduleRefresh(FileSystemEventArgs e)
        {
            if (this.refreshTimer != null)
            {
                refreshTimer.Dispose();
            }

            // Each call disposes any pending timer and starts a new one-shot timer (period -1)
            // delayed by refreshDelay. A burst of events therefore produces one refresh, 1000 ms
            // after the last event.
            this.refreshTimer = new System.Threading.Timer(delegate(object state)
            {

                if (this.refreshTimer != null)
                {
                    this.refreshTimer.Dispose();
                    this.refreshTimer = null;
                }

                // RefreshNode runs on a thread-pool thread, not the UI thread.
                this.RefreshNode(this);
            }, e, refreshDelay, -1);
        }
    }
}
