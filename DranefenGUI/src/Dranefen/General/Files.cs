using System;
using System.Collections.Generic;
using System.IO;

namespace Dranefen.General
{
	/// <summary>
	/// File system listing helpers.
	/// </summary>
	public static class Files
	{
		/// <summary>
		/// Lists the files of a folder that match any of the patterns (each may hold several
		/// patterns separated by ';'), in the order found, each file once. A null pattern list
		/// matches every file; a path that is no folder gives an empty list.
		/// </summary>
		public static List<string> ListFilesRaw(string path, string[] patterns, SearchOption searchOption)
		{
			List<string> files = new List<string>();
			if (!Directory.Exists(path))
				return files;

			Dictionary<string, bool> found = new Dictionary<string, bool>();
			foreach (string patternList in patterns ?? new string[] { "*" })
			{
				foreach (string pattern in patternList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					foreach (string file in Directory.GetFiles(path, pattern.Trim(), searchOption))
					{
						if (!found.ContainsKey(file))
						{
							found.Add(file, true);
							files.Add(file);
						}
					}
				}
			}
			return files;
		}

		/// <summary>
		/// Gets the full paths of the operating system's own folders (Windows, system, program
		/// files), each once, for searches to skip.
		/// </summary>
		public static IEnumerable<string> SystemFolders
		{
			get
			{
				List<string> folders = new List<string>();
				foreach (Environment.SpecialFolder folder in new Environment.SpecialFolder[] {
					Environment.SpecialFolder.Windows,
					Environment.SpecialFolder.System,
					Environment.SpecialFolder.SystemX86,
					Environment.SpecialFolder.ProgramFiles,
					Environment.SpecialFolder.ProgramFilesX86,
					Environment.SpecialFolder.CommonProgramFiles,
					Environment.SpecialFolder.CommonProgramFilesX86 })
				{
					string path = Environment.GetFolderPath(folder);
					if (!string.IsNullOrEmpty(path) && !folders.Contains(path))
						folders.Add(path);
				}
				return folders;
			}
		}

		/// <summary>
		/// Reads a list file (one path a line, as the shell hands several files to the program);
		/// blank lines are skipped. A missing file gives null.
		/// </summary>
		public static string[] LoadListFromTemp(string listFile)
		{
			if (!File.Exists(listFile))
				return null;
			List<string> files = new List<string>();
			foreach (string line in File.ReadAllLines(listFile))
				if (line.Trim().Length > 0)
					files.Add(line.Trim());
			return files.ToArray();
		}
	}
}
