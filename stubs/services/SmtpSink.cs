// Stand-in for an SMTP server (the mail accounts of part 005's e-mail job): listens on 127.0.0.1,
// port SMTP_SINK_PORT (2525 when unset), takes any sign-in (AUTH LOGIN or PLAIN) and keeps each
// message it receives, as sent, in <data folder>/mail/<n>.eml. GET /smtp/messages lists the kept
// files, one name a line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
    public class SmtpSink
    {
        public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("SMTP_SINK_PORT") ?? "2525");

        readonly string mailFolder;
        readonly object sync = new object();

        public SmtpSink(string dataFolder)
        {
            this.mailFolder = Path.Combine(dataFolder, "mail");
            Directory.CreateDirectory(this.mailFolder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Converse(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public bool Handle(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath != "/smtp/messages")
                return false;
            StringBuilder list = new StringBuilder();
            foreach (string file in Directory.GetFiles(this.mailFolder, "*.eml"))
                list.AppendLine(Path.GetFileName(file));
            byte[] bytes = Encoding.UTF8.GetBytes(list.ToString());
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            return true;
        }

        void Converse(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 127.0.0.1 SMTP sink ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    switch (command)
                    {
                        case "EHLO":
                            writer.WriteLine("250-127.0.0.1");
                            writer.WriteLine("250 AUTH LOGIN PLAIN");
                            break;
                        case "AUTH":
                            // LOGIN asks for the user name and the password; PLAIN may bring both
                            // on the line or on the next one.
                            string[] parts = line.Split(' ');
                            if (parts.Length > 1 && parts[1].ToUpperInvariant() == "LOGIN")
                            {
                                writer.WriteLine("334 VXNlcm5hbWU6");
                                reader.ReadLine();
                                writer.WriteLine("334 UGFzc3dvcmQ6");
                                reader.ReadLine();
                            }
                            else if (parts.Length == 2)
                            {
                                writer.WriteLine("334 ");
                                reader.ReadLine();
                            }
                            writer.WriteLine("235 Authentication successful");
                            break;
                        // DATA is taken even when no MAIL or RCPT came before it, whereas RFC 5321
                        // has a server answer 503 (bad sequence of commands) there.
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            StringBuilder message = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            Keep(message.ToString());
                            writer.WriteLine("250 OK: message kept");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        case "HELO":
                        // These get 250 whatever their arguments, so a MAIL or RCPT with an
                        // address that cannot be parsed is accepted, where a real server answers
                        // 501.
                        case "MAIL":
                        case "RCPT":
                        case "RSET":
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        void Keep(string message)
        {
            lock (this.sync)
            {
                string name = Directory.GetFiles(this.mailFolder, "*.eml").Length.ToString("00000") + ".eml";
                File.WriteAllText(Path.Combine(this.mailFolder, name), message);
            }
        }
    }
}
