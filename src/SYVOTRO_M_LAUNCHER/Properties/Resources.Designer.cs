namespace SYVOTRO_M_LAUNCHER.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SYVOTRO_M_LAUNCHER.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、現在のスレッドの CurrentUICulture プロパティをすべてオーバーライドします。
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
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap cancel_1 {
            get {
                object obj = ResourceManager.GetObject("cancel_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap cancel_2 {
            get {
                object obj = ResourceManager.GetObject("cancel_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap cancel_3 {
            get {
                object obj = ResourceManager.GetObject("cancel_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap close_1 {
            get {
                object obj = ResourceManager.GetObject("close_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap close_2 {
            get {
                object obj = ResourceManager.GetObject("close_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap close_3 {
            get {
                object obj = ResourceManager.GetObject("close_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Icon} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon JalleLio {
            get {
                object obj = ResourceManager.GetObject("JalleLio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap login_1 {
            get {
                object obj = ResourceManager.GetObject("login_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap login_2 {
            get {
                object obj = ResourceManager.GetObject("login_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap login_3 {
            get {
                object obj = ResourceManager.GetObject("login_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Main_t7 {
            get {
                object obj = ResourceManager.GetObject("Main_t7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap minimized_1 {
            get {
                object obj = ResourceManager.GetObject("minimized_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap minimized_2 {
            get {
                object obj = ResourceManager.GetObject("minimized_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///    ({System.Drawing.Bitmap} 型) に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap minimized_3 {
            get {
                object obj = ResourceManager.GetObject("minimized_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
