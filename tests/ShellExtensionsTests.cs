/*
 * Registers a column handler in the registry, calls it through its interface and unregisters it.
 * NameLengthColumn describes one column for index 0 and answers every other index with 1, and
 * gives each file the length of its name as an unsigned value. The test checks the key the
 * registration writes under the folder column handlers of ClassesRoot, then the handler's answers,
 * then that the key is gone after UnRegister.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Dranefen.ShellExtensions;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ShellExtensionsTests
    {
        /// <summary>
        /// A column handler as a library user writes it: one column holding the length of the file name.
        /// </summary>
        [Guid("6B1E3F52-9C0A-4D7E-8A51-2F4C3D9E7B10")]
        public class NameLengthColumn : ColumnProvider
        {
            public override int Initialize(LPCSHCOLUMNINIT psci) { return 0; }

            public override int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci)
            {
                // The out parameter must be assigned whatever the index; only the return value
                // tells whether the column exists: 0 for index 0 and 1 otherwise.
                psci = new SHCOLUMNINFO { vt = 19, cChars = 10, wszTitle = "Name length" };
                return dwIndex == 0 ? 0 : 1;
            }

            public override int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, out object pvarData)
            {
                // For "/photos/album.vac" the file name is album.vac, 9 characters; the cast makes
                // the boxed value a uint, so it equals the 9u expected below.
                pvarData = (uint)Path.GetFileName(pscd.wszFile).Length;
                return 0;
            }
        }

        [Fact]
        public void RegisterAnswerUnRegister()
        {
            // Mono keeps HKCR in files under MONO_REGISTRY_PATH, read at the first registry use.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            // The key is named by the class's Guid attribute in lower case, inside braces.
            var key = @"Folder\ShellEx\ColumnHandlers\{6b1e3f52-9c0a-4d7e-8a51-2f4c3d9e7b10}";

            ColumnProvider.Register(typeof(NameLengthColumn));
            using (var written = Registry.ClassesRoot.OpenSubKey(key))
                Assert.Equal("NameLengthColumn", written.GetValue(string.Empty));

            // The calls go through IColumnProvider, as the shell would make them.
            IColumnProvider provider = new NameLengthColumn();
            SHCOLUMNINFO info;
            Assert.Equal(0, provider.GetColumnInfo(0, out info));
            Assert.Equal("Name length", info.wszTitle);
            Assert.Equal(1, provider.GetColumnInfo(1, out info));
            object value;
            Assert.Equal(0, provider.GetItemData(new LPCSHCOLUMNID(), new LPCSHCOLUMNDATA { wszFile = "/photos/album.vac" }, out value));
            Assert.Equal(9u, value);

            ColumnProvider.UnRegister(typeof(NameLengthColumn));
            // OpenSubKey gives null once UnRegister has removed the key.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(key));
        }
    }
}
