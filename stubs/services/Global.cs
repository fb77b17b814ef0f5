// Stand-in for the vendor's program-wide web services that part 005 calls under its ServicesBaseUrl
// setting (path /Services/): usage statistics (Statistics.aspx), the licence check
// (servicecenter_licensing.php, which always refuses), the message generator (virality/), the
// recommendation mailer (ShareLink/Share.aspx), the SMTP provider search (mail.asmx/GetProviders), the
// error reports (ExceptionReport.aspx) and the setup package downloads (downloads/<file>, from
// <data folder>/downloads/).
// What each request carries is kept under <data folder>/global/<service>/; answers are made from the
// request and from what is kept. The providers are the lines "name|country|host|port|ssl" of
// <data folder>/smtp-providers.txt, plus the SMTP sink of SmtpSink.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace StandIns
{
    public class Global
    {
        const string Prefix = "/Services/";

        readonly string dataFolder;
        readonly object sync = new object();

        public Global(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                return false;
            string service = path.Substring(Prefix.Length).TrimEnd('/').ToLowerInvariant();
            string body = ReadBody(context.Request);

            string answer;
            switch (service)
            {
                case "statistics.aspx":
                    Keep("statistics", body);
                    answer = "<responses ticket=\"\"><response status=\"ok\"/></responses>";
                    break;
                case "servicecenter_licensing.php":
                    Keep("licensing", body);
                    answer = "<licenseresponse><valid>false</valid><exception>This license is not known to the licensing server.</exception></licenseresponse>";
                    break;
                case "virality":
                    answer = Generate(body);
                    break;
                case "sharelink/share.aspx":
                    answer = Share(body);
                    break;
                case "exceptionreport.aspx":
                    Keep("exceptionreport", body);
                    answer = "<responses><response status=\"ok\"/></responses>";
                    break;
                case "mail.asmx/getproviders":
                    answer = Providers(Field(context.Request, body, "name") ?? string.Empty);
                    break;
                default:
                    return service.StartsWith("downloads/") && Download(context, Path.GetFileName(path));
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            return true;
        }

        /// <summary>
        /// The message generator: the subject and body of a recommendation from the sender named
        /// in the request.
        /// </summary>
        string Generate(string body)
        {
            string sender = Element(body, "ReceiverEmailAddress");
            if (string.IsNullOrEmpty(sender))
                return Failed(1, "Sender name should be specified.");
            Keep("virality", body);
            string message = Element(body, "AditionalInformation");
            string subject = sender + " recommends Visions Album Creator";
            string text = sender + " thinks you will like Visions Album Creator." + (string.IsNullOrEmpty(message) ? string.Empty : "\r\n\r\n" + message);
            return "<responses><response status=\"ok\"/><subject>" + SecurityElement.Escape(subject) + "</subject><body>" + SecurityElement.Escape(text) + "</body></responses>";
        }

        /// <summary>
        /// The recommendation mailer: keeps the message for each recipient of the request.
        /// </summary>
        string Share(string body)
        {
            MatchCollection recipients = Regex.Matches(body, "<Recipient>(.*?)</Recipient>", RegexOptions.Singleline);
            if (string.IsNullOrEmpty(Element(body, "SenderName")))
                return Failed(997, "SenderName required.");
            if (recipients.Count == 0)
                return Failed(996, "Recipient required.");
            Keep("share", body);
            return "<responses><response status=\"ok\"/></responses>";
        }

        /// <summary>
        /// The SMTP providers whose name contains the text searched for.
        /// </summary>
        string Providers(string name)
        {
            List<string[]> providers = new List<string[]>();
            string file = Path.Combine(this.dataFolder, "smtp-providers.txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split('|');
                    if (fields.Length == 5)
                        providers.Add(fields);
                }
            }
            providers.Add(new[] { "Local SMTP sink", "Local", "127.0.0.1", SmtpSink.Port.ToString(), "false" });

            StringBuilder xml = new StringBuilder("<knownproviders><providers>");
            foreach (string[] p in providers)
            {
                if (p[0].IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                xml.AppendFormat("<provider name=\"{0}\"><country>{1}</country><homepage/><description/><remarks/><configuration><host>{2}</host><port>{3}</port><ssl>{4}</ssl></configuration></provider>",
                    SecurityElement.Escape(p[0]), SecurityElement.Escape(p[1]), SecurityElement.Escape(p[2]), p[3], p[4]);
            }
            return xml.Append("</providers></knownproviders>").ToString();
        }

        /// <summary>
        /// A setup package (the SlimDX runtime's): the file of that name in the data folder's
        /// downloads folder.
        /// </summary>
        bool Download(HttpListenerContext context, string name)
        {
            string file = Path.Combine(Path.Combine(this.dataFolder, "downloads"), name);
            if (!File.Exists(file))
                return false;
            byte[] bytes = File.ReadAllBytes(file);
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            return true;
        }

        static string Failed(int code, string message)
        {
            return "<responses><response status=\"failed\"><error code=\"" + code + "\" data_id=\"0\"><message>" + SecurityElement.Escape(message) + "</message></error></response></responses>";
        }

        void Keep(string service, string body)
        {
            lock (this.sync)
            {
                string folder = Path.Combine(Path.Combine(this.dataFolder, "global"), service);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, Directory.GetFiles(folder).Length.ToString("00000") + ".txt"), body);
            }
        }

        static string ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
                return string.Empty;
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The text of the first element of that name in the posted text, XML-unescaped.
        /// </summary>
        static string Element(string body, string name)
        {
            Match m = Regex.Match(body, "<" + name + ">(.*?)</" + name + ">", RegexOptions.Singleline);
            if (!m.Success)
                m = Regex.Match(HttpUtility.UrlDecode(body), "<" + name + ">(.*?)</" + name + ">", RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>
        /// A posted field: from the query, a form-encoded body or a multipart block.
        /// </summary>
        static string Field(HttpListenerRequest request, string body, string name)
        {
            if (request.QueryString[name] != null)
                return request.QueryString[name];
            Match m = Regex.Match(body, "name=\"" + Regex.Escape(name) + "\"\\r?\\n(?:[^\\r\\n]+\\r?\\n)*\\r?\\n(.*?)\\r?\\n", RegexOptions.Singleline);
            if (m.Success)
                return m.Groups[1].Value;
            return HttpUtility.ParseQueryString(body)[name];
        }
    }
}
