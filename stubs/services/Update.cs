// Stand-in for the update server the program's UpdateInfoManager and UpdateWizard call (part 010):
// the list of the latest versions of a product, the manifest of each version it holds and the
// installers. It answers from a folder of manifests: the *.xml files with a <ProductVersion> root
// in <data folder>/updates (or in the data folder itself when it has no such folder), read anew on
// every request, with the installer files beside them. A manifest whose DirectDownloadUrl is a bare
// file name gets the address of that file here, and one with no InstallerMD5Hash element gets the
// MD5 of that file. Paths (the program's services address followed by "Updates"):
// .../Updates/<product without spaces>/LatestUpdates.xml, .../Updates/<product>/<a>/<b>/<c>/<d>,
// .../Updates/<product>/Installers/<file>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace StandIns
{
    public class Update
    {
        const string Folder = "/Updates/";
        const string ListFile = "LatestUpdates.xml";
        const string InstallersFolder = "Installers";

        readonly string folder;

        public Update(string dataFolder)
        {
            folder = Path.Combine(dataFolder, "updates");
            if (!Directory.Exists(folder))
                folder = dataFolder;
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            int at = path.IndexOf(Folder, StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return false;
            string[] route = path.Substring(at + Folder.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            if (route.Length < 2)
                return false;
            string product = route[0];
            List<XmlDocument> manifests = Manifests(product);

            if (route.Length == 2 && route[1] == ListFile)
            {
                var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<LatestUpdates>\n");
                foreach (XmlDocument manifest in manifests.OrderBy(m => VersionOf(m)))
                    sb.Append("  <Update><Version>").Append(VersionOf(manifest)).Append("</Version><Stage>")
                        .Append(Text(manifest, "Stage") ?? "Undefined").Append("</Stage></Update>\n");
                SendXml(context, sb.Append("</LatestUpdates>\n").ToString());
                return true;
            }

            int[] numbers = route.Skip(1).Select(s => { int n; return int.TryParse(s, out n) && n >= 0 ? n : -1; }).ToArray();
            if (route.Length == 5 && numbers.All(n => n >= 0))
            {
                var version = new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
                XmlDocument manifest = manifests.FirstOrDefault(m => VersionOf(m) == version);
                if (manifest == null)
                {
                    context.Response.StatusCode = 404;
                    return true;
                }
                CompleteInstaller(manifest, context.Request.Url, path.Substring(0, at + Folder.Length) + Uri.EscapeDataString(product));
                SendXml(context, manifest.OuterXml);
                return true;
            }

            if (route.Length == 3 && route[1] == InstallersFolder && route[2] == Path.GetFileName(route[2]) && File.Exists(Path.Combine(folder, route[2])))
            {
                byte[] data = File.ReadAllBytes(Path.Combine(folder, route[2]));
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                return true;
            }

            context.Response.StatusCode = 404;
            return true;
        }

        /// <summary>
        /// The manifests of the product (compared without spaces, as the program sends it).
        /// </summary>
        List<XmlDocument> Manifests(string product)
        {
            var manifests = new List<XmlDocument>();
            if (!Directory.Exists(folder))
                return manifests;
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                }
                catch (XmlException)
                {
                    continue;
                }
                string name = Text(doc, "Product");
                if (doc.DocumentElement.Name == "ProductVersion" && name != null
                    && string.Equals(name.Replace(" ", string.Empty), product, StringComparison.OrdinalIgnoreCase) && VersionOf(doc) != null)
                    manifests.Add(doc);
            }
            return manifests;
        }

        void CompleteInstaller(XmlDocument manifest, Uri request, string productPath)
        {
            XmlElement url = manifest.DocumentElement["DirectDownloadUrl"];
            if (url == null || url.InnerText.Contains("://") || url.InnerText.Length == 0)
                return;
            string file = Path.Combine(folder, Path.GetFileName(url.InnerText));
            url.InnerText = request.GetLeftPart(UriPartial.Authority) + productPath + "/" + InstallersFolder + "/" + Uri.EscapeDataString(Path.GetFileName(url.InnerText));
            if (manifest.DocumentElement["InstallerMD5Hash"] == null && File.Exists(file))
            {
                XmlElement hash = manifest.CreateElement("InstallerMD5Hash");
                using (MD5 md5 = MD5.Create())
                    hash.InnerText = string.Concat(md5.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2")));
                manifest.DocumentElement.InsertAfter(hash, url);
            }
        }

        static string Text(XmlDocument doc, string element)
        {
            XmlElement e = doc.DocumentElement[element];
            return e != null ? e.InnerText.Trim() : null;
        }

        static Version VersionOf(XmlDocument doc)
        {
            Version version;
            return Version.TryParse(Text(doc, "Version") ?? string.Empty, out version) ? version : null;
        }

        static void SendXml(HttpListenerContext context, string xml)
        {
            byte[] data = Encoding.UTF8.GetBytes(xml);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
