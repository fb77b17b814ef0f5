// Stand-in for the hosts these machines lack, started by stubs/start and by the tests:
//   StandIns install <install folder> [<install date yyyy-MM-dd>]
//       writes what the program's installer writes to the registry (Mono's file registry here), once:
//       values already there stay, unless a date is given;
//   StandIns serve <port> <data folder>
//       answers, on 127.0.0.1, the web services the program calls. Each class of this assembly with a
//       method "bool Handle(HttpListenerContext)" (and a constructor taking the data folder, or none)
//       is offered every request in turn; the first that takes it answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using Microsoft.Win32;

namespace StandIns
{
    public static class Program
    {
        public const string Product = "Visions Album Creator";

        public static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "install")
            {
                Install(args[1], args.Length > 2 ? DateTime.ParseExact(args[2], "yyyy-MM-dd", CultureInfo.InvariantCulture) : DateTime.Now, args.Length == 2);
                return 0;
            }
            if (args.Length >= 3 && args[0] == "serve")
            {
                Serve(int.Parse(args[1]), args[2]);
                return 0;
            }
            Console.Error.WriteLine("usage: StandIns install <folder> [<yyyy-MM-dd>] | serve <port> <data folder>");
            return 2;
        }

        /// <summary>
        /// The installer's registry values: HKLM\SOFTWARE\Dranefen\&lt;product without spaces&gt; names the active
        /// version, whose key holds the install folder, release stage, version and install date. With keepWritten,
        /// a value that is there already stays as it is.
        /// </summary>
        public static void Install(string installLocation, DateTime installDate, bool keepWritten = false)
        {
            string version = typeof(Program).Assembly.GetName().Version.ToString();
            string productKey = @"SOFTWARE\Dranefen\" + Product.Replace(" ", string.Empty);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(productKey))
                Write(key, "ActiveVersion", version, keepWritten);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(productKey + @"\" + version))
            {
                Write(key, "InstallLocation", installLocation, keepWritten);
                Write(key, "ProductStage", "Final", keepWritten);
                Write(key, "VersionNumber", version, keepWritten);
                Write(key, "InstallDate", EncodeInstallDate(installDate), keepWritten);
            }
        }

        static void Write(RegistryKey key, string name, string value, bool keepWritten)
        {
            if (!keepWritten || key.GetValue(name) == null)
                key.SetValue(name, value);
        }

        /// <summary>
        /// The install date as the program reads it: a text whose day, month, year, hour, minute and second
        /// stand at fixed places, every character raised by the code of '1'.
        /// </summary>
        static string EncodeInstallDate(DateTime date)
        {
            string plain = string.Format(CultureInfo.InvariantCulture, "00000000{0:00}000{1:00}00000{2:0000}000000{3:00}0000000{4:00}00000000{5:00}",
                date.Day, date.Month, date.Year, date.Hour, date.Minute, date.Second);
            return new string(plain.Select(c => (char)(c + '1')).ToArray());
        }

        public static void Serve(int port, string dataFolder)
        {
            var handlers = new List<Func<HttpListenerContext, bool>>();
            foreach (Type type in typeof(Program).Assembly.GetTypes())
            {
                MethodInfo handle = type.GetMethod("Handle", new[] { typeof(HttpListenerContext) });
                if (type.IsAbstract || handle == null || handle.ReturnType != typeof(bool))
                    continue;
                ConstructorInfo withFolder = type.GetConstructor(new[] { typeof(string) });
                object handler = withFolder != null ? withFolder.Invoke(new object[] { dataFolder }) : Activator.CreateInstance(type);
                handlers.Add(context => (bool)handle.Invoke(handler, new object[] { context }));
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    if (!handlers.Any(h => h(context)))
                        context.Response.StatusCode = 404;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
