// Stand-in for the Box.net services the program's BoxNetConnector and BoxNetFileUploader call
// (part 001): the REST API (get_ticket, get_auth_token, register_new_user,
// verify_registration_email, logout, create_folder, get_account_tree, export_tags, move, rename,
// delete, public_share, public_unshare, private_share, add_to_mybox, add_to_tag, get_file_info,
// set_description, request_friends, get_friends), the sign-in page that approves a ticket, the
// multipart upload service and the file downloads. Each account owns an in-memory folder tree
// that uploads and the calls above change. Accounts are those registered through the API plus
// the lines "<login> <password>" of <data folder>/box/users.txt (or of box-users.txt in the data
// folder). The token is read from Authorization (as the program sends it) or auth_token.
// Paths (set the program's BoxNetRESTServer to http://127.0.0.1:<port>/box/api, BoxNetLogin to
// http://127.0.0.1:<port>/box and BoxNetUpload to http://127.0.0.1:<port>/box/upload/):
// /box/api/rest, /box/authorize, /box/upload/, /box/api/download/<token>/<file id>, /box/<folder id>.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
    public class Box
    {
        const string Prefix = "/box/";

        class Item
        {
            public long Id;
            public string Name, Description = string.Empty, PublicName;
            public bool IsFolder;
            public Item Parent;
            public List<Item> Children = new List<Item>();
            public byte[] Data;
            public long Created, Updated;
            public List<string> Tags = new List<string>();
        }

        class Account
        {
            public int Id;
            public string Login, Password;
            public Item Root;
            public List<string> Friends = new List<string>();
        }

        readonly object sync = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Account> tickets = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        readonly List<string> tagNames = new List<string>();
        readonly Random random = new Random();
        long nextId = 1000;

        public Box(string dataFolder)
        {
            string users = Path.Combine(Path.Combine(dataFolder, "box"), "users.txt");
            if (!File.Exists(users))
                users = Path.Combine(dataFolder, "box-users.txt");
            if (File.Exists(users))
                foreach (string line in File.ReadAllLines(users))
                {
                    string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                        AddAccount(parts[0], parts[1]);
                }
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (!path.StartsWith(Prefix, StringComparison.Ordinal))
                return false;
            string route = path.Substring(Prefix.Length).TrimEnd('/');
            lock (sync)
            {
                if (route == "api/rest")
                    SendXml(context, Rest(HttpUtility.ParseQueryString(context.Request.Url.Query)));
                else if (route == "authorize")
                    SignIn(context);
                else if (route == "upload")
                    Upload(context);
                else if (route.StartsWith("api/download/", StringComparison.Ordinal))
                    Download(context, route.Substring("api/download/".Length).Split('/'));
                else if (route.All(char.IsDigit) && route.Length > 0)
                    FolderPage(context, long.Parse(route, CultureInfo.InvariantCulture));
                else
                    return false;
            }
            return true;
        }

        #region Helpers

        Account AddAccount(string login, string password)
        {
            var account = new Account { Id = accounts.Count + 1, Login = login, Password = password };
            account.Root = new Item { Id = 0, Name = "All Files", IsFolder = true, Created = Now(), Updated = Now() };
            accounts[login] = account;
            return account;
        }

        string NewKey()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 32; i++)
                sb.Append("0123456789abcdefghijklmnopqrstuvwxyz"[random.Next(36)]);
            return sb.ToString();
        }

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        static IEnumerable<Item> All(Item item)
        {
            yield return item;
            foreach (Item child in item.Children)
                foreach (Item i in All(child))
                    yield return i;
        }

        static Item Find(Account account, string target, string id)
        {
            long value;
            if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return null;
            return All(account.Root).FirstOrDefault(i => i.Id == value && i.IsFolder == (target == "folder"));
        }

        static bool NameTaken(Item folder, string name, Item except)
        {
            return folder.Children.Any(c => c != except && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        static string Sha1(byte[] data)
        {
            using (SHA1 sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("x2")));
        }

        static string Response(string status, string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<response><status>" + status + "</status>" + content + "</response>\n";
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

        static void SendHtml(HttpListenerContext context, string title, string body)
        {
            Send(context, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><head><title>" + Esc(title) + "</title></head><body>" + body + "</body></html>"));
        }

        static string Attr(string name, object value)
        {
            return " " + name + "=\"" + SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture)) + "\"";
        }

        static string Esc(string text)
        {
            return SecurityElement.Escape(text ?? string.Empty);
        }

        static string Element(string name, object value)
        {
            return "<" + name + ">" + Esc(Convert.ToString(value, CultureInfo.InvariantCulture)) + "</" + name + ">";
        }

        static string UserXml(Account account)
        {
            long used = All(account.Root).Where(i => i.Data != null).Sum(i => (long)i.Data.Length);
            // space_amount is the same 1073741824 bytes for every account in this stub, while
            // Box.net reports each account's own allowance; space_used, summed from the file bytes
            // kept in memory, is the only part that follows the account's content.
            return "<user>" + Element("login", account.Login) + Element("email", account.Login) + Element("access_id", account.Id)
                + Element("user_id", account.Id) + Element("space_amount", 1073741824L) + Element("space_used", used) + "</user>";
        }

        string FolderXml(Account account, Item folder, bool oneLevel, bool noFiles, bool recurse)
        {
            var sb = new StringBuilder("<folder");
            sb.Append(Attr("id", folder.Id)).Append(Attr("name", folder.Name)).Append(Attr("description", folder.Description))
                .Append(Attr("user_id", account.Id)).Append(Attr("shared", folder.PublicName != null ? 1 : 0))
                .Append(Attr("permissions", "densuv")).Append(Attr("size", All(folder).Where(i => i.Data != null).Sum(i => (long)i.Data.Length)))
                .Append(Attr("file_count", folder.Children.Count(c => !c.IsFolder))).Append(Attr("created", folder.Created)).Append(Attr("updated", folder.Updated));
            if (folder.PublicName != null)
                sb.Append(Attr("shared_link", PublicLink(folder)));
            sb.Append(">");
            if (folder.Tags.Count > 0)
                sb.Append("<tags>").Append(string.Concat(folder.Tags.Select(t => "<tag" + Attr("id", tagNames.IndexOf(t) + 1) + "/>"))).Append("</tags>");
            if (recurse)
            {
                sb.Append("<folders>");
                foreach (Item child in folder.Children.Where(c => c.IsFolder))
                    sb.Append(FolderXml(account, child, oneLevel, noFiles, !oneLevel));
                sb.Append("</folders>");
                if (!noFiles)
                {
                    sb.Append("<files>");
                    foreach (Item file in folder.Children.Where(c => !c.IsFolder))
                        sb.Append("<file").Append(FileAttributes(account, file, "id", "file_name")).Append(">")
                            .Append(file.Tags.Count > 0 ? "<tags>" + string.Concat(file.Tags.Select(t => "<tag" + Attr("id", tagNames.IndexOf(t) + 1) + "/>")) + "</tags>" : string.Empty)
                            .Append("</file>");
                    sb.Append("</files>");
                }
            }
            return sb.Append("</folder>").ToString();
        }

        string FileAttributes(Account account, Item file, string idName, string nameName)
        {
            string text = Attr(idName, file.Id) + Attr(nameName, file.Name) + Attr("folder_id", file.Parent.Id) + Attr("sha1", Sha1(file.Data))
                + Attr("created", file.Created) + Attr("description", file.Description) + Attr("user_id", account.Id)
                + Attr("shared", file.PublicName != null ? 1 : 0) + Attr("updated", file.Updated) + Attr("size", file.Data.Length)
                + Attr("permissions", "densuv");
            return file.PublicName != null ? text + Attr("shared_link", PublicLink(file)) : text;
        }

        /// <summary>
        /// Shared links have the form /box/shared/&lt;public name&gt;, but Handle returns false for
        /// that path, so this stub serves no page for them, unlike Box.net, where a shared link
        /// opens the shared file or folder.
        /// </summary>
        static string PublicLink(Item item)
        {
            return "/box/shared/" + item.PublicName;
        }

        string[] TagList(NameValueCollection p)
        {
            string[] tags = p.GetValues("tags_list[]") ?? new string[0];
            foreach (string tag in tags)
                if (!tagNames.Contains(tag))
                    tagNames.Add(tag);
            return tags;
        }

        #endregion

        #region REST

        string Rest(NameValueCollection p)
        {
            string action = p["action"];
            string[] parameters = p.GetValues("params[]") ?? new string[0];
            switch (action)
            {
                case "get_ticket":
                    {
                        string ticket = NewKey();
                        tickets[ticket] = null;
                        return Response("get_ticket_ok", Element("ticket", ticket));
                    }
                case "get_auth_token":
                    {
                        Account signedIn;
                        string ticket = p["ticket"] ?? string.Empty;
                        if (!tickets.TryGetValue(ticket, out signedIn))
                            return Response("stale_ticket", string.Empty);
                        if (signedIn == null)
                            return Response("not_logged_in", string.Empty);
                        tickets.Remove(ticket);
                        string token = NewKey();
                        tokens[token] = signedIn;
                        return Response("get_auth_token_ok", Element("auth_token", token) + UserXml(signedIn));
                    }
                case "register_new_user":
                    {
                        string login = p["login"], password = p["password"];
                        if (string.IsNullOrEmpty(login) || !login.Contains("@") || string.IsNullOrEmpty(password))
                            return Response("wrong_input_format", string.Empty);
                        if (accounts.ContainsKey(login))
                            return Response("email_already_registered", string.Empty);
                        Account account = AddAccount(login, password);
                        string token = NewKey();
                        tokens[token] = account;
                        return Response("register_new_user_ok", Element("auth_token", token) + UserXml(account));
                    }
                case "verify_registration_email":
                    {
                        string login = p["login"];
                        if (string.IsNullOrEmpty(login) || !login.Contains("@"))
                            return Response("email_invalid", string.Empty);
                        return Response(accounts.ContainsKey(login) ? "email_already_registered" : "verify_registration_email_ok", string.Empty);
                    }
            }

            Account user;
            string key = p["Authorization"] ?? p["auth_token"];
            if (string.IsNullOrEmpty(key) || !tokens.TryGetValue(key, out user))
                return Response("not_logged_in", string.Empty);

            switch (action)
            {
                case "logout":
                    tokens.Remove(key);
                    return Response("logout_ok", string.Empty);
                case "create_folder":
                    {
                        Item parent = Find(user, "folder", p["parent_id"]);
                        string name = p["name"];
                        if (parent == null)
                            return Response("e_no_parent_folder", string.Empty);
                        if (string.IsNullOrEmpty(name))
                            return Response("e_no_folder_name", string.Empty);
                        if (NameTaken(parent, name, null))
                            return Response("s_folder_exists", string.Empty);
                        var folder = new Item { Id = nextId++, Name = name, IsFolder = true, Parent = parent, Created = Now(), Updated = Now() };
                        if (p["share"] == "1")
                            folder.PublicName = NewKey();
                        parent.Children.Add(folder);
                        return Response("create_ok", "<folder>" + Element("folder_id", folder.Id) + Element("folder_name", folder.Name)
                            + Element("folder_type_id", 0) + Element("user_id", user.Id) + Element("path", FolderPath(folder))
                            + Element("shared", folder.PublicName != null ? 1 : 0) + Element("public_name", folder.PublicName)
                            + Element("show_comments", string.Empty) + Element("parent_folder_id", parent.Id) + Element("password", string.Empty) + "</folder>");
                    }
                case "get_account_tree":
                    {
                        // Without nozip among params[] this stub answers e_zip_not_supported,
                        // unlike Box.net, which then sends the tree zipped and base64-encoded;
                        // only the plain XML tree is served here, and onelevel and nofiles are the
                        // only other params[] this call reads.
                        if (!parameters.Contains("nozip"))
                            return Response("e_zip_not_supported", string.Empty);
                        Item folder = Find(user, "folder", p["folder_id"]);
                        if (folder == null)
                            return Response("e_folder_id", string.Empty);
                        return Response("listing_ok", "<tree>" + FolderXml(user, folder, parameters.Contains("onelevel"), parameters.Contains("nofiles"), true) + "</tree>");
                    }
                case "export_tags":
                    return Response("export_ok", "<tags>" + string.Concat(All(user.Root).SelectMany(i => i.Tags).Distinct()
                        .Select(t => "<tag" + Attr("id", tagNames.IndexOf(t) + 1) + ">" + Esc(t) + "</tag>")) + "</tags>");
                case "move":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        Item destination = Find(user, "folder", p["destination_id"]);
                        if (target == null || target.Parent == null)
                            return Response("target_not_found", string.Empty);
                        if (destination == null)
                            return Response("destination_not_found", string.Empty);
                        if (All(target).Contains(destination))
                            return Response("destination_is_self_or_child", string.Empty);
                        if (NameTaken(destination, target.Name, target))
                            return Response(target.IsFolder ? "m_folder_exists" : "m_file_exists", string.Empty);
                        target.Parent.Children.Remove(target);
                        target.Parent = destination;
                        destination.Children.Add(target);
                        return Response("m_ok", string.Empty);
                    }
                case "rename":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null || target.Parent == null)
                            return Response("target_not_found", string.Empty);
                        if (string.IsNullOrEmpty(p["new_name"]))
                            return Response("wrong_input_format", string.Empty);
                        if (NameTaken(target.Parent, p["new_name"], target))
                            return Response(target.IsFolder ? "rename_folder_exists" : "rename_file_exists", string.Empty);
                        target.Name = p["new_name"];
                        target.Updated = Now();
                        return Response("r_ok", string.Empty);
                    }
                case "delete":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null || target.Parent == null)
                            return Response("target_not_found", string.Empty);
                        target.Parent.Children.Remove(target);
                        return Response("d_ok", string.Empty);
                    }
                case "public_share":
                    {
                        // Any password, message or emails[] sent with the call is ignored in this
                        // stub, so the link it makes carries no password and no one is notified,
                        // unlike Box.net, which applies them; sharing an item that is already
                        // shared returns the same public name.
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null)
                            return Response("target_not_found", string.Empty);
                        if (target.PublicName == null)
                            target.PublicName = NewKey();
                        return Response("s_ok", Element("public_name", target.PublicName));
                    }
                case "public_unshare":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null)
                            return Response("target_not_found", string.Empty);
                        target.PublicName = null;
                        return Response("s_unshared", string.Empty);
                    }
                case "private_share":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null)
                            return Response("target_not_found", string.Empty);
                        // This stub only checks that recipients[] is not empty before answering
                        // s_ok; unlike Box.net it sends no invitation and records nothing, so the
                        // item and later listings stay as they were.
                        if ((p.GetValues("recipients[]") ?? new string[0]).Length == 0)
                            return Response("bad_input", string.Empty);
                        return Response("s_ok", string.Empty);
                    }
                case "add_to_mybox":
                    {
                        Item folder = Find(user, "folder", p["folder_id"]);
                        Item source = accounts.Values.SelectMany(a => All(a.Root)).FirstOrDefault(i => !i.IsFolder
                            && (p["public_name"] != null ? i.PublicName == p["public_name"] : p["file_id"] == i.Id.ToString(CultureInfo.InvariantCulture)));
                        if (source == null)
                            return Response("file_not_found", string.Empty);
                        if (folder == null)
                            return Response("destination_not_found", string.Empty);
                        var copy = new Item { Id = nextId++, Name = source.Name, Data = source.Data, Parent = folder, Created = Now(), Updated = Now() };
                        copy.Tags.AddRange(TagList(p));
                        folder.Children.Add(copy);
                        return Response("atmb_ok", string.Empty);
                    }
                case "add_to_tag":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null)
                            return Response("target_not_found", string.Empty);
                        target.Tags.AddRange(TagList(p).Where(t => !target.Tags.Contains(t)));
                        return Response("atmb_ok", string.Empty);
                    }
                case "get_file_info":
                    {
                        Item file = Find(user, "file", p["file_id"]);
                        if (file == null)
                            return Response("file_not_found", string.Empty);
                        return Response("info_ok", "<info" + FileAttributes(user, file, "file_id", "file_name") + "/>");
                    }
                case "set_description":
                    {
                        Item target = Find(user, p["target"], p["target_id"]);
                        if (target == null)
                            return Response("target_not_found", string.Empty);
                        target.Description = p["description"] ?? string.Empty;
                        return Response("sd_ok", string.Empty);
                    }
                case "request_friends":
                    {
                        if (!parameters.Contains("nozip"))
                            return Response("e_zip_not_supported", string.Empty);
                        string[] recipients = p.GetValues("recipients[]") ?? new string[0];
                        if (recipients.Length == 0)
                            return Response("bad_input", string.Empty);
                        user.Friends.AddRange(recipients.Where(r => !user.Friends.Contains(r)));
                        return Response("ru_ok", string.Empty);
                    }
                case "get_friends":
                    {
                        if (!parameters.Contains("nozip"))
                            return Response("e_zip_not_supported", string.Empty);
                        var sb = new StringBuilder("<friends>");
                        foreach (string email in user.Friends)
                        {
                            Account friend;
                            bool accepted = accounts.TryGetValue(email, out friend) && friend.Friends.Contains(user.Login);
                            sb.Append("<friend>").Append(Element("name", friend != null ? friend.Login : email)).Append(Element("email", email))
                                .Append(Element("accepted", accepted ? 1 : 0)).Append(Element("avatar_url", string.Empty)).Append("<boxes>");
                            if (accepted)
                                foreach (Item shared in All(friend.Root).Where(i => i.IsFolder && i.PublicName != null))
                                    sb.Append("<box>").Append(Element("id", shared.Id)).Append(Element("url", PublicLink(shared))).Append(Element("status", "active")).Append("</box>");
                            sb.Append("</boxes><subscriptions/></friend>");
                        }
                        return Response("ru_update", sb.Append("</friends>").ToString());
                    }
                default:
                    return Response("check_argument_name", string.Empty);
            }
        }

        static string FolderPath(Item folder)
        {
            return folder.Parent == null ? string.Empty : FolderPath(folder.Parent) + "/" + folder.Name;
        }

        #endregion

        #region Pages

        /// <summary>
        /// The page the user opens to sign in: with the login and password of an account it
        /// approves the ticket for that account, else it shows the form.
        /// </summary>
        void SignIn(HttpListenerContext context)
        {
            NameValueCollection p = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string ticket = p["ticket"] ?? string.Empty, login = p["login"], message = string.Empty;
            Account account;
            if (!tickets.ContainsKey(ticket))
            {
                context.Response.StatusCode = 400;
                SendHtml(context, "Box.net sign-in", "<h1>Sign-in failed</h1><p>Unknown or used ticket.</p>");
                return;
            }
            if (login != null)
            {
                if (accounts.TryGetValue(login, out account) && account.Password == p["password"])
                {
                    tickets[ticket] = account;
                    SendHtml(context, "Box.net sign-in", "<h1>Signed in</h1><p>" + Esc(account.Login) + " is signed in. You can return to the program now.</p>");
                    return;
                }
                message = "<p>Wrong login or password.</p>";
            }
            SendHtml(context, "Box.net sign-in", "<h1>Sign in</h1>" + message + "<form method=\"get\" action=\"" + Prefix + "authorize\">"
                + "<input type=\"hidden\" name=\"ticket\" value=\"" + Esc(ticket) + "\"/>"
                + "<p>E-mail <input name=\"login\"/></p><p>Password <input type=\"password\" name=\"password\"/></p>"
                + "<p><input type=\"submit\" value=\"Sign in\"/></p></form>");
        }

        void FolderPage(HttpListenerContext context, long id)
        {
            Item folder = accounts.Values.Select(a => All(a.Root).FirstOrDefault(i => i.IsFolder && i.Id == id && i.Parent != null)).FirstOrDefault(i => i != null);
            if (folder == null)
            {
                context.Response.StatusCode = 404;
                SendHtml(context, "Box.net", "<h1>Folder not found</h1>");
                return;
            }
            SendHtml(context, folder.Name, "<h1>" + Esc(FolderPath(folder)) + "</h1><ul>"
                + string.Concat(folder.Children.Select(c => "<li>" + Esc(c.Name) + (c.IsFolder ? "/" : string.Empty) + "</li>")) + "</ul>");
        }

        void Download(HttpListenerContext context, string[] parts)
        {
            Account user;
            Item file = null;
            if (parts.Length == 2 && tokens.TryGetValue(parts[0], out user))
                file = Find(user, "file", parts[1]);
            if (file == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + file.Name + "\"");
            Send(context, "application/octet-stream", file.Data);
        }

        #endregion

        #region Upload

        /// <summary>
        /// A multipart/form-data upload of one or more files into the folder of the URL:
        /// data_upload replaces a file of the same name, data_overwrite needs one, and
        /// data_new_copy keeps it and adds a numbered copy.
        /// </summary>
        void Upload(HttpListenerContext context)
        {
            NameValueCollection p = HttpUtility.ParseQueryString(context.Request.Url.Query);
            Account user;
            string key = p["auth_token"] ?? p["Authorization"];
            if (string.IsNullOrEmpty(key) || !tokens.TryGetValue(key, out user))
            {
                SendXml(context, Response("not_logged_in", string.Empty));
                return;
            }
            string mode = p["request_type"];
            if (mode != "data_upload" && mode != "data_overwrite" && mode != "data_new_copy")
            {
                SendXml(context, Response("wrong_input_format", string.Empty));
                return;
            }
            List<KeyValuePair<string, byte[]>> files = ReadFiles(context.Request);
            if (files == null || files.Count == 0)
            {
                SendXml(context, Response("upload_no_files", string.Empty));
                return;
            }
            Item folder = Find(user, "folder", p["folder_id"]);
            var sb = new StringBuilder("<files>");
            bool failed = false;
            foreach (KeyValuePair<string, byte[]> upload in files)
            {
                string name = Path.GetFileName(upload.Key.Replace('\\', '/'));
                string error = null;
                Item file = null;
                if (folder == null)
                    error = "folder_not_found";
                else
                {
                    Item existing = folder.Children.FirstOrDefault(c => !c.IsFolder && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (existing == null && mode == "data_overwrite")
                        error = "file_not_found";
                    else if (existing != null && mode != "data_new_copy")
                    {
                        file = existing;
                        file.Data = upload.Value;
                        file.Updated = Now();
                    }
                    else
                    {
                        string copyName = name;
                        for (int n = 1; NameTaken(folder, copyName, null); n++)
                            copyName = Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name);
                        file = new Item { Id = nextId++, Name = copyName, Data = upload.Value, Parent = folder, Created = Now(), Updated = Now() };
                        folder.Children.Add(file);
                    }
                }
                failed |= error != null;
                sb.Append("<file").Append(Attr("file_name", file != null ? file.Name : name)).Append(Attr("id", file != null ? file.Id : 0))
                    .Append(Attr("folder_id", folder != null ? folder.Id : 0)).Append(Attr("shared", file != null && file.PublicName != null ? 1 : 0))
                    .Append(file != null && file.PublicName != null ? Attr("public_name", file.PublicName) : string.Empty)
                    .Append(error != null ? Attr("error", error) : string.Empty).Append("/>");
            }
            SendXml(context, Response(failed ? "upload_some_files_failed" : "upload_ok", sb.Append("</files>").ToString()));
        }

        /// <summary>
        /// The file parts (file name and content) of a multipart/form-data body, or null when the
        /// body is not one.
        /// </summary>
        static List<KeyValuePair<string, byte[]>> ReadFiles(HttpListenerRequest request)
        {
            string contentType = request.ContentType ?? string.Empty;
            int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (!contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || at < 0)
                return null;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(at + "boundary=".Length).Split(';')[0].Trim().Trim('"'));
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var files = new List<KeyValuePair<string, byte[]>>();
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int headersStart = start + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, headersStart);
                if (next < 0 || headersStart > body.Length)
                    break;
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
                if (headersEnd < 0 || headersEnd > next)
                    return null;
                string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                int dataStart = headersEnd + 4, dataEnd = next - 2;
                int nameAt = headers.IndexOf("filename=\"", StringComparison.OrdinalIgnoreCase);
                if (nameAt >= 0)
                {
                    int nameEnd = headers.IndexOf('"', nameAt + "filename=\"".Length);
                    if (nameEnd < 0)
                        return null;
                    string fileName = headers.Substring(nameAt + "filename=\"".Length, nameEnd - nameAt - "filename=\"".Length);
                    var data = new byte[Math.Max(0, dataEnd - dataStart)];
                    Buffer.BlockCopy(body, dataStart, data, 0, data.Length);
                    files.Add(new KeyValuePair<string, byte[]>(fileName, data));
                }
                start = next;
            }
            return files;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = Math.Max(0, from); i <= data.Length - pattern.Length; i++)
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
    }
}
