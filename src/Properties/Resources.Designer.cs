namespace CaltaTor.MicomTool.License.Properties {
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
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CaltaTor.MicomTool.License.Properties.Resources", typeof(Resources).Assembly);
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
        ///   License Manager
        /// </summary>
        internal static string LibraryMessageTitle {
            get {
                return ResourceManager.GetString("LibraryMessageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CA78K
        /// </summary>
        internal static string LicenseKeyCompilerCA78K {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerCA78K", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CA850 and CX
        /// </summary>
        internal static string LicenseKeyCompilerCA850andCX {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerCA850andCX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CCRH
        /// </summary>
        internal static string LicenseKeyCompilerCCRH {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerCCRH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CCRL
        /// </summary>
        internal static string LicenseKeyCompilerCCRL {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerCCRL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CCRX
        /// </summary>
        internal static string LicenseKeyCompilerCCRX {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerCCRX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NC30
        /// </summary>
        internal static string LicenseKeyCompilerNC30 {
            get {
                return ResourceManager.GetString("LicenseKeyCompilerNC30", resourceCulture);
            }
        }
        
        /// <summary>
        ///   R8C
        /// </summary>
        internal static string LicenseKeyDeviceR8C {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceR8C", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RH850
        /// </summary>
        internal static string LicenseKeyDeviceRH850 {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceRH850", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RL78
        /// </summary>
        internal static string LicenseKeyDeviceRl78 {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceRl78", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RL78 and 78K
        /// </summary>
        internal static string LicenseKeyDeviceRl78and78K {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceRl78and78K", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RX
        /// </summary>
        internal static string LicenseKeyDeviceRX {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceRX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   V850
        /// </summary>
        internal static string LicenseKeyDeviceV850 {
            get {
                return ResourceManager.GetString("LicenseKeyDeviceV850", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Free
        /// </summary>
        internal static string LicenseKeyGradeFree {
            get {
                return ResourceManager.GetString("LicenseKeyGradeFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nonfree
        /// </summary>
        internal static string LicenseKeyGradeNonfree {
            get {
                return ResourceManager.GetString("LicenseKeyGradeNonfree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nonfree2
        /// </summary>
        internal static string LicenseKeyGradeNonfree2 {
            get {
                return ResourceManager.GetString("LicenseKeyGradeNonfree2", resourceCulture);
            }
        }
    }
}
