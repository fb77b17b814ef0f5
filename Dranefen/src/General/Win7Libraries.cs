/*
 * Lists Windows 7 libraries by reading library description files under the user's application data
 * folder, producing one Win7Library per file, named after the file without its extension. Each
 * file is parsed as XML, and the text of each matching element becomes one folder entry. An entry
 * with a known-folder prefix is turned into a real path.
 */
namespace Dranefen.General
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    /// <summary>Provides simple wrapper for setting Win7 libraries.</summary>
    static public class Win7Libraries
    {
        /// <summary>Gets the list of all Windows 7 libraries.</summary>
        /// <returns>List of all Windows 7 libraries.</returns>
        /// <exception cref="System.Exception">System is not Windows 7.</exception>
        public static List<Win7Library> GetLibraries()
        {
            if (!WINAPI.RunningOnWin7)
            {
                throw new System.Exception(d.bn(567529446));
            }

            string filter = d.bn(567529418);
            string pattern = string.Format(d.bn(567529407), System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            List<Win7Library> libraries = new List<Win7Library>();

            string[] files = Directory.GetFiles(pattern, filter, System.IO.SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                Win7Library wl = new Win7Library();
                wl.Name = Path.GetFileNameWithoutExtension(file);

                List<string> allFolders = new List<string>();
                System.Xml.XmlDocument doc = new XmlDocument();
                // A null resolver keeps the load from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(file);
                System.Xml.XmlNodeList nodes = doc.GetElementsByTagName(d.bn(567529360));
                foreach (System.Xml.XmlNode node in nodes)
                {
                    allFolders.Add(ResolveFolder(node.InnerText));
                }

                wl.Folders = allFolders.ToArray();
                libraries.Add(wl);
            }
            return libraries;
        }

        static string ResolveFolder(string folder)
        {
            if (folder.StartsWith(d.bn(567529358)))
            {
                // The text after the first 12 characters must parse as a Guid. Otherwise the
                // constructor throws FormatException and the whole listing fails.
                return WINAPI.getpathKnown(new System.Guid(folder.Substring(12)));
            }
            return folder;
        }
    }
}
