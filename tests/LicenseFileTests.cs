/*
 * Checks loading and saving of the licence ledger, with each test inside MachineFolders so the
 * real folders are untouched. A saved empty ledger loads back clean. A ten-byte main licence file
 * is refused with FileReadException. The same broken file in the alternative tool's folder only
 * sets a warning. Without initialisation, loading fails because the data folder is missing.
 */
using System;
using System.IO;
using CaltaTor.MicomTool.License.Messaging;
using Xunit;

namespace CaltaTor.MicomTool.License.Tests
{
    public class LicenseFileTests
    {
        [Fact]
        public void SavedLedgerLoadsBack()
        {
            using (new MachineFolders())
            {
                LicenseLibrary.InitializeLicenseManager();

                // Saving an empty ledger must create License4.dat in the data folder.
                new LicenseLedger().SaveLicenseLedger();
                LicenseLedger ledger = LicenseLedger.LoadLicenseLedger();

                Assert.True(File.Exists(Path.Combine(MachineFolders.DataFolder, "License4.dat")));
                // After loading, the ledger has no warning, no keys and no pending changes.
                Assert.Null(ledger.WarningOfFileLoading);
                Assert.Empty(ledger.Keys);
                Assert.False(ledger.IsModified);
            }
        }

        [Fact]
        public void LicenseFileShorterThanItsHeaderIsRefused()
        {
            using (new MachineFolders())
            {
                LicenseLibrary.InitializeLicenseManager();
                string file = Path.Combine(MachineFolders.DataFolder, "License.dat");
                // Ten zero bytes, which the test's name says are shorter than the file header.
                File.WriteAllBytes(file, new byte[10]);

                var exception = Assert.Throws<FileReadException>(() => LicenseLedger.LoadLicenseLedger());

                Assert.Equal(file, exception.FilePath);
                // The path fills the first placeholder and the second is filled with an empty
                // string.
                Assert.Equal(string.Format(LibraryMessageNumbers.LoadLicenseInvalidData, file, ""), exception.MessageBody);
            }
        }

        [Fact]
        public void BrokenAlternativeLicenseFileIsAWarningWhileTheMainFolderLoads()
        {
            using (new MachineFolders())
            {
                LicenseLibrary.InitializeLicenseManager();
                // Sets up the alternative tool's data folder and a guid file holding a fresh id
                // next to the main folder.
                Directory.CreateDirectory(MachineFolders.AlternativeDataFolder);
                Directory.CreateDirectory(Path.GetDirectoryName(MachineFolders.AlternativeGuidFile));
                File.WriteAllText(MachineFolders.AlternativeGuidFile, Guid.NewGuid().ToString());
                string file = Path.Combine(MachineFolders.AlternativeDataFolder, "License.dat");
                File.WriteAllBytes(file, new byte[10]);

                // Unlike the main file, a broken alternative file does not throw.
                LicenseLedger ledger = LicenseLedger.LoadLicenseLedger();

                // The warning uses the read-failure message, not the invalid-data message used for
                // the main folder.
                Assert.Equal(string.Format(LibraryMessageNumbers.LoadLicenseFailedToReadFile, file), ledger.WarningOfFileLoading.MessageBody);
            }
        }

        [Fact]
        public void WithoutDataFoldersLoadingFails()
        {
            using (new MachineFolders())
            {
                // InitializeLicenseManager is not called, so the data folder does not exist.
                var exception = Assert.Throws<DirectoryNotFoundException>(() => LicenseLedger.LoadLicenseLedger());

                // The exception's message is the resource text unchanged, with no path filled in.
                Assert.Equal(LibraryMessageNumbers.LaunchDataDirectoryNotFound, exception.Message);
            }
        }
    }
}
