namespace VALMEVIO.Standard_SQL_Query {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen を
    // 実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class QueryMR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal QueryMR() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VALMEVIO.Standard_SQL_Query.QueryMR", typeof(QueryMR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対して、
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
        ///   ローカライズされた GetColumnNameList.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetColumnNameList {
            get {
                return ResourceManager.GetString("GetColumnNameList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetColumnNameList_AllTables.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetColumnNameList_AllTables {
            get {
                return ResourceManager.GetString("GetColumnNameList_AllTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetExecSqlText.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetExecSqlText {
            get {
                return ResourceManager.GetString("GetExecSqlText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetLogicalColumnNameList.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetLogicalColumnNameList {
            get {
                return ResourceManager.GetString("GetLogicalColumnNameList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetTableAndColumnList.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetTableAndColumnList {
            get {
                return ResourceManager.GetString("GetTableAndColumnList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetTableList.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetTableList {
            get {
                return ResourceManager.GetString("GetTableList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた GetTriggerList.sql に似た型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        internal static string GetTriggerList {
            get {
                return ResourceManager.GetString("GetTriggerList", resourceCulture);
            }
        }
    }
}
