namespace CaltaTor.MicomTool.License.Messaging {
    using System.Diagnostics;
    
    
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを使用してローカライズされた文字列を検索するリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen または Visual Studio のようなツールを使用して 
    // 自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen を
    // 実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LibraryMessageNumbers {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LibraryMessageNumbers() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CaltaTor.MicomTool.License.Messaging.LibraryMessageNumbers", typeof(LibraryMessageNumbers).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   {0} というライセンスキーは既に登録されています。
        /// </summary>
        internal static string AddLicenseAlreadyRegistered {
            get {
                return ResourceManager.GetString("AddLicenseAlreadyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスキーに誤りがあります。
        /// </summary>
        internal static string AddLicenseInvalidKey {
            get {
                return ResourceManager.GetString("AddLicenseInvalidKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   文字列にすべて半角空白文字を含む空の文字列は指定できません。
        /// 
        /// パラメータ名:
        ///  %1
        /// </summary>
        internal static string ArgumentExceptionEmpty {
            get {
                return ResourceManager.GetString("ArgumentExceptionEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不正なデバイスファイルです。
        /// 
        /// パラメータ名:
        ///  %1
        /// </summary>
        internal static string ArgumentExceptionInvalidDevice {
            get {
                return ResourceManager.GetString("ArgumentExceptionInvalidDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最大値を上回っている値は指定できません。
        /// 
        /// パラメータ名:
        ///  %1
        /// </summary>
        internal static string ArgumentExceptionTooLarge {
            get {
                return ResourceManager.GetString("ArgumentExceptionTooLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最小値を下回っている値は指定できません。
        /// 
        /// パラメータ名:
        ///  %1
        /// </summary>
        internal static string ArgumentExceptionTooSmall {
            get {
                return ResourceManager.GetString("ArgumentExceptionTooSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションの起動が壊れています。CubeSuite に再インストールを依頼してください。
        /// </summary>
        internal static string LaunchDataDirectoryNotFound {
            get {
                return ResourceManager.GetString("LaunchDataDirectoryNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} を読み込むことができませんでした。入出力エラーが発生しました。
        /// </summary>
        internal static string LoadLicenseFailedToReadFile {
            get {
                return ResourceManager.GetString("LoadLicenseFailedToReadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} のライセンスキー、または {1} のライセンスキーに誤りがあります。
        /// </summary>
        internal static string LoadLicenseInvalidData {
            get {
                return ResourceManager.GetString("LoadLicenseInvalidData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} を書き込むことができませんでした。入出力エラーが発生しました。
        /// </summary>
        internal static string ModifyLicenseFailedToWriteFile {
            get {
                return ResourceManager.GetString("ModifyLicenseFailedToWriteFile", resourceCulture);
            }
        }
    }
}
