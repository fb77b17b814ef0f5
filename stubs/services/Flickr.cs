// Stand-in for the Flickr services the program's FlickrConnector calls (part 003): the REST API
// (sign-in by frob and token, test.login, people.getUploadStatus, photos.search, getInfo, getSizes,
// getExif, delete, setDates, removeTag), the sign-in page that approves a frob, the upload and
// replace services and the photo files themselves. One account owns an in-memory photo store seeded
// from the image files of <data folder>/flickr (or of the data folder itself when it has no such
// folder); uploads, deletions and edits change it. Every call's api_sig is checked against the
// shared secret of its api_key: the applications are the lines "<api key> <shared secret>" of
// apikeys.txt in that folder, plus the key and secret the program sends while its hidden strings
// stay undecoded. Paths: /flickr/services/rest/, /flickr/services/auth/, /flickr/services/upload/,
// /flickr/services/replace/, /flickr/photos/<farm>/<server>/<id>_<secret>[_<size>].<ext>.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace StandIns
{
    public class Flickr
    {
        const string Prefix = "/flickr/";
        const string UserId = "10000001@N00";
        const string UserName = "standin";
        const string FullName = "Stand-in Account";

        class Tag
        {
            public string Id, Author, Raw;
        }

        class Photo
        {
            public string Id, Secret, Title = string.Empty, Description = string.Empty, Extension;
            public int Server, Farm = 1, IsPublic = 1, IsFriend, IsFamily, TakenGranularity;
            public long Posted, LastUpdate;
            public string Taken;
            public byte[] Data;
            public List<Tag> Tags = new List<Tag>();
        }

        class Grant
        {
            public string ApiKey, Perms, Token;
        }

        readonly object sync = new object();
        readonly Dictionary<string, string> secrets = new Dictionary<string, string>();
        readonly List<Photo> photos = new List<Photo>();
        readonly Dictionary<string, Grant> frobs = new Dictionary<string, Grant>();
        readonly Dictionary<string, Grant> tokens = new Dictionary<string, Grant>();
        readonly Random random = new Random();
        int nextId = 5000;
        int nextTagId = 1;
        string hostPort;

        public Flickr(string dataFolder)
        {
            // The key and secret the program passes from its hidden strings (the id's digits).
            secrets["1677524043"] = "1677524114";
            string folder = Path.Combine(dataFolder, "flickr");
            if (!Directory.Exists(folder))
                folder = dataFolder;
            if (!Directory.Exists(folder))
                return;
            string keys = Path.Combine(folder, "apikeys.txt");
            if (File.Exists(keys))
                foreach (string line in File.ReadAllLines(keys))
                {
                    string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                        secrets[parts[0]] = parts[1];
                }
            string[] extensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!extensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
                    continue;
                Photo photo = AddPhoto(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file), string.Empty,
                    File.Exists(file + ".tags") ? File.ReadAllText(file + ".tags") : string.Empty);
                photo.Posted = ToUnix(File.GetLastWriteTimeUtc(file));
                photo.LastUpdate = photo.Posted;
            }
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (!path.StartsWith(Prefix, StringComparison.Ordinal))
                return false;
            string route = path.Substring(Prefix.Length);
            lock (sync)
            {
                hostPort = context.Request.Url.Authority;
                if (route == "services/rest/" || route == "services/rest")
                    Rest(context);
                else if (route.StartsWith("services/auth", StringComparison.Ordinal))
                    SignIn(context);
                else if (route.StartsWith("services/upload", StringComparison.Ordinal))
                    Upload(context, false);
                else if (route.StartsWith("services/replace", StringComparison.Ordinal))
                    Upload(context, true);
                else if (route.StartsWith("photos/", StringComparison.Ordinal))
                    PhotoFile(context, route.Substring("photos/".Length));
                else
                    return false;
            }
            return true;
        }

        #region Requests

        static NameValueCollection ReadParameters(HttpListenerRequest request)
        {
            NameValueCollection parameters = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody && (request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    parameters.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            return parameters;
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Checks the key and the signature: the MD5 of the secret and every other name and value,
        /// ordered by name. Gives the error to send, or null.
        /// </summary>
        string CheckSignature(NameValueCollection parameters)
        {
            string key = parameters["api_key"], secret;
            if (key == null || !secrets.TryGetValue(key, out secret))
                return Fail(100, "Invalid API Key (Key not found)");
            string signature = parameters["api_sig"];
            // This stub rejects every REST call that has no api_sig with error 97. Flickr accepts
            // unsigned calls that send no auth_token, and asks for a signature only on
            // authenticated ones.
            if (string.IsNullOrEmpty(signature))
                return Fail(97, "Missing signature");
            var text = new StringBuilder(secret);
            foreach (string name in parameters.AllKeys.Where(n => n != null && n != "api_sig" && n != "photo").OrderBy(n => n, StringComparer.Ordinal))
                text.Append(name).Append(parameters[name]);
            return Md5(text.ToString()) == signature.ToLowerInvariant() ? null : Fail(96, "Invalid signature");
        }

        static readonly string[] PermOrder = { "none", "read", "write", "delete" };

        /// <summary>
        /// The grant of the call's token when it allows the permission, or the error to send.
        /// </summary>
        string Authorize(NameValueCollection parameters, string needed, out Grant grant)
        {
            grant = null;
            string token = parameters["auth_token"];
            if (string.IsNullOrEmpty(token) || !tokens.TryGetValue(token, out grant) || grant.ApiKey != parameters["api_key"])
                return Fail(98, "Invalid auth token");
            if (Array.IndexOf(PermOrder, grant.Perms) < Array.IndexOf(PermOrder, needed))
                return Fail(99, "Insufficient permissions. Method requires " + needed + " privileges; " + grant.Perms + " granted.");
            return null;
        }

        static string Ok(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<rsp stat=\"ok\">\n" + content + "</rsp>\n";
        }

        static string Fail(int code, string message)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<rsp stat=\"fail\">\n<err code=\"" + code + "\" msg=\"" + SecurityElement.Escape(message) + "\" />\n</rsp>\n";
        }

        static void Send(HttpListenerContext context, string contentType, byte[] data)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        static void SendXml(HttpListenerContext context, string xml)
        {
            Send(context, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(xml));
        }

        static string Attr(string name, object value)
        {
            return " " + name + "=\"" + SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture)) + "\"";
        }

        static string Esc(string text)
        {
            return SecurityElement.Escape(text ?? string.Empty);
        }

        #endregion

        #region REST

        void Rest(HttpListenerContext context)
        {
            NameValueCollection p = ReadParameters(context.Request);
            SendXml(context, CheckSignature(p) ?? Call(p["method"], p));
        }

        string Call(string method, NameValueCollection p)
        {
            Grant grant;
            string error;
            switch (method)
            {
                case "flickr.auth.getFrob":
                    string frob = RandomHex(16) + "-" + nextId++;
                    frobs[frob] = new Grant { ApiKey = p["api_key"] };
                    return Ok("<frob>" + frob + "</frob>\n");
                case "flickr.auth.getToken":
                    Grant approved;
                    if (p["frob"] == null || !frobs.TryGetValue(p["frob"], out approved) || approved.ApiKey != p["api_key"] || approved.Perms == null)
                        return Fail(108, "Invalid frob");
                    if (approved.Token == null)
                    {
                        approved.Token = RandomHex(8) + "-" + RandomHex(16);
                        tokens[approved.Token] = approved;
                    }
                    return Ok(AuthXml(approved));
                case "flickr.auth.checkToken":
                    return Authorize(p, "none", out grant) ?? Ok(AuthXml(grant));
                case "flickr.test.login":
                    return Authorize(p, "read", out grant) ?? Ok("<user" + Attr("id", UserId) + ">\n<username>" + UserName + "</username>\n</user>\n");
                case "flickr.people.getUploadStatus":
                    return Authorize(p, "read", out grant) ?? Ok(UploadStatusXml());
                case "flickr.photos.search":
                    return Search(p);
                case "flickr.photos.getInfo":
                    return WithPhoto(p, photo => Ok(InfoXml(photo)));
                case "flickr.photos.getSizes":
                    return WithPhoto(p, photo => Ok(SizesXml(photo)));
                case "flickr.photos.getExif":
                    return WithPhoto(p, photo => Ok(ExifXml(photo)));
                case "flickr.photos.delete":
                    return Authorize(p, "delete", out grant) ?? WithPhoto(p, photo =>
                    {
                        photos.Remove(photo);
                        return Ok(string.Empty);
                    });
                case "flickr.photos.setDates":
                    return Authorize(p, "write", out grant) ?? WithPhoto(p, photo => SetDates(photo, p));
                case "flickr.photos.removeTag":
                    if ((error = Authorize(p, "write", out grant)) != null)
                        return error;
                    foreach (Photo photo in photos)
                    {
                        Tag tag = photo.Tags.FirstOrDefault(t => t.Id == p["tag_id"]);
                        if (tag != null)
                        {
                            photo.Tags.Remove(tag);
                            photo.LastUpdate = ToUnix(DateTime.UtcNow);
                            return Ok(string.Empty);
                        }
                    }
                    return Fail(1, "Tag not found");
                default:
                    return Fail(112, "Method \"" + method + "\" not found");
            }
        }

        string WithPhoto(NameValueCollection p, Func<Photo, string> answer)
        {
            Photo photo = photos.FirstOrDefault(ph => ph.Id == p["photo_id"]);
            return photo == null ? Fail(1, "Photo not found") : answer(photo);
        }

        static string AuthXml(Grant grant)
        {
            return "<auth>\n<token>" + grant.Token + "</token>\n<perms>" + grant.Perms + "</perms>\n<user" + Attr("nsid", UserId)
                + Attr("username", UserName) + Attr("fullname", FullName) + " />\n</auth>\n";
        }

        string UploadStatusXml()
        {
            // These account figures are fixed here, apart from the bytes used, which sum the
            // stored files. Flickr reports the account's real quota, file size limit and set
            // count.
            long used = photos.Sum(ph => (long)ph.Data.Length);
            const long max = 4L * 1024 * 1024 * 1024;
            return "<user" + Attr("id", UserId) + Attr("ispro", 1) + ">\n<username>" + UserName + "</username>\n<bandwidth"
                + Attr("max", max) + Attr("maxbytes", max) + Attr("maxkb", max / 1024) + Attr("used", used) + Attr("usedbytes", used)
                + Attr("usedkb", used / 1024) + Attr("remainingbytes", max - used) + Attr("remainingkb", (max - used) / 1024) + Attr("unlimited", 1)
                + " />\n<filesize" + Attr("max", 20971520) + Attr("maxbytes", 20971520) + Attr("maxkb", 20480) + " />\n<sets"
                + Attr("created", 0) + Attr("remaining", "lots") + " />\n</user>\n";
        }

        string Search(NameValueCollection p)
        {
            int perPage = Math.Max(1, Math.Min(500, ParseInt(p["per_page"], 100)));
            int page = Math.Max(1, ParseInt(p["page"], 1));
            // The stub ignores every filter argument of the search (user_id, tags, text, dates,
            // privacy). It pages through all stored photos, newest first. Flickr narrows the
            // result by those arguments.
            List<Photo> found = photos.OrderByDescending(ph => ph.Posted).ThenByDescending(ph => int.Parse(ph.Id)).ToList();
            int pages = (found.Count + perPage - 1) / perPage;
            var xml = new StringBuilder("<photos" + Attr("page", page) + Attr("pages", pages) + Attr("perpage", perPage) + Attr("total", found.Count) + ">\n");
            foreach (Photo photo in found.Skip((page - 1) * perPage).Take(perPage))
                xml.Append("<photo" + Attr("id", photo.Id) + Attr("owner", UserId) + Attr("secret", photo.Secret) + Attr("server", photo.Server)
                    + Attr("farm", photo.Farm) + Attr("title", photo.Title) + Attr("ispublic", photo.IsPublic) + Attr("isfriend", photo.IsFriend)
                    + Attr("isfamily", photo.IsFamily) + " />\n");
            return Ok(xml.Append("</photos>\n").ToString());
        }

        string InfoXml(Photo photo)
        {
            // Here originalsecret repeats the photo's secret, so the original file is reached with
            // the same secret as the scaled ones. Flickr gives originals a secret of their own.
            var xml = new StringBuilder("<photo" + Attr("id", photo.Id) + Attr("secret", photo.Secret) + Attr("server", photo.Server)
                + Attr("farm", photo.Farm) + Attr("dateuploaded", photo.Posted) + Attr("isfavorite", 0) + Attr("license", 0)
                + Attr("rotation", 0) + Attr("originalsecret", photo.Secret) + Attr("originalformat", photo.Extension) + Attr("views", 0) + ">\n");
            xml.Append("<owner" + Attr("nsid", UserId) + Attr("username", UserName) + Attr("realname", FullName) + Attr("location", string.Empty) + " />\n");
            xml.Append("<title>" + Esc(photo.Title) + "</title>\n<description>" + Esc(photo.Description) + "</description>\n");
            xml.Append("<visibility" + Attr("ispublic", photo.IsPublic) + Attr("isfriend", photo.IsFriend) + Attr("isfamily", photo.IsFamily) + " />\n");
            xml.Append("<dates" + Attr("posted", photo.Posted) + Attr("taken", photo.Taken) + Attr("takengranularity", photo.TakenGranularity)
                + Attr("lastupdate", photo.LastUpdate) + " />\n");
            xml.Append("<permissions" + Attr("permcomment", 3) + Attr("permaddmeta", 2) + " />\n");
            xml.Append("<editability" + Attr("cancomment", 1) + Attr("canaddmeta", 1) + " />\n<comments>0</comments>\n<notes />\n<tags>\n");
            foreach (Tag tag in photo.Tags)
                xml.Append("<tag" + Attr("id", tag.Id) + Attr("author", tag.Author) + Attr("raw", tag.Raw) + ">" + Esc(Normalize(tag.Raw)) + "</tag>\n");
            // The photo page URL is a bare path with no host. Flickr gives an absolute address on
            // its site.
            xml.Append("</tags>\n<urls>\n<url type=\"photopage\">" + Esc(Prefix + "photos/" + UserId + "/" + photo.Id + "/") + "</url>\n</urls>\n</photo>\n");
            return xml.ToString();
        }

        /// <summary>
        /// The stub offers only these six sizes. Flickr also lists others, such as Medium 640,
        /// Large 1600 and Large 2048.
        /// </summary>
        static readonly string[][] Sizes =
        {
            new[] { "Square", "s", "75" }, new[] { "Thumbnail", "t", "100" }, new[] { "Small", "m", "240" },
            new[] { "Medium", "", "500" }, new[] { "Large", "b", "1024" }, new[] { "Original", "o", "0" },
        };

        string SizesXml(Photo photo)
        {
            Size original;
            using (var image = Image.FromStream(new MemoryStream(photo.Data)))
                original = image.Size;
            string host = "http://" + hostPort;
            var xml = new StringBuilder("<sizes>\n");
            foreach (string[] size in Sizes)
            {
                int longest = int.Parse(size[2]);
                if (size[0] == "Large" && Math.Max(original.Width, original.Height) <= 1024)
                    continue;
                Size scaled = ScaledSize(original, size[1], longest);
                string suffix = size[1].Length > 0 ? "_" + size[1] : string.Empty;
                string extension = size[1] == "o" ? photo.Extension : "jpg";
                xml.Append("<size" + Attr("label", size[0]) + Attr("width", scaled.Width) + Attr("height", scaled.Height)
                    + Attr("source", host + Prefix + "photos/" + photo.Farm + "/" + photo.Server + "/" + photo.Id + "_" + photo.Secret + suffix + "." + extension)
                    + Attr("url", host + Prefix + "photos/" + UserId + "/" + photo.Id + "/sizes/" + (size[1].Length > 0 ? size[1] : "m") + "/")
                    + Attr("media", "photo") + " />\n");
            }
            return xml.Append("</sizes>\n").ToString();
        }

        static readonly Dictionary<int, string> ExifLabels = new Dictionary<int, string>
        {
            { 271, "Make" }, { 272, "Model" }, { 306, "Date and Time (Modified)" }, { 36867, "Date and Time (Original)" },
            { 36868, "Date and Time (Digitized)" }, { 305, "Software" }, { 315, "Artist" },
        };

        /// <summary>
        /// The text tags of the file's EXIF data, as the reply lists them.
        /// </summary>
        string ExifXml(Photo photo)
        {
            var xml = new StringBuilder("<photo" + Attr("id", photo.Id) + Attr("secret", photo.Secret) + Attr("server", photo.Server) + ">\n");
            // Only ASCII text tags are listed, all under tagspace EXIF and without a clean value.
            // Flickr's getExif also returns numeric tags and names the real tag spaces.
            foreach (PropertyItem item in ReadProperties(photo.Data).Where(i => i.Type == 2 && i.Value != null))
            {
                string value = Encoding.ASCII.GetString(item.Value).TrimEnd('\0');
                string label;
                if (!ExifLabels.TryGetValue(item.Id, out label))
                    label = "Tag 0x" + item.Id.ToString("x4");
                xml.Append("<exif" + Attr("tagspace", "EXIF") + Attr("tagspaceid", 0) + Attr("tag", item.Id) + Attr("label", label)
                    + ">\n<raw>" + Esc(value) + "</raw>\n</exif>\n");
            }
            return xml.Append("</photo>\n").ToString();
        }

        string SetDates(Photo photo, NameValueCollection p)
        {
            string posted = p["date_posted"], taken = p["date_taken"], granularity = p["date_taken_granularity"];
            if (!string.IsNullOrEmpty(posted))
            {
                double seconds;
                if (!double.TryParse(posted.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return Fail(3, "Invalid posted date");
                photo.Posted = (long)seconds;
            }
            if (!string.IsNullOrEmpty(taken))
            {
                DateTime date;
                if (!DateTime.TryParseExact(taken, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return Fail(4, "Invalid taken date");
                photo.Taken = date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(granularity))
            {
                int value = ParseInt(granularity, -1);
                // This stub accepts only granularities 0, 4 and 6. Flickr also accepts 8 for an
                // approximate date.
                if (value != 0 && value != 4 && value != 6)
                    return Fail(5, "Invalid granularity");
                photo.TakenGranularity = value;
            }
            photo.LastUpdate = ToUnix(DateTime.UtcNow);
            return Ok(string.Empty);
        }

        #endregion

        #region Sign-in page

        /// <summary>
        /// The page the user opens to approve the application: a correctly signed request for a
        /// known frob grants the asked permission to that frob, as if the account holder agreed.
        /// </summary>
        void SignIn(HttpListenerContext context)
        {
            NameValueCollection p = ReadParameters(context.Request);
            string error = CheckSignature(p);
            Grant grant;
            string[] granted = { "read", "write", "delete" };
            if (error == null && (p["frob"] == null || !frobs.TryGetValue(p["frob"], out grant) || grant.ApiKey != p["api_key"]))
                error = "Invalid frob";
            else if (error == null && !granted.Contains(p["perms"]))
                error = "Invalid permission";
            string text;
            if (error == null)
            {
                frobs[p["frob"]].Perms = p["perms"];
                text = "<h1>Application authorized</h1><p>" + Esc(UserName) + " has given this application " + Esc(p["perms"])
                    + " permission. You can return to it now.</p>";
            }
            else
            {
                context.Response.StatusCode = 400;
                text = "<h1>Authorization failed</h1><pre>" + Esc(error) + "</pre>";
            }
            Send(context, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><head><title>Flickr sign-in</title></head><body>" + text + "</body></html>"));
        }

        #endregion

        #region Upload

        /// <summary>
        /// A multipart/form-data upload: the form fields and the photo file.
        /// </summary>
        void Upload(HttpListenerContext context, bool replace)
        {
            var fields = new NameValueCollection();
            byte[] file = null;
            string fileName = null;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string contentType = context.Request.ContentType ?? string.Empty;
            int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                SendXml(context, Fail(2, "No photo specified"));
                return;
            }
            string boundary = contentType.Substring(at + "boundary=".Length).Split(';')[0].Trim().Trim('"');
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int position = IndexOf(body, delimiter, 0);
            while (position >= 0)
            {
                int start = position + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                    break;
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, delimiter, start);
                if (headersEnd < 0 || next < 0)
                    break;
                string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
                int contentStart = headersEnd + 4;
                int contentEnd = next >= 2 && body[next - 2] == '\r' && body[next - 1] == '\n' ? next - 2 : next;
                string name = HeaderValue(headers, "name");
                if (name != null)
                {
                    byte[] content = new byte[Math.Max(0, contentEnd - contentStart)];
                    Array.Copy(body, contentStart, content, 0, content.Length);
                    if (name == "photo")
                    {
                        file = content;
                        fileName = HeaderValue(headers, "filename");
                    }
                    else
                        fields[name] = Encoding.UTF8.GetString(content).TrimEnd('\r', '\n');
                }
                position = next;
            }

            Grant grant;
            string error = CheckSignature(fields) ?? Authorize(fields, "write", out grant);
            if (error == null && (file == null || file.Length == 0))
                error = Fail(2, "No photo specified");
            if (error == null && !IsImage(file))
                error = Fail(4, "Filetype was not recognised");
            if (error != null)
            {
                SendXml(context, error);
                return;
            }

            Photo photo;
            if (replace)
            {
                photo = photos.FirstOrDefault(ph => ph.Id == fields["photo_id"]);
                if (photo == null)
                {
                    SendXml(context, Fail(1, "Photo not found"));
                    return;
                }
                photo.Data = file;
                photo.Extension = ImageExtension(file);
                photo.LastUpdate = ToUnix(DateTime.UtcNow);
            }
            else
            {
                photo = AddPhoto(file, fields["title"] ?? string.Empty, fields["description"] ?? string.Empty, fields["tags"] ?? string.Empty);
                photo.IsPublic = ParseInt(fields["is_public"], 1);
                photo.IsFriend = ParseInt(fields["is_friend"], 0);
                photo.IsFamily = ParseInt(fields["is_family"], 0);
            }
            SendXml(context, Ok("<photoid>" + photo.Id + "</photoid>\n"));
        }

        static string HeaderValue(string headers, string name)
        {
            string marker = " " + name + "=\"";
            int at = headers.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                marker = ";" + name + "=\"";
                at = headers.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            }
            if (at < 0)
                return null;
            int start = at + marker.Length;
            int end = headers.IndexOf('"', start);
            return end < 0 ? headers.Substring(start) : headers.Substring(start, end - start);
        }

        static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        #endregion

        #region Photo files

        /// <summary>
        /// A photo file, &lt;farm&gt;/&lt;server&gt;/&lt;id&gt;_&lt;secret&gt;[_&lt;size&gt;].&lt;ext&gt;, scaled to the size the
        /// letter names (none: medium; o: the file as stored).
        /// </summary>
        void PhotoFile(HttpListenerContext context, string route)
        {
            string[] segments = route.Split('/');
            string name = Path.GetFileNameWithoutExtension(segments[segments.Length - 1]);
            string[] parts = name.Split('_');
            Photo photo = parts.Length >= 2 ? photos.FirstOrDefault(ph => ph.Id == parts[0] && ph.Secret == parts[1]) : null;
            if (photo == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            string suffix = parts.Length > 2 ? parts[2] : string.Empty;
            string[] size = Sizes.FirstOrDefault(s => s[1] == suffix) ?? Sizes.First(s => s[0] == "Medium");
            if (size[1] == "o")
            {
                Send(context, "image/" + (photo.Extension == "jpg" ? "jpeg" : photo.Extension), photo.Data);
                return;
            }
            using (var image = Image.FromStream(new MemoryStream(photo.Data)))
            {
                Size scaled = ScaledSize(image.Size, size[1], int.Parse(size[2]));
                using (var bitmap = new Bitmap(scaled.Width, scaled.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        Rectangle source = new Rectangle(Point.Empty, image.Size);
                        if (size[1] == "s")
                        {
                            int side = Math.Min(image.Width, image.Height);
                            source = new Rectangle((image.Width - side) / 2, (image.Height - side) / 2, side, side);
                        }
                        g.DrawImage(image, new Rectangle(Point.Empty, scaled), source, GraphicsUnit.Pixel);
                    }
                    using (var output = new MemoryStream())
                    {
                        bitmap.Save(output, ImageFormat.Jpeg);
                        Send(context, "image/jpeg", output.ToArray());
                    }
                }
            }
        }

        static Size ScaledSize(Size original, string suffix, int longest)
        {
            if (suffix == "s")
                return new Size(Math.Min(longest, Math.Min(original.Width, original.Height)), Math.Min(longest, Math.Min(original.Width, original.Height)));
            int side = Math.Max(original.Width, original.Height);
            if (suffix == "o" || side <= longest)
                return original;
            return new Size(Math.Max(1, original.Width * longest / side), Math.Max(1, original.Height * longest / side));
        }

        #endregion

        #region Store

        Photo AddPhoto(byte[] data, string title, string description, string tags)
        {
            var photo = new Photo
            {
                Id = (nextId++).ToString(CultureInfo.InvariantCulture),
                Secret = RandomHex(10),
                Server = 1000 + random.Next(9000),
                Title = title,
                Description = description,
                Data = data,
                Extension = ImageExtension(data),
                Posted = ToUnix(DateTime.UtcNow),
            };
            photo.LastUpdate = photo.Posted;
            photo.Taken = TakenFromExif(data) ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            foreach (string raw in SplitTags(tags))
                photo.Tags.Add(new Tag { Id = UserId.Replace("@", "-") + "-" + photo.Id + "-" + (nextTagId++), Author = UserId, Raw = raw });
            photos.Add(photo);
            return photo;
        }

        /// <summary>
        /// Tags as the upload sends them: separated by spaces, a quoted phrase being one tag.
        /// </summary>
        static IEnumerable<string> SplitTags(string tags)
        {
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in tags + " ")
            {
                if (c == '"')
                    quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0)
                        yield return current.ToString();
                    current.Clear();
                }
                else
                    current.Append(c);
            }
        }

        static string Normalize(string raw)
        {
            return new string(raw.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        static string TakenFromExif(byte[] data)
        {
            PropertyItem item = ReadProperties(data).FirstOrDefault(i => i.Id == 36867);
            DateTime taken;
            if (item != null && DateTime.TryParseExact(Encoding.ASCII.GetString(item.Value).TrimEnd('\0'), "yyyy:MM:dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out taken))
                return taken.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>
        /// The EXIF properties of an image; libgdiplus reads them only from an image loaded from a
        /// file, so the data passes through a temporary one.
        /// </summary>
        static PropertyItem[] ReadProperties(byte[] data)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, data);
                using (var image = Image.FromFile(file))
                    return image.PropertyItems;
            }
            catch (Exception e) when (e is ArgumentException || e is OutOfMemoryException)
            {
                return new PropertyItem[0];
            }
            finally
            {
                File.Delete(file);
            }
        }

        static bool IsImage(byte[] data)
        {
            try
            {
                using (Image.FromStream(new MemoryStream(data)))
                    return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        static string ImageExtension(byte[] data)
        {
            if (data.Length > 3 && data[0] == 0x89 && data[1] == 'P')
                return "png";
            if (data.Length > 3 && data[0] == 'G' && data[1] == 'I')
                return "gif";
            if (data.Length > 2 && data[0] == 'B' && data[1] == 'M')
                return "bmp";
            return "jpg";
        }

        string RandomHex(int length)
        {
            var text = new StringBuilder();
            while (text.Length < length)
                text.Append(random.Next(16).ToString("x"));
            return text.ToString();
        }

        static long ToUnix(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        static int ParseInt(string text, int otherwise)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : otherwise;
        }

        #endregion
    }
}
