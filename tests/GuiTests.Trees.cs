/*
 * Builds a small folder tree of pictures in the temp folder, docks each control under test into a
 * shown 400 by 400 form, and checks folder choosers, folder suggestions, folder trees and picture
 * boxes against that tree. Work that ends later on its own is awaited with PumpUntil, which keeps
 * the message loop turning until a condition holds or it gives up. ShowFilled hands back the form,
 * and each test disposes it with using or in a finally block, which disposes the docked control
 * with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.GUI.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 002: the folder trees and the image views.
    /// </summary>
    public partial class GuiTests
    {
        /// <summary>
        /// Makes root/Alpha/Inner and root/Beta in the temp folder, with one picture in each folder.
        /// </summary>
        static string NewFolderTree()
        {
            // The ten hex digits cut from a new GUID keep each call's tree in its own folder, so
            // tests never read another test's pictures.
            string root = Path.Combine(Path.GetTempPath(), "tree" + Guid.NewGuid().ToString("N").Substring(0, 10));
            // CreateDirectory also makes missing parents, so this one call creates root, Alpha and
            // Inner.
            Directory.CreateDirectory(Path.Combine(root, "Alpha", "Inner"));
            Directory.CreateDirectory(Path.Combine(root, "Beta"));
            // Each of the four folders gets its own photo.png, so a search of the whole tree finds
            // four pictures; the folder tree test counts on that number.
            foreach (string folder in new[] { root, Path.Combine(root, "Alpha"), Path.Combine(root, "Alpha", "Inner"), Path.Combine(root, "Beta") })
            {
                using (var bitmap = new Bitmap(40, 30))
                {
                    // Gives the bitmap a resolution before saving, as NewBitmap in the plug-in
                    // tests does for the same reason.
                    bitmap.SetResolution(96, 96);
                    bitmap.Save(Path.Combine(folder, "photo.png"), ImageFormat.Png);
                }
            }
            return root;
        }

        /// <summary>
        /// Runs the message loop until the condition holds or thirty seconds pass.
        /// </summary>
        internal static bool PumpUntil(Func<bool> condition)
        {
            // If the condition never holds, the caller waits the full thirty seconds before false
            // comes back.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < end)
            {
                // DoEvents runs the window messages queued for this thread, so updates posted to
                // the controls take effect; the short sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checks once more after the loop, so a condition that became true during the last
            // sleep still counts.
            return condition();
        }

        static Form ShowFilled(Control control)
        {
            var form = new Form { ClientSize = new Size(400, 400) };
            // Docking fills the 400 by 400 client area, and showing the form and pumping once
            // gives the control its handle before the test sets anything.
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void PathChooserOpensTheTreeDownToTheSelectedFolderAndChecksIt()
        {
            string inner = Path.Combine(NewFolderTree(), "Alpha", "Inner");
            var chooser = new PathChooser();
            using (ShowFilled(chooser))
            {
                // The tree starts at the root of the drive, so the test below has to walk down
                // from the first root node.
                chooser.InitalDirectories = new[] { Path.GetPathRoot(inner) };
                chooser.SelectedPaths = new List<string> { inner };

                var node = (DirectoryNode)chooser.Nodes[0];
                // Goes down one level per pass, to the child whose path is a prefix of inner, for
                // example / then tmp then the tree folder then Alpha then Inner; if no child
                // matches, node becomes null and the next assertion fails.
                while (node != null && node.Info.FullName != inner)
                    node = node.Nodes.OfType<DirectoryNode>().FirstOrDefault(n => inner.StartsWith(n.Info.FullName));
                Assert.NotNull(node);
                Assert.True(node.Checked);
            }
        }

        [Fact]
        public void FolderSuggestControlListsAFolderWhoseNameIsTyped()
        {
            string root = NewFolderTree();
            var suggest = new FolderSuggestControl();
            // No using here, because the results list joins the same form next; the finally block
            // disposes the form and both controls with it.
            var form = ShowFilled(suggest);
            var results = new FolderSuggestResultsList(suggest);
            form.Controls.Add(results);
            try
            {
                // The text box sits inside the suggest control's first child; setting its text to
                // the tree folder's name starts a search whose results arrive later.
                suggest.Controls[0].Controls.OfType<TextBox>().First().Text = Path.GetFileName(root);

                // FindResults searches every level, because the result controls can sit inside
                // other controls of the list.
                Assert.True(PumpUntil(() => FindResults(results).Any(r => r.Folder == root)));
            }
            finally
            {
                // The search is stopped in finally, so it ends whether the assertion passed or
                // failed.
                suggest.StopSearch();
                form.Dispose();
            }
        }

        static IEnumerable<FolderSuggestResultControl> FindResults(Control parent)
        {
            // Depth first: a matching child is yielded before anything nested inside it.
            foreach (Control child in parent.Controls)
            {
                if (child is FolderSuggestResultControl)
                    yield return (FolderSuggestResultControl)child;
                foreach (var result in FindResults(child))
                    yield return result;
            }
        }

        [Fact]
        public void ImageFoldersTreeViewShowsTheSubfoldersOfAnAddedFolder()
        {
            string root = NewFolderTree();
            var tree = new ImageFoldersTreeView { SearchPatterns = new[] { "*.png" } };
            using (ShowFilled(tree))
            {
                // Loads state from a file that does not exist before adding the folder; the test
                // counts on that call not throwing.
                tree.LoadState(Path.Combine(root, "no-state.xml"));
                tree.AddFolder(root);
                tree.ExpandAll();

                var folder = tree.GetRoots().Single();
                // Subfolders show up later, so the count is polled; Inner is a grandchild and is
                // not counted among the two.
                Assert.True(PumpUntil(() => folder.GetSubFolders().Length == 2));
                // Sorted first, so the check does not depend on the order the tree lists them in.
                Assert.Equal(new[] { "Alpha", "Beta" }, folder.GetSubFolders().Select(n => n.Info.Name).OrderBy(n => n));

                string state = Path.Combine(root, "state.xml");
                tree.SaveState(state);
                Assert.NotNull(ImageFoldersTreeView.CachedFolders.LoadState(state));
            }
        }

        [Fact]
        public void FolderTreeViewLoadsARootWithItsSubfoldersIntoItsCache()
        {
            string root = NewFolderTree();
            // The cache folder sits beside the root, not inside it, so its files are never found
            // as part of the tree.
            var tree = new FolderTreeView { CacheFolder = root + "-cache" };
            using (ShowFilled(tree))
            {
                tree.AddRoot(root, new[] { "*.png" }, 2, false);

                Assert.True(PumpUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 2));
                Assert.Equal(new[] { "Alpha", "Beta" }, tree.Nodes[0].Nodes.Cast<GraphicTreeNode>().Select(n => n.Text));
                // Four files, one from each of root, Alpha, Inner and Beta, so the list reaches
                // Inner, below the two children shown.
                Assert.Equal(4, tree.GetFilesList().Count);
                // The cache holds one file for each of the four pictures.
                Assert.Equal(4, Directory.GetFiles(tree.CacheFolder).Length);

                // A node let go of leaves the mosaic that its folder data keeps whole.
                FolderTreeNode node = (FolderTreeNode)tree.Nodes[0];
                Assert.True(PumpUntil(() => node._smallImage != null));
                // kept is the folder data's own mosaic; reading Width on a disposed Bitmap throws,
                // so the check that follows shows it outlived the node.
                Bitmap kept = ((ExtendedFolderData)node.LogicalNode.FolderData).SmallImage;
                node.Dispose();
                Assert.Equal(32, kept.Width);
                // Stops the tree's loading before the form and the tree are disposed.
                tree.Abort();
            }
        }

        [Fact]
        public void AdvancedPictureBoxShowsTheImageZoomedAndCentred()
        {
            var box = new AdvancedPictureBox();
            using (ShowFilled(box))
            {
                box.Image = new Bitmap(40, 30);
                // The 40 by 30 image at zoom 2 gives the 80 by 60 bounds checked below; centred in
                // the client area, both offsets are above zero.
                box.Zoom = 2;

                Rectangle bounds = box.CurrentImageBounds;
                Assert.Equal(new Size(80, 60), bounds.Size);
                Assert.True(bounds.X > 0 && bounds.Y > 0 && box.ClientRectangle.Contains(bounds));

                // The selection at twice its size, asked for twice, is the same each time.
                box.SelectAll();
                using (Graphics g = box.CreateGraphics())
                {
                    // The first scaled selection is thrown away, so the assertion checks that
                    // asking again gives the same full selection, 40 by 30 doubled to 80 by 60.
                    box.GetScaledSelection(2, 2).Dispose();
                    Assert.Equal(new RectangleF(0, 0, 80, 60), box.GetScaledSelection(2, 2).GetBounds(g));
                }
            }
        }

        [Fact]
        public void ZoomPictureBoxFitsALargeImageIntoTheControl()
        {
            var box = new ZoomPictureBox();
            using (ShowFilled(box))
            {
                box.Image = new Bitmap(800, 400);
                box.Zoom = 2;
                // Fitting the 800 by 400 image into the control replaces the zoom of 2: the
                // smaller of 400/800 and 400/400 is 0.5.
                box.Fit(AdvancedPictureBox.FitTypes.All);

                Assert.Equal(0.5f, box.Zoom);
                // At zoom 0.5 the 400 by 400 control covers 800 by 800 image pixels, more than the
                // image's own 400 rows.
                Assert.Equal(new Rectangle(0, 0, 800, 800), box.VisibleArea);

                var zoomBox = new ZoomControlBox();
                zoomBox.ZoomableControl = box;
                // Finds the button by name through every level of the box; Single fails when there
                // is none or more than one.
                zoomBox.Controls.Find("ib_Zoomin", true).OfType<IButtonControl>().Single().PerformClick();
                Assert.True(box.Zoom > 0.5f);
            }
        }
    }
}
