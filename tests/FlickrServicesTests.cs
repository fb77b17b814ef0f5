/*
 * Tests FlickrConnector and its downloader, uploader and cache against an HttpListener in the same
 * process that passes each request to StandIns.Flickr, which works over a temporary folder of
 * generated JPEGs. xUnit builds a new instance for every test, so the constructor gives each test
 * its own folder, random port and serving thread, and Dispose stops the listener and deletes the
 * folder. NewConnector points every endpoint of a connector at that listener. SignIn adds the
 * frob, approval and token steps. The tests then act on photos and check the outcome by reading
 * the photo list or the photo details back.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Dranefen.FlickrServices;
using Dranefen.Imaging;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 003, the photo service client: FlickrConnector and its downloader, uploader and cache,
    /// against the Flickr stand-in (stubs/services/Flickr.cs) on 127.0.0.1.
    /// </summary>
    public class FlickrServicesTests : IDisposable
    {
        // The key and secret the program sends while its hidden strings stay undecoded.
        const string ApiKey = "1677524043";
        const string SharedSecret = "1677524114";
        /// <summary>
        /// Written into photo0 by the constructor and expected back, unchanged, from Photos_GetExif
        /// in DatesAreChangedAndTheExifDateRead.
        /// </summary>
        static readonly DateTime ExifTaken = new DateTime(2009, 7, 14, 10, 20, 30);

        readonly HttpListener listener = new HttpListener();
        readonly string baseUrl;
        /// <summary>
        /// The GUID in "N" form is 32 hex digits without dashes, so every test instance gets its
        /// own folder; Dispose removes it with everything written into it, uploads included.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "flickr" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Starts the stand-in with three photos: "photo0" with an EXIF date, "photo1" tagged
        /// beach and "summer holiday".
        /// </summary>
        public FlickrServicesTests()
        {
            Directory.CreateDirectory(data);
            // Only photo0 (i == 0) gets the EXIF block; the tests later find photos by the titles
            // photo0 and photo1.
            for (int i = 0; i < 3; i++)
                File.WriteAllBytes(Path.Combine(data, "photo" + i + ".jpg"), NewJpeg(i == 0 ? ExifTaken : (DateTime?)null));
            // The quotes keep "summer holiday" as one tag, so photo1 carries two tags;
            // ATagIsRemoved relies on this when it removes one and expects "beach" alone.
            File.WriteAllText(Path.Combine(data, "photo1.jpg.tags"), "beach \"summer holiday\"");

            var standIn = new StandIns.Flickr(data);
            // Random.Next excludes its upper bound, so the port lies between 20000 and 39999.
            int port = new Random().Next(20000, 40000);
            baseUrl = "http://127.0.0.1:" + port + "/flickr/services/";
            // The prefix covers the whole port while baseUrl adds "/flickr/services/", so every
            // path reaches the loop below and Handle decides which ones it serves.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread does not keep the test process alive; it serves one request at a
            // time, in order.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext blocks until a request arrives; listener.Stop in Dispose makes it
                    // throw, which ends the thread.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; } // stopped
                    // A false return means Handle did not serve the path; the response is closed
                    // either way, so no client is left waiting.
                    if (!standIn.Handle(context))
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Stopping first ends the serving thread's wait in GetContext before the folder goes
            // away.
            listener.Stop();
            Directory.Delete(data, true);
        }

        /// <summary>
        /// A noisy JPEG (so that even its square size passes the cache's minimum item size), with
        /// an EXIF original date when one is given.
        /// </summary>
        internal static byte[] NewJpeg(DateTime? taken)
        {
            // The fixed seed gives every generated JPEG the same pixels; random colours keep JPEG
            // compression from shrinking the file much.
            var random = new Random(1);
            byte[] jpeg;
            using (var bitmap = new Bitmap(320, 240))
            using (var stream = new MemoryStream())
            {
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            if (taken == null)
                return jpeg;
            // An APP1 block: IFD0 points to the EXIF IFD, which holds DateTimeOriginal (0x9003).
            var tiff = new MemoryStream();
            var w = new BinaryWriter(tiff);
            // Header: "II" marks little-endian order, 42 is the TIFF magic number, and 8 is the
            // offset of IFD0, right after these 8 bytes.
            w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
            // IFD0 has one 12-byte entry: tag 0x8769, type LONG (4), count 1, value 26. The value
            // 26 is the offset of the EXIF IFD: 8 + 2 for the entry count + 12 for the entry + 4
            // for the next-IFD link of 0.
            w.Write((ushort)1); w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(26u); w.Write(0u);
            // The EXIF IFD has one entry of type ASCII (2) with count 20, which is the 19
            // characters of "yyyy:MM:dd HH:mm:ss" plus the NUL. Its value, 44, is where that
            // string starts: 26 + 2 + 12 + 4.
            w.Write((ushort)1); w.Write((ushort)0x9003); w.Write((ushort)2); w.Write(20u); w.Write(44u); w.Write(0u);
            w.Write(Encoding.ASCII.GetBytes(taken.Value.ToString("yyyy:MM:dd HH:mm:ss") + "\0"));
            // APP1 data starts with "Exif" and two NUL bytes; the TIFF part is 44 + 20 = 64 bytes,
            // so app1 is 70 bytes.
            byte[] app1 = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
            // The segment goes right after the first two bytes, the start-of-image marker. Its
            // big-endian length counts the two length bytes but not the FF E1 marker: 70 + 2 = 72
            // gives the bytes 0x00 and 0x48.
            return jpeg.Take(2).Concat(new byte[] { 0xFF, 0xE1, (byte)((app1.Length + 2) >> 8), (byte)(app1.Length + 2) })
                .Concat(app1).Concat(jpeg.Skip(2)).ToArray();
        }

        /// <summary>
        /// Every endpoint is set after construction, so all calls, upload and replace included, go
        /// to the local listener; an empty token means not signed in.
        /// </summary>
        FlickrConnector NewConnector(string token)
        {
            var connector = new FlickrConnector(TargetProvider.Flickr, ApiKey, SharedSecret, token);
            connector.RestUrl = baseUrl + "rest/";
            connector.AuthUrl = baseUrl + "auth/";
            connector.BaseUploadUrl = baseUrl + "upload/";
            connector.BaseReplaceUrl = baseUrl + "replace/";
            return connector;
        }

        /// <summary>
        /// The sign-in as FlickrAuthForm does it: a frob, its approval page opened, then the token.
        /// </summary>
        FlickrConnector SignIn()
        {
            // Fetching the approval URL is what grants the frob here; before that, Auth_GetToken
            // fails with code 108. The Delete level is the one the deleting and tag-removing tests
            // then run under.
            FlickrConnector connector = NewConnector(string.Empty);
            string frob = connector.Auth_GetFrob();
            new WebClient().DownloadString(connector.Auth_CreateApplicationApprovalUrl(frob, PermissionLevels.Delete));
            connector.SetToken(TargetProvider.Flickr, connector.Auth_GetToken(frob).Token);
            return connector;
        }

        /// <summary>
        /// One page of 100 holds every photo these tests make, five at most; a null collection
        /// becomes an empty array so Single and DoesNotContain still work.
        /// </summary>
        static PhotoDetails[] AllPhotos(FlickrConnector connector)
        {
            return connector.Photos_Search(100, 1).PhotoCollection ?? new PhotoDetails[0];
        }

        [Fact]
        public void AnApprovedFrobGivesATokenThatLogsIn()
        {
            FlickrConnector connector = NewConnector(string.Empty);
            string frob = connector.Auth_GetFrob();
            // Asking for the token before the approval page has been fetched is refused with error
            // 108.
            FlickrException refused = Assert.Throws<FlickrException>(() => connector.Auth_GetToken(frob));
            Assert.Equal(108, refused.Code);

            // Write is asked for here, so the check below shows that the level chosen reaches
            // ApplicationPermissoions.
            new WebClient().DownloadString(connector.Auth_CreateApplicationApprovalUrl(frob, PermissionLevels.Write));
            Auth auth = connector.Auth_GetToken(frob);
            connector.SetToken(TargetProvider.Flickr, auth.Token);

            // Test_Login reports the same NSID that came with the token.
            Assert.Equal(auth.User.NSID, connector.Test_Login().ID);
            Assert.Equal(PermissionLevels.Write, connector.ApplicationPermissoions);
            // The stand-in's account has a 4 GB upload limit, past Int32.
            Assert.Equal(4L << 30, connector.AccountDetails.Bandwidth.MaxBytes);
        }

        [Fact]
        public void AWrongTokenGivesTheServiceError()
        {
            // A bad token fails on the first call, with the service's code 98 and its text carried
            // into the message.
            FlickrException error = Assert.Throws<FlickrException>(() => NewConnector("wrong").Test_Login());
            Assert.Equal(98, error.Code);
            Assert.Equal("Invalid auth token - strError #98.", error.Message);
        }

        [Fact]
        public void PhotosArePagedAndTheirThumbnailsCachedUntilCleared()
        {
            FlickrConnector connector = SignIn();
            // Three photos at two per page give two pages: two IDs on page 1 and one on page 2.
            Photos first = connector.Photos_Search(2, 1);
            Assert.Equal(2, first.Pages);
            Assert.Equal(2, first.PhotoIDCollection.Length);
            Assert.Single(connector.Photos_Search(2, 2).PhotoIDCollection);

            string id = first.PhotoIDCollection[0].ID;
            PhotoSize square = connector.Photos_GetSizes(id).Sizes.Single(s => s.Label == "Square");
            // Clearing first makes the download fetch the square from the service, so the size
            // check after it shows the thumbnail went into the cache.
            FlickrConnector.CacheManager.Clear();
            using (Bitmap thumbnail = FlickrPhotoDownloader.DownloadPhoto(connector, id, square.Source))
                Assert.Equal(75, thumbnail.Width);
            Assert.True(FlickrConnector.CacheManager.TotalCacheFolderSize > 0);

            // A second Clear empties the cache folder down to a size of 0.
            FlickrConnector.CacheManager.Clear();
            Assert.Equal(0, FlickrConnector.CacheManager.TotalCacheFolderSize);

            // A photo the service does not have: the waiting download throws its HTTP status.
            FlickrPhotoDownloader missing = new FlickrPhotoDownloader(connector, id, square.Source.Replace(id + "_", "0_"));
            // Only the part of the source URL naming the photo changes; 404 is the HTTP status
            // carried in Code.
            Assert.Equal(404, Assert.Throws<FlickrException>(() => missing.DownloadPhotoAndWait()).Code);
        }

        [Fact]
        public void DatesAreChangedAndTheExifDateRead()
        {
            FlickrConnector connector = SignIn();
            string id = AllPhotos(connector).Single(p => p.Title == "photo0").ID;

            // The tag is the 0x9003 written by NewJpeg; ConvertToDateTime turns its raw value back
            // into ExifTaken.
            ExifProperty original = connector.Photos_GetExif(id).Properties.Single(p => p.Tag == (int)EXIFIDCodes.DateTimeOriginal);
            Assert.Equal(ExifTaken, ExifEditor.ConvertToDateTime(original.Raw));

            DateTime taken = new DateTime(2005, 6, 7, 8, 9, 10, DateTimeKind.Utc);
            // Posted and taken dates are set in one call; the taken date and its YearAndMonth
            // granularity are what the details then return.
            connector.Photos_SetDates(id, new DateTime(2006, 1, 2, 3, 4, 5, DateTimeKind.Utc), taken, Granularity.YearAndMonth);
            PhotoDates dates = connector.Photos_GetInfo(id).Dates;
            Assert.Equal(taken, DateTime.SpecifyKind(dates.Taken, DateTimeKind.Utc));
            Assert.Equal(Granularity.YearAndMonth, dates.TakenGranularity);
        }

        [Fact]
        public void ATagIsRemoved()
        {
            FlickrConnector connector = SignIn();
            FullPhotoDetails photo = connector.Photos_GetInfo(AllPhotos(connector).Single(p => p.Title == "photo1").ID);
            // Raw is the tag text as entered, space included; RemoveTag is given tag.ID, not the
            // text.
            PhotoTag tag = photo.TagsCollection.Tags.Single(t => t.Raw == "summer holiday");
            // CanEditMeta gets the photo's owner and the tag's author and must allow the signed-in
            // account to edit.
            Assert.True(connector.CanEditMeta(photo.Owner.NSID, tag.Author));

            connector.Photos_RemoveTag(photo.ID, tag.ID);

            // The remaining tags print as "beach" alone.
            Assert.Equal("beach", connector.Photos_GetInfo(photo.ID).TagsCollection.ToString());
        }

        [Fact]
        public void ADeletedPhotoIsGoneFromTheList()
        {
            FlickrConnector connector = SignIn();
            string id = AllPhotos(connector)[0].ID;

            // After the delete, the photo is gone from the list, and asking for its details fails
            // with error code 1.
            connector.Photos_Delete(id);

            Assert.DoesNotContain(AllPhotos(connector), p => p.ID == id);
            Assert.Equal(1, Assert.Throws<FlickrException>(() => connector.Photos_GetInfo(id)).Code);
        }

        [Fact]
        public void UploadedFilesAreListed()
        {
            FlickrConnector connector = SignIn();
            // Written into the data folder so Dispose deletes it.
            string file = Path.Combine(data, "new.jpg");
            File.WriteAllBytes(file, NewJpeg(null));

            // The static call returns the new ID; the instance below uploads from a stream instead
            // of a path and keeps the ID in ReturnedPhotoId once UploadPhotoAndWait returns.
            string one = FlickrPhotoUploader.UploadPhoto(connector, file, "first", "", "", 1, 0, 0);
            var uploader = new FlickrPhotoUploader(connector, new MemoryStream(File.ReadAllBytes(file)), "second", "", "", 1, 0, 0);
            uploader.UploadPhotoAndWait();

            PhotoDetails[] photos = AllPhotos(connector);
            // The three photos from the constructor plus two uploads make five.
            Assert.Equal(5, photos.Length);
            Assert.Equal("first", photos.Single(p => p.ID == one).Title);
            Assert.Equal("second", photos.Single(p => p.ID == uploader.ReturnedPhotoId).Title);
        }
    }
}
