namespace DropCreateIndexIx.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動生成されました
    // (これは ResGen または Visual Studio のようなツールを介して)。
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DropCreateIndexIx.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        ///   &quot;DROP INDEX [dbo].[送受信インデックス履歴].[IX_送受信インデックス履歴]&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IX_送受信インデックス履歴_01_Drop {
            get {
                return ResourceManager.GetString("IX_送受信インデックス履歴_01_Drop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;CREATE UNIQUE NONCLUSTERED INDEX[IX_送受信インデックス履歴] ON[dbo].[送受信インデックス履歴]([送受信区分] ASC,[データ処理No] ASC,[情報区分コード] ASC,[発注者コード] ASC,[受注者コード] ASC,[訂正コード] ASC,[工事コード] ASC,[帳票No] ASC,[注文番号枝番] ASC,[参照帳票No] ASC,[帳票データチェック値１] ASC,[出来高調査回数] ASC,[請求回数] ASC,[注文番号] ASC,[参照帳票No２] ASC,[参照帳票No３] ASC)&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IX_送受信インデックス履歴_02_Create {
            get {
                return ResourceManager.GetString("IX_送受信インデックス履歴_02_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;DROP INDEX [dbo].[送受信インデックス履歴Ｂ].[IX_送受信インデックス履歴Ｂ]&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IX_送受信インデックス履歴Ｂ_01_Drop {
            get {
                return ResourceManager.GetString("IX_送受信インデックス履歴Ｂ_01_Drop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;CREATE UNIQUE NONCLUSTERED INDEX[IX_送受信インデックス履歴Ｂ] ON[dbo].[送受信インデックス履歴Ｂ]([送受信区分] ASC,[データ処理No] ASC,[情報区分コード] ASC,[発注者コード] ASC,[受注者コード] ASC,[訂正コード] ASC,[工事コード] ASC,[帳票No] ASC,[注文番号枝番] ASC,[参照帳票No] ASC,[帳票データチェック値１] ASC,[出来高調査回数] ASC,[請求回数] ASC,[注文番号] ASC,[参照帳票No２] ASC,[参照帳票No３] ASC)&quot; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IX_送受信インデックス履歴Ｂ_02_Create {
            get {
                return ResourceManager.GetString("IX_送受信インデックス履歴Ｂ_02_Create", resourceCulture);
            }
        }
    }
}
