/*
 * Keeps each test away from the machine's licence folders. Private static fields of LicenseLedger
 * and LicenseLibrary, read by reflection, give the data folders and guid files. Their parent
 * directories are renamed with ".saved" on construction and restored on disposal. The library's
 * cached ledger and ids are reset at both points.
 */
using System;
using System.IO;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CaltaTor.MicomTool.License.Tests
{
    // Moves the library's machine folders aside for one test and clears the library's cached ledger and
    // machine ids; when disposed, removes what the test made and puts the folders back.
    sealed class MachineFolders : IDisposable
    {
        /// <summary>
        /// Read once by reflection; if a field is renamed, GetField returns null and the type fails
        /// to initialise.
        /// </summary>
        internal static readonly string DataFolder = path(typeof(LicenseLedger), "dataFolderPath");
        internal static readonly string AlternativeDataFolder = path(typeof(LicenseLedger), "dataFolderPathForAltenativeTool");
        internal static readonly string AlternativeGuidFile = path(typeof(LicenseLibrary), "guidFilePathForAltenativeTool");

        private static readonly string[] roots =
        {
            Path.GetDirectoryName(DataFolder),
            Path.GetDirectoryName(AlternativeDataFolder),
            Path.GetDirectoryName(path(typeof(LicenseLibrary), "guidFilePath")),
            Path.GetDirectoryName(AlternativeGuidFile),
        };

        internal MachineFolders()
        {
            foreach (string root in roots)
            {
                if (Directory.Exists(root))
                {
                    // If a ".saved" directory is left over from an interrupted run, Directory.Move
                    // throws and the test does not start.
                    Directory.Move(root, root + ".saved");
                }
            }
            // Clears state so the library does not reuse a ledger or ids loaded by an earlier
            // test.
            clearCache();
        }

        public void Dispose()
        {
            foreach (string root in roots)
            {
                if (Directory.Exists(root))
                {
                    // Recursively removes everything the test created under the root.
                    Directory.Delete(root, true);
                }
                // Roots that did not exist before the test are only removed, not restored.
                if (Directory.Exists(root + ".saved"))
                {
                    Directory.Move(root + ".saved", root);
                }
            }
            clearCache();
        }

        private static string path(Type type, string field)
        {
            return (string)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static void clearCache()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(LicenseLibrary).GetField("registeredLicenses", flags).SetValue(null, null);
            // Both machine ids are reset to Guid.Empty.
            typeof(LicenseLibrary).GetField("pcId", flags).SetValue(null, Guid.Empty);
            typeof(LicenseLibrary).GetField("pcIdForAltenativeTool", flags).SetValue(null, Guid.Empty);
        }
    }
}
