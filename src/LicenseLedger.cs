/*
 * Keeps the purchased license keys in memory and stores them as encrypted data files in two shared
 * application-data folders, each paired with its own PC id. LoadLicenseLedger reads four files
 * from each folder, merges and de-duplicates their key lines, and parses them into license
 * objects. It also records the newest file write time, which IsModified later compares with the
 * disk. SaveLicenseLedger sorts the licenses by device family into the same four files and writes
 * them to both folders. Each file is a plaintext header of five 32-byte flag entries followed by
 * the key lines, encrypted with Rijndael.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using CaltaTor.MicomTool.License.Messaging;

namespace CaltaTor.MicomTool.License
{
    /// <summary>購入ライセンスを管理するクラスです。</summary>
    [Guid("A6486445-2B2D-45fc-8AC8-53AFE01A56E2")]
    internal class LicenseLedger
    {
        /// <summary>
        /// Size of the plaintext header at the start of every data file: five entries of 32 bytes,
        /// 160 bytes in all. The loader skips exactly this many bytes, so saveLicense must always
        /// write five entries.
        /// </summary>
        private const int LINKER_LICENSE_DATA_LENGTH                        =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 5    ;
        /// <summary>
        /// Length of the random half of a header entry, 16 bytes, the size of a Guid. The loader
        /// also uses it as the block size that the encrypted part must be a multiple of.
        /// </summary>
        private const int LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH   =                        16         ;
        /// <summary>
        /// One header entry: 16 random bytes followed by 16 more bytes, 32 in all.
        /// </summary>
        private const int LINKER_DEVICE_LICENSE_DATA_LENGTH                 = LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH  +  16    ;
        /// <summary>
        /// Start of each of the five header entries: 0, 32, 64, 96 and 128.
        /// </summary>
        private const int LINKER_LICENSE_DATA_OFFSET_1                      =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 0    ;
        private const int LINKER_LICENSE_DATA_OFFSET_2                      =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 1    ;
        private const int LINKER_LICENSE_DATA_OFFSET_3                      =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 2    ;
        private const int LINKER_LICENSE_DATA_OFFSET_4                      =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 3    ;
        private const int LINKER_LICENSE_DATA_OFFSET_5                      =     0 + LINKER_DEVICE_LICENSE_DATA_LENGTH * 4    ;
        /// <summary>
        /// The four data files. Each folder holds its own copy of all four, and the loader reads
        /// them in this order.
        /// </summary>
        private const string DATA_FILE_NAME_1 = "License.dat";
        private const string DATA_FILE_NAME_2 = "License2.dat";
        private const string DATA_FILE_NAME_3 = "License3.dat";
        private const string DATA_FILE_NAME_4 = "License4.dat";

        /// <summary>ライセンスファイル用フォルダへのファイルバスを表します。</summary>
        private static readonly string dataFolderPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"CaltaTor CubeSuite+\LicenseInfo");

        /// <summary>別ツール用ライセンスファイル用フォルダへのファイルバスを表します。</summary>
        private static readonly string dataFolderPathForAltenativeTool =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"CaltaTor e2studio\LicenseInfo");

        /// <summary>
        /// Newest write time among the eight data files as seen at the last load or successful
        /// save. IsModified compares it with the disk.
        /// </summary>
        private DateTime lastModified;

        /// <summary>購入ライセンスのリストを表します。</summary>
        private List<AbstractLicenseBase> licenseList = new List<AbstractLicenseBase>();

        /// <summary>LicenseLedger の新しいインスタンスを初期化します。</summary>
        internal LicenseLedger()
        {
        }

        /// <summary>このコレクション内のキーを含むコレクションを取得します。</summary>
        /// <value>このコレクション内のキーを含むコレクションが返ります。</value>
        internal IEnumerable<string> Keys
        {
            // Deferred iterator over the keys in list order. Changing the list while it is being
            // enumerated makes the list enumerator throw.
            get
            {
                foreach (AbstractLicenseBase l in this.licenseList)
                {
                    yield return l.Key;
                }
            }
        }

        /// <summary>このコレクション内の名前を含むコレクションを取得します。</summary>
        /// <value>このコレクション内の名前を含むコレクションが返ります。</value>
        internal IEnumerable<string> Names
        {
            // Yields names lazily in list order. Names are not de-duplicated.
            get
            {
                foreach (AbstractLicenseBase l in this.licenseList)
                {
                    yield return l.Name;
                }
            }
        }

        /// <summary>このコレクション内の値を含むコレクションを取得します。</summary>
        /// <value>このコレクション内の値を含むコレクションが返ります。</value>
        internal IEnumerable<AbstractLicenseBase> Values
        {
            get
            {
                // Returns the live internal list rather than a copy, so later Add and Remove calls
                // show up in it, and enumerating it while changing the ledger throws.
                return this.licenseList;
            }
        }

        /// <summary>呼ばれた時のこのインスタンスと現在の内容が異なっているかどうかを示す値を取得します。</summary>
        /// <value>呼ばれた時のこのインスタンスと現在の内容が異なっていれば true、そうでなければ false が返ります。</value>
        internal bool IsModified
        {
            // Reads file times from disk on every call. It is true when any of the eight files was
            // written after the last load or save, or when reading the times now fails and
            // MinValue comes back while a real time was stored.
            get { return this.lastModified != getLastModified(); }
        }

        /// <summary>LoadLicenseLedger メソッドで読み込めなかった情報を取得または設定します。</summary>
        /// <value>LoadLicenseLedger メソッドで読み込めなかったデータがあれば FileReadException のインスタンスを、読み込めなかった情報がなければ null が返ります。</value>
        internal FileReadException WarningOfFileLoading { get; set; }

        /// <summary>指定した名前の購入ライセンスを取得します。</summary>
        /// <param name="index">取得したい購入ライセンスの名前を指定します。</param>
        /// <returns>指定した名前の購入ライセンスが返ります。見つからなければ null が返ります。</returns>
        internal AbstractLicenseBase this[string index]
        {
            // List.Find returns the first license whose Name equals index, or null when none does.
            get { return this.licenseList.Find(l => l.Name == index); }
        }

        /// <summary>データファイルを読み込むフォルダを作成します。</summary>
        internal static void CreateDataDirectory()
        {
            // Creates only the primary folder. The alternative folder is never created here, so
            // loads and saves for it are skipped until it exists.
            if (!Directory.Exists(dataFolderPath))
            {
                Directory.CreateDirectory(dataFolderPath);
            }

            // データファイルフォルダの変更アクセス権を、
            // 認証済みユーザに付与する
            DirectoryInfo directoryInfo = new DirectoryInfo(dataFolderPath);
            // Reading and writing the ACL can throw, for example when the caller lacks rights to
            // change permissions. Nothing here catches that.
            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
            // Grants Modify to every authenticated user, inherited by subfolders and files, so any
            // signed-in account on the machine can rewrite the data files saved there.
            directorySecurity.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow));
            // The rule takes effect only once the changed security object is written back to the
            // directory.
            directoryInfo.SetAccessControl(directorySecurity);
        }

        /// <summary>購入ライセンスを表す LicenseLedger クラスの new インスタンスを初期化します。</summary>
        /// <returns>購入ライセンスを含む LicenseLedger クラスの新しいインスタンスが返ります。</returns>
        internal static LicenseLedger LoadLicenseLedger()
        {
            LicenseLedger ret = new LicenseLedger();
            List<string> licenseKeys = null;

            // Each folder's result ends in one of three states: a key collection, a caught
            // FileReadException, or neither. Neither happens when loadLicenseFiles returns null
            // because the PC id is empty or the folder is missing.
            Collection<string> licenseKeys1 = null;
            Collection<string> licenseKeys2 = null;
            FileReadException exception1 = null;
            FileReadException exception2 = null;
            try
            {
                // Primary folder, read with the primary PC id. A failure here is kept so that the
                // second folder is still tried.
                licenseKeys1 = ret.loadLicenseFiles(dataFolderPath, LicenseLibrary.PcId);
            }
            catch (FileReadException e)
            {
                exception1 = e;
            }
            try
            {
                licenseKeys2 = ret.loadLicenseFiles(dataFolderPathForAltenativeTool, LicenseLibrary.PcIdForAltenativeTool);
            }
            catch (FileReadException e)
            {
                exception2 = e;
            }
            // Keys from any folder that could be read are used. A read failure in one folder
            // becomes WarningOfFileLoading only when the other folder supplied keys. When no
            // folder supplied keys, the second folder's exception is thrown first, then the
            // first's, and with both folders absent a DirectoryNotFoundException is thrown.
            // Example: primary read fine and alternative threw, so primary keys are kept and the
            // warning wraps the alternative exception.
            if (licenseKeys1 != null)
            {
                if (licenseKeys2 != null)
                {
                    licenseKeys = new List<string>(licenseKeys1);
                    licenseKeys.AddRange(licenseKeys2);
                    ret.WarningOfFileLoading = null;
                }
                else
                {
                    if (exception2 != null)
                    {
                        licenseKeys = new List<string>(licenseKeys1);
                        ret.WarningOfFileLoading = null;
                        // Wraps the second folder's failure, with its file path, as a warning
                        // instead of failing the load.
                        ret.WarningOfFileLoading = new FileReadException("LoadLicenseFailedToReadFile", exception2.FilePath, exception2);
                    }
                    else
                    {
                        licenseKeys = new List<string>(licenseKeys1);
                        ret.WarningOfFileLoading = null;
                    }
                }
            }
            else if (exception1 != null)
            {
                if (licenseKeys2 != null)
                {
                    licenseKeys = new List<string>(licenseKeys2);
                    // The primary folder failed but the alternative one supplied keys, so the
                    // primary failure is only reported as a warning.
                    ret.WarningOfFileLoading = new FileReadException("LoadLicenseFailedToReadFile", exception1.FilePath, exception1);
                }
                else
                {
                    if (exception2 != null)
                    {
                        ret.WarningOfFileLoading = null;
                        // With no keys from either folder, the alternative folder's error is
                        // thrown in preference to the primary one.
                        throw exception2;
                    }
                    else
                    {
                        ret.WarningOfFileLoading = null;
                        throw exception1;
                    }
                }
            }
            else
            {
                if (licenseKeys2 != null)
                {
                    licenseKeys = new List<string>(licenseKeys2);
                    ret.WarningOfFileLoading = null;
                }
                else
                {
                    if (exception2 != null)
                    {
                        ret.WarningOfFileLoading = null;
                        throw exception2;
                    }
                    else
                    {
                        ret.WarningOfFileLoading = null;
                        // Reached when neither folder exists or both PC ids are empty.
                        throw new DirectoryNotFoundException(LibraryMessage.GetInlineMessage("LaunchDataDirectoryNotFound"));
                    }
                }
            }

            //重複したキーを除去
            List<string> innerList = new List<string>();
            // Merges keys found in both folders. For example, the same key present in both folders
            // appears once. Contains is a linear search, so this is quadratic in the key count.
            foreach (string l in licenseKeys)
            {
                if (!innerList.Contains(l))
                {
                    innerList.Add(l);
                }
            }

            // Only keys that parse as MicomTool licenses enter the list. Other lines are dropped.
            ret.restoreLicenseList(innerList);
            // Recorded after loading so that IsModified starts out false unless the files change
            // later.
            ret.lastModified = getLastModified();

            return ret;
        }

        /// <summary>購入ライセンスをリストに追加します。</summary>
        /// <param name="license">購入ライセンスのインスタンスを指定してください。</param>
        internal void Add(AbstractLicenseBase license)
        {
            // No de-duplication: adding the same license twice stores it twice, and both copies
            // are written on save.
            this.licenseList.Add(license);
        }

        /// <summary>指定された購入ライセンスをリストから削除します。</summary>    
        /// <param name="license">削除する購入ライセンスのインスタンスを指定してください。</param>
        internal void Remove(AbstractLicenseBase license)
        {
            // Removes only the first entry that List.Remove considers equal. Does nothing when the
            // license is absent.
            this.licenseList.Remove(license);
        }

        /// <summary>現在のインスタンスの設定をファイルに保存します。</summary>
        internal void SaveLicenseLedger()
        {
            List<AbstractLicenseBase> licenses1 = new List<AbstractLicenseBase>();
            List<AbstractLicenseBase> licenses2 = new List<AbstractLicenseBase>();
            List<AbstractLicenseBase> licenses3 = new List<AbstractLicenseBase>();
            List<AbstractLicenseBase> licenses4 = new List<AbstractLicenseBase>();

            // Sorts MicomTool licenses into the four files by device family. The else-if order
            // matters: a license compliant with several families goes only to the first match.
            // Licenses of other tools or other families are not saved at all. RX licenses are
            // further split by type: Standard to the second file and Standard2 to the third. Other
            // RX types are dropped.
            foreach (AbstractLicenseBase l in this.licenseList)
            {
                if (l.Tool == TargetTool.MicomTool)
                {
                    if (l.IsCompliant(CompliantDevice.MicrocontrollersR8C))
                    {
                        licenses1.Add(l);
                    }
                    else if (l.IsCompliant(CompliantDevice.MicrocontrollersV850))
                    {
                        licenses1.Add(l);
                    }
                    else if (l.IsCompliant(CompliantDevice.Microcontrollers78K0))
                    {
                        licenses1.Add(l);
                    }
                    else if (l.IsCompliant(CompliantDevice.MicrocontrollersRX))
                    {
                        if (l.Type == LicenseType.Standard) { licenses2.Add(l); }
                        if (l.Type == LicenseType.Standard2) { licenses3.Add(l); }
                    }
                    else if (l.IsCompliant(CompliantDevice.MicrocontrollersRH850))
                    {
                        licenses3.Add(l);
                    }
                    else if (l.IsCompliant(CompliantDevice.MicrocontrollersRL78))
                    {
                        licenses4.Add(l);
                    }
                }
            }

            FileModifyException exception1 = null;
            FileModifyException exception2 = null;
            try
            {
                // Both folders are attempted even if this first one fails.
                this.saveLicenseFiles(dataFolderPath, licenses1, licenses2, licenses3, licenses4, LicenseLibrary.PcId);
            }
            catch (FileModifyException e)
            {
                exception1 = e;
            }
            try
            {
                this.saveLicenseFiles(dataFolderPathForAltenativeTool, licenses1, licenses2, licenses3, licenses4, LicenseLibrary.PcIdForAltenativeTool);
            }
            catch (FileModifyException e)
            {
                exception2 = e;
            }
            // When both saves fail, the alternative folder's exception is thrown and the primary
            // one is lost.
            if (exception2 != null)
            {
                throw exception2;
            }
            else if(exception1 != null)
            {
                throw exception1;
            }
            else
            {
                // ファイル読み込み時から、最終更新日時を更新する。
                this.lastModified = getLastModified();
            }
        }

        /// <summary>
        /// True when a stored license of the tool and exact type covers the device. Otherwise falls
        /// back to the keyless license from CreateKeylessLicense for that tool and device, which
        /// counts only if it is non-null, covers the device and has the same type.
        /// </summary>
        internal bool HasLicense(TargetTool tool, CompliantDevice device, LicenseType type)
        {
            foreach (AbstractLicenseBase l in this.licenseList)
            {
                if (l.Tool == tool && l.IsCompliant(device) && type == l.Type)
                {
                    return true;
                }
            }
            AbstractLicenseBase keyLessLicense = AbstractLicenseBase.CreateKeylessLicense(tool, device);
            if (keyLessLicense != null && keyLessLicense.IsCompliant(device) && keyLessLicense.Type == type)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans MicomTool licenses of the given type and returns true at the first one whose
        /// device coverage fits the compiler's rule. Unlike HasLicense, keyless licenses are not
        /// consulted here.
        /// </summary>
        internal bool IsCompilerSupported(SupportedCompiler compiler, LicenseType type)
        {
            foreach (AbstractLicenseBase l in this.licenseList)
            {
                if (l.Tool == TargetTool.MicomTool && type == l.Type)
                {
                    // An unknown compiler value returns false at the first license of matching
                    // tool and type. Without such a license the loop ends and false is returned
                    // too.
                    switch (compiler)
                    {
                        case SupportedCompiler.Ca78k0AndCa78k0r:
                            // Requires one license that covers all three 78K families at once.
                            // Licenses covering them separately do not count.
                            if (l.IsCompliant(CompliantDevice.Microcontrollers78K0S) && l.IsCompliant(CompliantDevice.Microcontrollers78K0) && l.IsCompliant(CompliantDevice.Microcontrollers78K0R))
                            {
                                return true;
                            }
                            break;
                        case SupportedCompiler.Ca850AndCx:
                            if (l.IsCompliant(CompliantDevice.MicrocontrollersV850))
                            {
                                return true;
                            }
                            break;
                        case SupportedCompiler.Ccrh:
                            if (l.IsCompliant(CompliantDevice.MicrocontrollersRH850))
                            {
                                return true;
                            }
                            break;
                        case SupportedCompiler.Ccrl:
                            // RL78 coverage counts only when the same license covers neither 78K0S
                            // nor 78K0.
                            if (l.IsCompliant(CompliantDevice.MicrocontrollersRL78) && !l.IsCompliant(CompliantDevice.Microcontrollers78K0S) && !l.IsCompliant(CompliantDevice.Microcontrollers78K0))
                            {
                                return true;
                            }
                            break;
                        case SupportedCompiler.Ccrx:
                            if (l.IsCompliant(CompliantDevice.MicrocontrollersRX))
                            {
                                return true;
                            }
                            break;
                        case SupportedCompiler.Nc30:
                            if (l.IsCompliant(CompliantDevice.MicrocontrollersR8C))
                            {
                                return true;
                            }
                            break;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deferred: the filter runs when the result is enumerated, against the list as it is at
        /// that time.
        /// </summary>
        internal IEnumerable<string> GetLicenseNames(TargetTool tool)
        {
            foreach (AbstractLicenseBase l in this.licenseList)
            {
                if (l.Tool == tool)
                {
                    yield return l.Name;
                }
            }
        }

        internal IEnumerable<string> GetLicenseNames(TargetTool tool, CompliantDevice device)
        {
            // Because this is an iterator, the flag is set only after each yield resumes. The
            // keyless fallback is reached only after the caller enumerates past all stored
            // matches.
            bool hasAnyLicense = false;
            foreach (AbstractLicenseBase l in this.licenseList)
            {
                if (l.Tool == tool && l.IsCompliant(device))
                {
                    yield return l.Name;
                    hasAnyLicense = true;
                }
            }
            if (!hasAnyLicense)
            {
                // The keyless name is yielded only when no stored license matched, so it never
                // appears beside real license names.
                AbstractLicenseBase keyLessLicense = AbstractLicenseBase.CreateKeylessLicense(tool, device);
                if (keyLessLicense != null)
                {
                    yield return keyLessLicense.Name;
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty collection, when the PC id is empty or the folder is missing.
        /// LoadLicenseLedger treats null as the folder being absent.
        /// </summary>
        private Collection<string> loadLicenseFiles(string dataFolderPath, Guid pcid)
        {
            if(pcid == Guid.Empty || !Directory.Exists(dataFolderPath))
            {
                return null;
            }
            Collection<string> ret = new Collection<string>();
            // Missing files add nothing. A bad file throws and discards the keys already read from
            // earlier files of this folder.
            foreach (string fileName in new string[]{DATA_FILE_NAME_1 , DATA_FILE_NAME_2 , DATA_FILE_NAME_3 , DATA_FILE_NAME_4 })
            {
                string filePath = Path.Combine(dataFolderPath, fileName);
                foreach (string l in loadLicenseKeys(filePath, pcid))
                {
                    // De-duplicates within one folder only. LoadLicenseLedger removes duplicates
                    // across folders.
                    if (!ret.Contains(l))
                    {
                        ret.Add(l);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty array for a missing file. Otherwise it decrypts the part after the
        /// 160-byte header and splits it into lines. I/O, access, security, cryptographic and
        /// decoding failures are all rethrown as FileReadException carrying the path.
        /// </summary>
        private string[] loadLicenseKeys(string filePath, Guid pcid)
        {
            string[] ret;
            try
            {
                if (!File.Exists(filePath))
                {
                    return new string[0];
                }

                FileInfo finfo = new FileInfo(filePath);
                // Rejects files shorter than the header and files too long for the int cast below.
                if (finfo.Length < LINKER_LICENSE_DATA_LENGTH || int.MaxValue < finfo.Length)
                {
                    throw new FileReadException("LoadLicenseInvalidData", filePath);
                }

                // Example: a 192-byte file gives 32 bytes of encrypted data, two 16-byte blocks,
                // and is accepted. A 170-byte file gives 10 and is rejected, since block-cipher
                // output is a whole number of 16-byte blocks.
                int dataLength = (int)finfo.Length - LINKER_LICENSE_DATA_LENGTH;
                if (dataLength % LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH != 0)
                {
                    throw new FileReadException("LoadLicenseInvalidData", filePath);
                }

                // The ciphertext length is an upper bound on the plaintext length, since
                // decryption strips the padding.
                byte[] buf = new byte[dataLength];

                using (FileStream fsIn = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    // The key is the 16 bytes of this class's own Guid attribute and the IV is the
                    // PC id, the same pair saveLicense uses. A file must therefore be read with
                    // the PC id of the folder it was written for. A 16-byte key and the default
                    // 128-bit block give Rijndael in CBC mode with PKCS7 padding.
                    Attribute customAttribute = Attribute.GetCustomAttribute(typeof(LicenseLedger), typeof(GuidAttribute));
                    GuidAttribute classId = customAttribute as GuidAttribute;
                    Guid guid = new Guid(classId.Value);
                    rm.Key = guid.ToByteArray();
                    rm.IV = pcid.ToByteArray();
                    ICryptoTransform ct = rm.CreateDecryptor(rm.Key, rm.IV);
                    using (CryptoStream cs = new CryptoStream(fsIn, ct, CryptoStreamMode.Read))
                    {
                        // Skips the header. Setting the position here works because CryptoStream
                        // pulls from the file only when it is read.
                        fsIn.Position = LINKER_LICENSE_DATA_LENGTH;
                        // Padding errors from a wrong key or damaged data surface here as
                        // CryptographicException.
                        cs.Read(buf, 0, buf.Length);
                    }
                }
                // UTF-16 little-endian, matching Encoding.Unicode in saveLicense.
                string plane = Encoding.Unicode.GetString(buf);
                // Lines are split on Environment.NewLine, which is what AppendLine wrote. Empty
                // entries, such as the one after the final newline, are dropped.
                ret = plane.Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (IOException e)
            {
                throw new FileReadException("LoadLicenseInvalidData", filePath, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new FileReadException("LoadLicenseInvalidData", filePath, e);
            }
            catch (System.Security.SecurityException e)
            {
                throw new FileReadException("LoadLicenseInvalidData", filePath, e);
            }
            catch (CryptographicException e)
            {
                throw new FileReadException("LoadLicenseInvalidData", filePath, e);
            }
            catch (DecoderFallbackException e)
            {
                throw new FileReadException("LoadLicenseInvalidData", filePath, e);
            }
            return ret;
        }

        /// <summary>
        /// Parses each key and appends the MicomTool licenses to the list. All other strings are
        /// discarded. Null input leaves the list untouched.
        /// </summary>
        private void restoreLicenseList(IEnumerable<string> licenseKeys)
        {
            if (licenseKeys == null)
            {
                return;
            }
            List<string> innerkeys = new List<string>(licenseKeys);
            List<string> workkeys = new List<string>();
            // Every pass removes every key from innerkeys, so the loop ends after at most two
            // passes. Example with three keys: pass one copies three keys to workkeys, parses them
            // and empties innerkeys. Pass two copies the empty list, and 0 equals 0 ends the loop.
            // With no keys, both counts are 0 and the body never runs.
            while (workkeys.Count != innerkeys.Count)
            {
                // Iterates a copy because innerkeys changes inside the foreach, which would
                // otherwise throw.
                workkeys = new List<string>(innerkeys);
                AbstractLicenseBase al;
                foreach (string key in workkeys)
                {
                    if (AbstractLicenseBase.TryParse(key, out al) && al.Tool == TargetTool.MicomTool)
                    {
                        this.licenseList.Add(al);
                        // List.Remove drops only the first equal string. Duplicates were already
                        // removed before this is called.
                        innerkeys.Remove(key);
                    }
                    else
                    {
                        innerkeys.Remove(key); // ライセンスキーではない文字列は読み捨てる。
                    }
                }
            }
        }

        /// <summary>
        /// Writes the four files of one folder. It silently does nothing when the PC id is empty or
        /// the folder is missing, matching loadLicenseFiles. Each flag array must have exactly five
        /// entries, one per header entry.
        /// </summary>
        private void saveLicenseFiles(string dataFolderPath, IEnumerable<AbstractLicenseBase> licenses1, IEnumerable<AbstractLicenseBase> licenses2, IEnumerable<AbstractLicenseBase> licenses3, IEnumerable<AbstractLicenseBase> licenses4, Guid pcid)
        {
            if (pcid == Guid.Empty || !Directory.Exists(dataFolderPath))
            {
                return;
            }
            // The header flags are recomputed from the whole license list through
            // IsCompilerSupported, not from the licenses going into this file. In the first file,
            // entries 0 to 2 share the 78K rule, entry 3 the V850 rule and entry 4 the R8C rule.
            saveLicense(
                Path.Combine(dataFolderPath, DATA_FILE_NAME_1),
                licenses1,
                new bool[] {
                    this.IsCompilerSupported(SupportedCompiler.Ca78k0AndCa78k0r, LicenseType.Standard),
                    this.IsCompilerSupported(SupportedCompiler.Ca78k0AndCa78k0r, LicenseType.Standard),
                    this.IsCompilerSupported(SupportedCompiler.Ca78k0AndCa78k0r, LicenseType.Standard),
                    this.IsCompilerSupported(SupportedCompiler.Ca850AndCx, LicenseType.Standard),
                    this.IsCompilerSupported(SupportedCompiler.Nc30, LicenseType.Standard),
                },
                pcid);
            // The second file sets only its first entry, for RX Standard.
            saveLicense(
                Path.Combine(dataFolderPath, DATA_FILE_NAME_2),
                licenses2,
                new bool[] {
                    this.IsCompilerSupported(SupportedCompiler.Ccrx, LicenseType.Standard),
                    false,
                    false,
                    false,
                    false,
                },
                pcid);
            // The third file sets entry 0 for RX Standard2 and entry 3 for RH850.
            saveLicense(
                Path.Combine(dataFolderPath, DATA_FILE_NAME_3),
                licenses3,
                new bool[] {
                    this.IsCompilerSupported(SupportedCompiler.Ccrx, LicenseType.Standard2),
                    false,
                    false,
                    this.IsCompilerSupported(SupportedCompiler.Ccrh, LicenseType.Standard),
                    false,
                },
                pcid);
            // The fourth file sets only entry 2, for RL78.
            saveLicense(
                Path.Combine(dataFolderPath, DATA_FILE_NAME_4),
                licenses4,
                new bool[] {
                    false,false,
                    this.IsCompilerSupported(SupportedCompiler.Ccrl, LicenseType.Standard),
                    false,false,
                },
                pcid);
        }

        /// <summary>
        /// Writes one file: the plaintext header, then the key lines encrypted with the same key
        /// and IV that loadLicenseKeys uses. Access, I/O and security failures are turned into
        /// FileModifyException by throwFileModifyException.
        /// </summary>
        private static void saveLicense(string filePath, IEnumerable<AbstractLicenseBase> licenses, bool[] linkerLicenses,  Guid pcid)
        {
            try
            {
                // FileMode.Create replaces any existing file.
                using (FileStream fsOut = new FileStream(filePath, FileMode.Create))
                {
                    foreach (bool val in linkerLicenses)
                    {
                        byte[] head = new byte[LINKER_DEVICE_LICENSE_DATA_LENGTH];
                        byte[] pc = pcid.ToByteArray();
                        // Each entry starts with 16 fresh random bytes from a new Guid.
                        byte[] rnd = Guid.NewGuid().ToByteArray();
                        rnd.CopyTo(head, 0);
                        // A set flag stores the random half XOR the PC id, so XOR-ing the two
                        // halves gives back the PC id. A cleared flag stores a second random Guid
                        // instead, which matches the PC id only by chance.
                        if (val)
                        {
                            for (int i = 0; i < LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH; i++)
                            {
                                head[LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH + i] = (byte)(head[i] ^ pc[i]);
                            }
                        }
                        else
                        {
                            Guid.NewGuid().ToByteArray().CopyTo(head, LINKER_DEVICE_LICENSE_DATA_RANDOM_DIGITS_LENGTH);
                        }
                        fsOut.Write(head, 0, LINKER_DEVICE_LICENSE_DATA_LENGTH);
                    }
                    // One key per line via AppendLine. With no licenses, the text is empty.
                    StringBuilder keyLines = new StringBuilder();
                    foreach (AbstractLicenseBase al in licenses)
                    {
                        keyLines.AppendLine(al.Key);
                    }
                    // Encrypted in memory first, so the whole ciphertext, including its final
                    // padded block, is complete before it is written after the header.
                    using (MemoryStream msBase = new MemoryStream())
                    using (RijndaelManaged rm = new RijndaelManaged())
                    {
                        Attribute customAttribute = Attribute.GetCustomAttribute(typeof(LicenseLedger), typeof(GuidAttribute));
                        GuidAttribute classId = customAttribute as GuidAttribute;
                        Guid guid = new Guid(classId.Value);
                        rm.Key = guid.ToByteArray();
                        rm.IV = pcid.ToByteArray();
                        ICryptoTransform ct = rm.CreateEncryptor(rm.Key, rm.IV);
                        // Disposing the CryptoStream flushes the final block, and ToArray still
                        // works on the closed MemoryStream. Example: empty key text still encrypts
                        // to one 16-byte padding block, giving a 176-byte file.
                        using (CryptoStream csOut = new CryptoStream(msBase, ct, CryptoStreamMode.Write))
                        {
                            byte[] all = Encoding.Unicode.GetBytes(keyLines.ToString());
                            csOut.Write(all, 0, all.Length);
                        }
                        byte[] enc = msBase.ToArray();
                        fsOut.Write(enc, 0, enc.Length);
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throwFileModifyException(e, filePath);
            }
            catch (IOException e)
            {
                throwFileModifyException(e, filePath);
            }
            catch (System.Security.SecurityException e)
            {
                throwFileModifyException(e, filePath);
            }
        }

        /// <summary>購入ライセンスファイルの、最新更新日時を取得します。</summary>
        /// <returns>最新更新日時を返します。</returns>
        private static DateTime getLastModified()
        {
            // Stays MinValue when no file exists, so IsModified sees a change once any file
            // appears.
            DateTime ret = DateTime.MinValue;

            // Covers both folders. The newest write time across all eight files serves as the
            // ledger's version stamp.
            List<string> filePaths = new List<string>(new string[]{
                Path.Combine(dataFolderPath, DATA_FILE_NAME_1),
                Path.Combine(dataFolderPath, DATA_FILE_NAME_2),
                Path.Combine(dataFolderPath, DATA_FILE_NAME_3),
                Path.Combine(dataFolderPath, DATA_FILE_NAME_4),
                Path.Combine(dataFolderPathForAltenativeTool, DATA_FILE_NAME_1),
                Path.Combine(dataFolderPathForAltenativeTool, DATA_FILE_NAME_2),
                Path.Combine(dataFolderPathForAltenativeTool, DATA_FILE_NAME_3),
                Path.Combine(dataFolderPathForAltenativeTool, DATA_FILE_NAME_4)
                });

            try
            {
                foreach (string filePath in filePaths)
                {
                    if (File.Exists(filePath))
                    {
                        FileInfo info = new FileInfo(filePath);
                        // LastWriteTime is local time. Only files that exist take part.
                        if (ret < info.LastWriteTime)
                        {
                            ret = info.LastWriteTime;
                        }
                    }
                }
            }
            catch (IOException)
            {
                // Any access failure collapses to MinValue rather than propagating.
                return DateTime.MinValue;
            }
            catch (UnauthorizedAccessException)
            {
                return DateTime.MinValue;
            }
            catch (System.Security.SecurityException)
            {
                return DateTime.MinValue;
            }

            return ret;
        }

        /// <summary>
        /// Always throws. Its callers are catch blocks, so saveLicense never returns normally after
        /// a failure. The same message key supplies the inline message, title and body, with the
        /// file path filled in.
        /// </summary>
        private static void throwFileModifyException(Exception innerException, string file)
        {
            string messageKey = "ModifyLicenseFailedToWriteFile";
            throw new FileModifyException(LibraryMessage.GetInlineMessage(messageKey, file), innerException)
            {
                MessageTitle = LibraryMessage.GetMessageTitle(messageKey),
                MessageBody = LibraryMessage.GetMessageBody(messageKey, file),
            };
        }
    }
}
