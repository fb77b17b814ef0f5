using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using Dranefen.General;
using Dranefen.General.Networking;
using Dranefen.General.Threading;
using Dranefen.Imaging;
using Dranefen.Thumbnails;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 004, the core library.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// A minimal Configuration whose one property lives under the parameter "Title", so a title
        /// set here is what SaveConfiguration writes and what a new instance of the same name
        /// reads.
        /// </summary>
        class AlbumSettings : Configuration
        {
            public AlbumSettings(string name) : base(name) { }

            public string Title
            {
                get { return Parameters.GetParameter("Title"); }
                set { Parameters.SetParameter("Title", value); }
            }
        }

        /// <summary>
        /// Gives a new 200 by 100 PNG of one colour under a unique temp path, so the thumbnail
        /// manager never has it cached; the caller deletes it.
        /// </summary>
        static string NewImage(Color color)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                // libgdiplus keeps a resolution in PNG files only, and the thumbnail needs one.
                bitmap.SetResolution(96, 96);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void ConfigurationSavedIsLoadedByANewInstance()
        {
            // The GUID keeps any .cfg file from an earlier run from being read, so the title can
            // only come from this save.
            string name = "Album" + Guid.NewGuid().ToString("N");
            var settings = new AlbumSettings(name);
            settings.Title = "Summer";
            Assert.True(settings.SaveConfiguration());

            Assert.True(File.Exists(Path.Combine(Configuration.RootConfigurationPath, name + ".cfg")));
            // The second instance shares no object with the first, so its title has to come from
            // what was saved.
            Assert.Equal("Summer", new AlbumSettings(name).Title);
        }

        [Fact]
        public void ThumbnailIsFoundAgainAfterTheIndexIsReloaded()
        {
            string image = NewImage(Color.Red);
            ThumbnailData made = ThumbnailsManager.GetThumbnail(image, new Size(64, 64));
            // The extra text is only the failure message: the path, whether the file is there and
            // the data's own text.
            Assert.True(made.ProcessedNow, made.ThumbnailPath + " " + File.Exists(made.ThumbnailPath) + " " + made.ToString());
            Assert.True(File.Exists(made.ThumbnailPath));
            // The image is wider than tall, so its width is the side that must come to 64.
            using (var thumbnail = Image.FromFile(made.ThumbnailPath))
                Assert.Equal(64, thumbnail.Width);

            // Saving and then loading the index replaces the entries in memory, so the next lookup
            // gives a new ThumbnailData, not processed now, with the same path.
            ThumbnailsManager.SaveThumbnailsData();
            Assert.True(File.Exists(Path.Combine(ThumbnailsManager.ThumbnailsFolder, ThumbnailsManager.DBFileName)));
            ThumbnailsManager.LoadThumbnailsData();

            ThumbnailData found = ThumbnailsManager.GetThumbnail(image, new Size(64, 64));
            Assert.NotSame(made, found);
            Assert.False(found.ProcessedNow);
            Assert.Equal(made.ThumbnailPath, found.ThumbnailPath);

            File.Delete(image);
            // With its source deleted the entry is stale; the count is only bounded below, since
            // stale entries of other images may be counted too, and the thumbnail file must be
            // gone.
            Assert.True(ThumbnailsManager.CleanThumbnailsData() >= 1);
            Assert.False(File.Exists(made.ThumbnailPath));

            // Threads that ask for one new thumbnail at once all get it.
            string shared = NewImage(Color.Blue);
            // Slots are objects so each holds either a path or the exception thrown; an exception
            // in any slot makes the comparison fail.
            var results = new object[8];
            // Each thread blocks in SignalAndWait until all eight arrive, so the calls start
            // together on an image that has no thumbnail yet.
            var barrier = new Barrier(results.Length);
            var threads = new Thread[results.Length];
            for (int i = 0; i < threads.Length; i++)
            {
                // A copy per pass: the lambda captures the variable, and the for loop's single i
                // may have moved on when the thread runs.
                int n = i;
                threads[n] = new Thread(() =>
                {
                    barrier.SignalAndWait();
                    try { results[n] = ThumbnailsManager.GetThumbnail(shared, new Size(64, 64)).ThumbnailPath; }
                    catch (Exception e) { results[n] = e; }
                });
                threads[n].Start();
            }
            // Joining all threads first means every slot is filled before the comparison.
            foreach (var thread in threads)
                thread.Join();
            Assert.All(results, result => Assert.Equal(results[0], result));
        }

        [Fact]
        public void BlendCopiesTheSourceAtItsOffsetOnly()
        {
            using (var source = new Bitmap(10, 10, PixelFormat.Format32bppArgb))
            using (var target = new Bitmap(20, 20, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(source)) g.Clear(Color.Blue);
                using (var g = Graphics.FromImage(target)) g.Clear(Color.White);

                // A 10 by 10 source at (15, 5) would cover x 15 to 24 and y 5 to 14; the target is
                // 20 wide, so only x 15 to 19 lands. The checks take the corners (15, 5) and (19,
                // 14) inside, (14, 5) just left and (15, 15) just below.
                ImageBlender.Blend(source, target, new Point(15, 5), null, new BlendingParameters(Blenders.Copy, 1));

                Assert.Equal(Color.Blue.ToArgb(), target.GetPixel(15, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), target.GetPixel(19, 14).ToArgb());
                Assert.Equal(Color.White.ToArgb(), target.GetPixel(14, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), target.GetPixel(15, 15).ToArgb());
            }
        }

        /// <summary>
        /// The pixel helpers given a rectangle away from the origin work on that rectangle alone.
        /// </summary>
        [Fact]
        public void PixelHelpersWorkOnTheRectangleGiven()
        {
            // Pixels 8 to 15 on both axes: the bottom-right quarter of the 16 by 16 bitmap, with
            // (7, 7) the nearest pixel outside.
            Rectangle quarter = new Rectangle(8, 8, 8, 8);
            using (var bitmap = new Bitmap(16, 16, PixelFormat.Format32bppPArgb))
            using (var mask = new Bitmap(16, 16, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
                ImagingHelpers.FillColor(bitmap, Color.Red, true, quarter);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(8, 8).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(7, 7).ToArgb());
                // The statistics cover the quarter only, all red, so the average is red exactly.
                Assert.Equal(Color.Red.ToArgb(), ImagingHelpers.GetImageStats(bitmap, quarter).AverageColorArgb);

                // A clear mask takes the alpha of the rectangle only.
                ImagingHelpers.ApplyMask(bitmap, mask, quarter);
                Assert.Equal(0, bitmap.GetPixel(8, 8).A);
                // (7, 7) keeps the full alpha it got from the white clear.
                Assert.Equal(255, bitmap.GetPixel(7, 7).A);
            }

            // Red with more blue than green: a hue just under the full turn.
            ushort hue, lightness, saturation;
            // Worked: red is the largest and blue exceeds green, so hue is 60 × (0 − 128) / 255 ≈
            // −30.1, plus 360 gives 329.9, which comes to 330.
            ImagingHelpers.RGBToHLS(255, 0, 128, out hue, out lightness, out saturation);
            Assert.Equal(330, hue);
        }

        [Fact]
        public void DistortImagePlacesTheImageInsideTheQuad()
        {
            using (var source = new Bitmap(100, 100, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(source))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 50, 0, 50, 100);
                }
                // A trapezium: the right edge is twice as high as the left one.
                var quad = new[] { new PointF(0, 25), new PointF(100, 0), new PointF(100, 100), new PointF(0, 75) };
                // The corners run clockwise from top left: the left edge spans y 25 to 75 and the
                // right edge y 0 to 100.
                using (Bitmap result = ImagingHelpers.DistortImage(source, quad, true))
                {
                    // (10, 50) falls in the red left half and (90, 50) in the blue right half.
                    Assert.Equal(Color.Red.ToArgb(), result.GetPixel(10, 50).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(90, 50).ToArgb());
                    // Near x = 5 the quad spans only about y 24 to 76, so (5, 5) and (5, 95) lie
                    // outside it and must stay transparent.
                    Assert.Equal(0, result.GetPixel(5, 5).A);
                    Assert.Equal(0, result.GetPixel(5, 95).A);
                }
            }
        }

        [Fact]
        public void StreamDownloaderFetchesFromALocalServer()
        {
            byte[] body = new byte[50000];
            new Random(1).NextBytes(body);
            var listener = new HttpListener();
            // Next's upper bound is exclusive, so the port is 20000 to 39999; if it is taken,
            // Start throws and the test fails.
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // One request is answered on a pool thread, with its length set so the client knows
            // all 50000 bytes are due.
            ThreadPool.QueueUserWorkItem(delegate
            {
                var context = listener.GetContext();
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            try
            {
                var downloader = new StreamDownloader("http://127.0.0.1:" + port + "/installer.msi");
                var finished = new ManualResetEvent(false);
                downloader.DownloadFinished += delegate { finished.Set(); };
                downloader.BeginDownloadAndWait();

                // The wait is bounded at five seconds so a download that never ends fails the test
                // instead of hanging it.
                Assert.True(finished.WaitOne(5000));
                Assert.False(downloader.IsDownloading);
                Assert.Equal(body, ((MemoryStream)downloader.DownloadedStream).ToArray());
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void ThreadQueueRunsInTurnAndAbortStopsIt()
        {
            // With 1 as the argument, two queued items leave one running and one waiting, as the
            // asserts after them check.
            var manager = new ThreadQueueManager(1);
            int started = 0;
            var running = new ManualResetEvent(false);
            // The item counts its starts and loops until its state asks it to stop, so only an
            // abort ends it.
            QueuedThreadStart work = delegate(QueuedThreadState state)
            {
                Interlocked.Increment(ref started);
                running.Set();
                while (!state.Abort)
                    Thread.Sleep(10);
            };
            manager.EnqueueThread(work);
            manager.EnqueueThread(work);
            Assert.True(running.WaitOne(5000));
            Assert.Equal(1, manager.RunningThreadsCount);
            Assert.False(manager.ThreadQueueEmpty);

            // After the soft abort nothing runs and nothing waits; the pause then shows the second
            // item never started, as the count stays 1.
            manager.Abort(AbortMethods.Soft, true);

            Assert.Equal(0, manager.RunningThreadsCount);
            Assert.True(manager.ThreadQueueEmpty);
            Thread.Sleep(100);
            Assert.Equal(1, started);

            int aborted = 0;
            manager.ThreadAborted += delegate { Interlocked.Increment(ref aborted); };
            running.Reset();
            // This item never looks at its state, so only AbortMethods.Abort can end it, and
            // ThreadAborted must be raised once.
            manager.EnqueueThread(delegate { running.Set(); Thread.Sleep(Timeout.Infinite); });
            Assert.True(running.WaitOne(5000));
            manager.Abort(AbortMethods.Abort, true);
            Assert.Equal(1, aborted);
        }

        [Fact]
        public void ACallFromAWorkerToADisposedControlIsSkipped()
        {
            var control = new System.Windows.Forms.Control();
            // CreateControl gives the control a handle before Dispose, so the call meets a
            // disposed control, not one never shown.
            control.CreateControl();
            control.Dispose();
            bool ran = false;
            Exception error = null;

            var worker = new Thread(() =>
            {
                try { InvokeManager.Generic.InvokeMethod(control, new InvokeHandler(() => ran = true)); }
                catch (Exception e) { error = e; }
            });
            worker.Start();
            // Join makes the worker's writes to ran and error visible before they are checked.
            worker.Join();

            Assert.Null(error);
            Assert.False(ran);
        }

        /// <summary>
        /// Sets the original date on a JPEG loaded by ExifEditor and reads it back, raw and as the
        /// date the reference table marks it to be.
        /// </summary>
        [Fact]
        public void ExifDateSetOnALoadedJpegIsReadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            using (Bitmap bitmap = new Bitmap(16, 12))
            {
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            DateTime taken = new DateTime(2010, 3, 7, 14, 5, 9);
            ExifEditor editor = new ExifEditor(file);
            try
            {
                editor.SetProperty((int)EXIFIDCodes.DateTimeOriginal, taken, EncodingType.ASCII);

                string raw = editor.GetRawPropertyString(EXIFIDCodes.DateTimeOriginal);
                // EXIF keeps the date as ASCII in the form year:month:day hours:minutes:seconds.
                Assert.Equal("2010:03:07 14:05:09", raw);
                Assert.Equal(taken, ExifEditor.ConvertToDateTime(raw));
                // The formatted value is the date in the current culture's default text.
                Assert.Equal(taken.ToString(), editor.GetPropertyString(EXIFIDCodes.DateTimeOriginal));
            }
            finally
            {
                // In finally, so the editor is released and the temp file goes even when an
                // assertion fails.
                editor.Dispose();
                File.Delete(file);
            }
        }

        /// <summary>
        /// A short tag is shown by its name from the reference table, and a rational as a decimal or
        /// as a fraction.
        /// </summary>
        [Fact]
        public void ExifValuesAreFormattedThroughTheTagReference()
        {
            using (MemoryStream jpeg = new MemoryStream())
            {
                using (Bitmap bitmap = new Bitmap(8, 8))
                {
                    bitmap.Save(jpeg, ImageFormat.Jpeg);
                }
                // Save leaves the position at the end; rewinding lets the editor read the JPEG
                // from its start.
                jpeg.Position = 0;
                ExifEditor editor = new ExifEditor(jpeg);

                // The cast passes 6 as a ushort, the short type the tag table names as "Right,
                // top".
                editor.SetProperty((int)EXIFIDCodes.Orientation, (ushort)6);
                editor.SetProperty((int)EXIFIDCodes.FNumber, 28, 10, false);

                Assert.Equal("Right, top", editor.GetPropertyString(EXIFIDCodes.Orientation));
                // 28 over 10 is 2.8, formatted as a float in the current culture; the call below
                // asks for the fraction instead.
                Assert.Equal((2.8f).ToString(), editor.GetPropertyString(EXIFIDCodes.FNumber));
                Assert.Equal("28/10", editor.GetPropertyString(EXIFIDCodes.FNumber, null, false));

                // Text set as Unicode is stored as UTF-16.
                editor.SetProperty((int)EXIFIDCodes.ImageDescription, "Café", EncodingType.Unicode);
                // Value holds the stored bytes; Encoding.Unicode, little-endian UTF-16, must turn
                // them back into the same four characters.
                Assert.Equal("Café", System.Text.Encoding.Unicode.GetString(editor.GetPropertyByID(EXIFIDCodes.ImageDescription).Value));
                editor.Dispose();
            }
        }
    }
}
