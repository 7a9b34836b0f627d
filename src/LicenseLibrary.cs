/*
 * Static entry point for license queries and for the license manager dialog. Registered licenses
 * load lazily from the ledger on first use. They are reloaded when the dialog opens, and again on
 * reactivation if the ledger reports a change. OpenLicenseManager wires GuiController events to
 * private handlers that validate, add, describe and remove keys, saving the ledger after each add
 * or remove. InitializeLicenseManager prepares the machine GUID file and data directory ahead of
 * time and ignores failures there.
 */
using System;
using System.Collections.Generic;

namespace CaltaTor.MicomTool.License
{
    public static class LicenseLibrary
    {
        #region Properties
        private static LicenseLedger registeredLicenses;
        /// <summary>
        /// Guid.Empty here means not yet loaded.
        /// </summary>
        private static Guid pcId = Guid.Empty;
        private static Guid pcIdForAltenativeTool = Guid.Empty;

        public static IEnumerable<string> LicenseKeys
        {
            get { return RegisteredLicenses.Keys; }
        }

        /// <summary>
        /// Reads the machine id from the GUID file on first success and caches it. A missing,
        /// unreadable or malformed file leaves Guid.Empty, so the file is tried again on the next
        /// call.
        /// </summary>
        internal static Guid PcId
        {
            get
            {
                if (pcId == Guid.Empty && System.IO.File.Exists(guidFilePath))
                {
                    try { pcId = new Guid(System.IO.File.ReadAllText(guidFilePath)); }
                    catch (Exception) { pcId = new Guid(); }
                }
                return pcId;
            }
        }

        /// <summary>
        /// Same lazy read as PcId, for the second GUID file; nothing in this class creates that
        /// file.
        /// </summary>
        internal static Guid PcIdForAltenativeTool
        {
            get
            {
                if (pcIdForAltenativeTool == Guid.Empty && System.IO.File.Exists(guidFilePathForAltenativeTool))
                {
                    try { pcIdForAltenativeTool = new Guid(System.IO.File.ReadAllText(guidFilePathForAltenativeTool)); }
                    catch (Exception) { pcIdForAltenativeTool = new Guid(); }
                }
                return pcIdForAltenativeTool;
            }
        }

        /// <summary>
        /// On first access, a FileReadException or a missing directory gives an empty ledger. Other
        /// exceptions propagate and leave the ledger unloaded.
        /// </summary>
        internal static LicenseLedger RegisteredLicenses
        {
            get
            {
                if (registeredLicenses == null)
                {
                    try { registeredLicenses = LicenseLedger.LoadLicenseLedger(); }
                    catch (FileReadException) { registeredLicenses = new LicenseLedger(); }
                    catch (System.IO.DirectoryNotFoundException) { registeredLicenses = new LicenseLedger(); }
                }
                return registeredLicenses;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Both paths sit under the common program files folder and are resolved once, when the
        /// class is first used.
        /// </summary>
        private static readonly string guidFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "CaltaTor CubeSuite+\\GUID"));
        private static readonly string guidFilePathForAltenativeTool = System.IO.Path.GetFullPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "CaltaTor e2studio\\GUID"));

        /// <summary>
        /// Creates the directory and writes a new random GUID only when missing, so an existing
        /// machine id is never overwritten.
        /// </summary>
        private static void createGuidFile()
        {
            string directoryPath = System.IO.Path.GetDirectoryName(guidFilePath);

            if (!System.IO.Directory.Exists(directoryPath)) 
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }

            if (!System.IO.File.Exists(guidFilePath))
            {
                System.IO.File.WriteAllText(guidFilePath, Guid.NewGuid().ToString());
            }
        }

        /// <summary>
        /// Only the first GUID file is created here; IO, permission, platform and security errors
        /// are swallowed and not retried.
        /// </summary>
        public static void InitializeLicenseManager()
        {
            try
            {
                createGuidFile();

                LicenseLedger.CreateDataDirectory();
            }
            catch (System.IO.IOException)
            {
                // do nothing because error handling will perform when loading a license file
            }
            catch (UnauthorizedAccessException)
            {
                // do nothing because error handling will perform when loading a license file
            }
            catch (PlatformNotSupportedException)
            {
                // do nothing because error handling will perform when loading a license file
            }
            catch (System.Security.SecurityException)
            {
                // do nothing because error handling will perform when loading a license file
            }
        }

        /// <summary>
        /// Subscribes the four handlers, then reloads the ledger from disk, replacing any cached
        /// copy. A read failure shows an empty list, while a missing data directory shows an error
        /// and no list.
        /// </summary>
        public static void OpenLicenseManager()
        {
            using (var guiController = new Gui.GuiController())
            {
                guiController.Activated += checkLicenseFile;
                guiController.LicenseKeySubmitted += checkLicenseKey;
                guiController.LicenseKeySelected += setLicenseKeyDetail;
                guiController.LicenseKeyRemoved += removeLicenseKey;

                try
                {
                    registeredLicenses = LicenseLedger.LoadLicenseLedger();

                    if (registeredLicenses.WarningOfFileLoading != null)
                    {
                        Gui.GuiController.ShowWarning(registeredLicenses.WarningOfFileLoading.MessageBody, registeredLicenses.WarningOfFileLoading.MessageTitle);
                    }

                    guiController.ShowLicenseKeys(RegisteredLicenses.Names);
                }
                catch (FileReadException)
                {
                    guiController.ShowLicenseKeys(null);
                }
                catch(System.IO.DirectoryNotFoundException)
                {
                    Gui.GuiController.ShowError(Messaging.LibraryMessage.GetMessageBody("LaunchDataDirectoryNotFound"), Messaging.LibraryMessage.GetMessageTitle("LaunchDataDirectoryNotFound"));
                }
            }
        }

        /// <summary>
        /// Marked obsolete as an error, so callers no longer compile. It checks Standard, then
        /// Standard2, then Free and returns the first held; Advanced is never queried.
        /// </summary>
        [Obsolete("use LicenseLibrary.HasLicense(TargetTool, CompliantDevice, LicenseType)", true)]
        public static LicenseType GetLicense(TargetTool tool, CompliantDevice device)
        {
            if (RegisteredLicenses.HasLicense(tool, device, LicenseType.Standard))
            {
                return LicenseType.Standard;
            }
            else if (RegisteredLicenses.HasLicense(tool, device, LicenseType.Standard2))
            {
                return LicenseType.Standard2;
            }
            else if (RegisteredLicenses.HasLicense(tool, device, LicenseType.Free))
            {
                return LicenseType.Free;
            }
            else
            {
                return LicenseType.None;
            }
        }

        public static Boolean HasLicense(TargetTool tool, CompliantDevice device, LicenseType type)
        {
            return RegisteredLicenses.HasLicense(tool, device, type);
        }

        /// <summary>
        /// Any names no single device, so it switches to listing every license for the tool.
        /// </summary>
        public static IEnumerable<string> GetLicenseStrings(TargetTool tool, CompliantDevice device)
        {
            if (device == CompliantDevice.Any)
            {
                return RegisteredLicenses.GetLicenseNames(tool);
            }
            else
            {
                return RegisteredLicenses.GetLicenseNames(tool, device);
            }
        }

        /// <summary>
        /// Both overloads return true for any input.
        /// </summary>
        public static Boolean CanUpdate()
        {
            return true;
        }

        public static Boolean CanUpdate(TargetTool tool)
        {
            return true;
        }

        /// <summary>
        /// Runs on each dialog activation and reloads only when the ledger reports a change,
        /// refreshing the list with ResetLicenseKeys; sender must be the GuiController.
        /// </summary>
        private static void checkLicenseFile(object sender, EventArgs e)
        {
            if (RegisteredLicenses.IsModified)
            {
                var guiController = sender as Gui.GuiController;

                try
                {
                    registeredLicenses = LicenseLedger.LoadLicenseLedger();

                    if (registeredLicenses.WarningOfFileLoading != null)
                    {
                        Gui.GuiController.ShowWarning(registeredLicenses.WarningOfFileLoading.MessageBody, registeredLicenses.WarningOfFileLoading.MessageTitle);
                    }

                    guiController.ResetLicenseKeys(RegisteredLicenses.Names);
                }
                catch (FileReadException)
                {
                    guiController.ResetLicenseKeys(null);
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    Gui.GuiController.ShowError(Messaging.LibraryMessage.GetMessageBody("LaunchDataDirectoryNotFound"), Messaging.LibraryMessage.GetMessageTitle("LaunchDataDirectoryNotFound"));
                }
            }
        }

        /// <summary>
        /// Accepts a key only if it parses and is for MicomTool, so FloatingMicomTool keys are
        /// refused here. Duplicates are found by name through the indexer, which yields null for an
        /// unregistered name.
        /// </summary>
        private static void checkLicenseKey(object sender, Gui.SubmitLicenseKeyEventArgs e)
        {
            var guiController = sender as Gui.GuiController;
            AbstractLicenseBase license;

            if (!AbstractLicenseBase.TryParse(e.LicenseKey, out license) || license.Tool != TargetTool.MicomTool)
            {
                Gui.GuiController.ShowError(Messaging.LibraryMessage.GetMessageBody("AddLicenseInvalidKey"), Messaging.LibraryMessage.GetMessageTitle("AddLicenseInvalidKey"));
                return;
            }

            if (RegisteredLicenses[license.Name] != null)
            {
                Gui.GuiController.ShowError(Messaging.LibraryMessage.GetMessageBody("AddLicenseAlreadyRegistered", new string[] { license.Name }), Messaging.LibraryMessage.GetMessageTitle("AddLicenseAlreadyRegistered"));
                return;
            }

            // The key is added in memory and to the list before saving; a save failure is only
            // reported, and the key stays added and the entry is still cleared.
            RegisteredLicenses.Add(license);
            guiController.AddLicenseKey(license.Name);

            try { RegisteredLicenses.SaveLicenseLedger(); }
            catch (FileModifyException exception) { Gui.GuiController.ShowError(exception.MessageBody, exception.MessageTitle); }

            e.ClearLicenseKey = true;
        }

        /// <summary>
        /// Expects e.Name to name a registered license.
        /// </summary>
        private static void setLicenseKeyDetail(object sender, Gui.SelectLicenseKeyEventArgs e)
        {
            e.Detail = RegisteredLicenses[e.Name].Detail;
        }

        /// <summary>
        /// Removes the entry from memory and from the list first, then saves; a save failure is
        /// reported without restoring the entry.
        /// </summary>
        private static void removeLicenseKey(object sender, Gui.RemoveLicenseKeyEventArgs e)
        {
            var guiController = sender as Gui.GuiController;

            RegisteredLicenses.Remove(RegisteredLicenses[e.Name]);
            guiController.RemoveLicenseKey(e.Name);

            try { RegisteredLicenses.SaveLicenseLedger(); }
            catch (FileModifyException exception) { Gui.GuiController.ShowError(exception.MessageBody, exception.MessageTitle); }
        }
        #endregion
    }
}
