using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace VALMEVIO
{
    /// <summary>
    /// 【XML読込書込クラス】クラス修飾子：public
    /// XmlSerializerクラスをつかって、ファイルのIOを行います。
    /// </summary>
    /// <example>
    /// var obj_Serializer = new class_XML(@"Test_12.xml", typeof(class_XML_Test), typeof(string));
    /// Action<string> act_Message = (x) => { MessageBox.Show(x); };
    /// //表示のみ
    /// act_Message(obj_Serializer.Load() == null ? "QuoteString is Null!" : (obj_Serializer.Load() as class_XML_Test).str_Test_XML);
    /// (obj_Serializer.Load() as class_XML_Test).str_Test_XML = "文字列！";
    /// //ファイルに書込み
    /// obj_Serializer.Save(new class_XML_Test("file書込み"));
    /// //表示のみ
    /// act_Message(obj_Serializer.Load() == null ? "QuoteString is Null!" : (obj_Serializer.Load() as class_XML_Test).str_Test_XML);
    /// </example>
    public class class_XML
    {
        /// <summary>
        /// XML文書のパス
        /// </summary>
        public string p_str_XML_Path { get; set; }

        /// <summary>
        /// XML文書のメインオブジェクト
        /// </summary>
        public Type p_type_Main_Type { get; set; }

        /// <summary>
        /// XML文書の副オブジェクト(複数)
        /// </summary>
        public Type[] p_typeA_Sub_Type { get; set; }

        /// <summary>
        /// XmlIO Constructor
        /// </summary>
        /// <param name="str_Path">XML文書のパス</param>
        /// <param name="TypeA_XML_Types">XML文書の扱うType</param>
        public class_XML(string str_Path, params Type[] TypeA_XML_Types)
        {
            p_str_XML_Path = str_Path;

            switch (TypeA_XML_Types.Length)
            {
                // With no types given, the main type stays unset. Give at least one type before
                // calling Save or Load.
                case 0:
                    break;
                case 1:
                    p_type_Main_Type = TypeA_XML_Types[0];
                    p_typeA_Sub_Type = null;
                    break;
                default:
                    p_type_Main_Type = TypeA_XML_Types[0];
                    // The whole array, main type at index 0 included, becomes the extra types, so
                    // the serializer also knows every type passed after the first one.
                    p_typeA_Sub_Type = TypeA_XML_Types;
                    break;
            }
        }

        /// <summary>
        /// 値をXML文書に登録する
        /// </summary>
        /// <param name="obj_Target">値を登録する先インスタンス</param>
        public void Save(object obj_Target)
        {
            //シリアライズ
            XmlSerializer serializer;
            if (p_typeA_Sub_Type == null)
                serializer = new XmlSerializer(p_type_Main_Type);
            else
                serializer = new XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            //ファイルに保存
            using (var ms = new MemoryStream())
            {
                // The object is serialized into memory first, and the file is replaced only when
                // that succeeded. A failure is logged and thrown on to the caller, and the file
                // keeps what it held before.
                try { serializer.Serialize(ms, obj_Target); }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write($"class_XML_IO : Save \r\n str_Path : {p_str_XML_Path}", ex);
                    throw;
                }
                File.WriteAllBytes(p_str_XML_Path, ms.ToArray());
            }
        }

        /// <summary>
        /// XML文書の値を読み出して返す
        /// </summary>
        /// <returns>XML文書の値</returns>
        public object Load()
        {
            //前もって、FileとDirectoryが存在するか確認する
            if (!class_GalveVia_Aggregate.bol_File_And_Directory_Check(p_str_XML_Path))
                return null;
            //デシリアライズ
            XmlSerializer serializer;
            // The serializer is built exactly as in Save, so Load reads back the same type set
            // that Save wrote.
            if (p_typeA_Sub_Type == null)
                serializer = new XmlSerializer(p_type_Main_Type);
            else
                serializer = new XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            //ファイルから読込
            try
            {
                // The file is opened for reading only, so a read-only file or one another reader
                // holds still opens. Any failure to open or read the file lands in the catch below.
                // That includes a file that is half written or being replaced by another process.
                using (var fs = new FileStream(p_str_XML_Path, FileMode.Open, FileAccess.Read))
                    return serializer.Deserialize(fs);
            }
            catch (Exception ex)
            {
                //ファイル入れ替わりの間は、ここを通る。
                class_Developer_LorviDor.Console_Write($"class_XML_IO : Load \r\n str_Path : {p_str_XML_Path}", ex);
                //なぜか、ファイル破損してるばあいは、フォルダごと消す。
                if (ex is InvalidOperationException)
                    class_GalveVia_Aggregate.bol_File_And_Directory_Delete(p_str_XML_Path, false, !class_Developer_LorviDor.bol_Debug, class_Developer_LorviDor.bol_Debug);
                // Only a file whose content the serializer rejects (InvalidOperationException) is
                // deleted through the helper, with flags that follow the debug setting; a file that
                // could not be opened stays. The caller gets null, the same result as when the file
                // does not exist.
                return null;
            }
        }

        public bool bol_XML_Changed()
        {
            return false;
        }

        #region AttributeAttach
        /// <summary>
        /// XMLの値をフォーム画面へ投影する。
        /// </summary>
        /// <typeparam name="T">フォーム本体</typeparam>
        /// <param name="class_FromTarget">XMLクラス</param>
        /// <param name="frm_ToTarget">フォーム本体</param>
        public static void Bind<T>(T class_FromTarget, Form frm_ToTarget)
        {
            // The loops run inside the Try wrapper, which is given this method for its log output.
            class_Developer_LorviDor.Try(() =>
            {
                //リフレクションで、isForm のpublicプロパティを列挙
                foreach (PropertyInfo i in class_FromTarget.GetType().GetProperties())
                {
                    //基盤であるフォームの指定されたコントロールを取得
                    foreach (Control ctrl in class_InformationGet.ctrlA_GetAllControls(frm_ToTarget))
                    {
                        //プロパティ名とコントロール名が同じなら
                        Func<string, bool> fn_TypeCheck = (s) => class_GalveVia_Aggregate.Left(ctrl.Name, 4) == s && class_GalveVia_Aggregate.Left(i.Name, 4) == s && ctrl.Name == i.Name;
                        // A control and a property match only when their names are equal and both
                        // start with the same four-character prefix. At most one of these prefix
                        // checks can be true for a given pair.
                        if (fn_TypeCheck("txt_"))
                            ctrl.Text = (string)i.GetValue(class_FromTarget);
                        // For this cast, a chk_ property must hold a bool and the matched control
                        // must be a CheckBox.
                        if (fn_TypeCheck("chk_"))
                            (ctrl as CheckBox).Checked = (bool)i.GetValue(class_FromTarget);
                        if (fn_TypeCheck("rdb_"))
                            (ctrl as RadioButton).Checked = (bool)i.GetValue(class_FromTarget);
                        // For this cast, a cmb_ property must hold an int index that is valid for
                        // the combo box's current item list.
                        if (fn_TypeCheck("cmb_"))
                            (ctrl as ComboBox).SelectedIndex = (int)i.GetValue(class_FromTarget);
                    }
                }
            }, System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// フォーム画面へ入力された情報をXMLの値へ格納する。
        /// </summary>
        /// <typeparam name="T">フォーム本体</typeparam>
        /// <param name="frm_FromTarget">フォーム本体</param>
        /// <param name="class_ToTarget">XMLクラス</param>
        public static void Bind<T>(Form frm_FromTarget, T class_ToTarget)
        {
            class_Developer_LorviDor.Try(() =>
            {
                //リフレクションで、isForm のpublicプロパティを列挙
                foreach (PropertyInfo i in class_ToTarget.GetType().GetProperties())
                {
                    //基盤であるフォームの指定されたコントロールを取得
                    foreach (var ctrl in class_InformationGet.ctrlA_GetAllControls(frm_FromTarget))
                    {
                        //プロパティ名とコントロール名が同じなら
                        Func<string, bool> fn_TypeCheck = (s) => class_GalveVia_Aggregate.Left(ctrl.Name, 4) == s && class_GalveVia_Aggregate.Left(i.Name, 4) == s && ctrl.Name == i.Name;
                        // Every control is checked against every property, so the number of
                        // comparisons grows as properties times controls.
                        if (fn_TypeCheck("txt_"))
                            i.SetValue(class_ToTarget, ctrl.Text);
                        if (fn_TypeCheck("chk_"))
                            i.SetValue(class_ToTarget, (ctrl as CheckBox).Checked);
                        if (fn_TypeCheck("rdb_"))
                            i.SetValue(class_ToTarget, (ctrl as RadioButton).Checked);
                        // The combo box value is stored as its SelectedIndex, not its text, and
                        // that index is what Bind writes back into the control.
                        if (fn_TypeCheck("cmb_"))
                            i.SetValue(class_ToTarget, (ctrl as ComboBox).SelectedIndex);
                    }
                }
            }, System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }

    /// <summary>
    /// 【継承により便利になるXML文書操作基底クラス】クラス修飾子：public
    /// </summary>
    public class class_derivation_XML
    {
        /// <summary>
        /// 結びつけた画面IFのName情報をもとに、XMLの値投影先を選択する。<para/>
        /// <para>※1　数字・記号初頭のNameは動きません</para>
        /// <para>※2　ローカルのフォーム情報はクラス自身に格納されない</para>
        /// </summary>
        [XmlIgnore]
        public Form cls_frm_Bind;
        
        /// <summary>
        /// XML文書のパス
        /// </summary>
        [XmlIgnore]
        public string p_str_XML_Path { get; set; }

        /// <summary>
        /// XML文書のメインオブジェクト
        /// </summary>
        [XmlIgnore]
        Type p_type_Main_Type { get; set; }

        /// <summary>
        /// XML文書の副オブジェクト(複数)
        /// </summary>
        [XmlIgnore]
        Type[] p_typeA_Sub_Type { get; set; }

        /// <summary>
        /// 結びつけた画面IFのName情報をもとに、XMLの値投影先を選択する。<para/>
        /// <para>※1　数字・記号初頭のNameは動きません</para>
        /// <para>※2　ローカルのフォーム情報はクラス自身に格納されない</para>
        /// </summary>
        /// <param name="str_XML_Path">XMLファイルの場所</param>
        /// <param name="frm_BindTarget">フォーム情報</param>
        /// <param name="typeA_Sub_Type">子にもシリアライズデータクラスが存在する時に入れる</param>
        public void fn_InfoSet(string str_XML_Path, Form frm_BindTarget, params Type[] typeA_Sub_Type)
        {
            //自分のタイプをセットする
            p_type_Main_Type = this.GetType();
            //XMLのパスをセットする
            p_str_XML_Path = str_XML_Path;
            //フォーム情報をセットする
            cls_frm_Bind = frm_BindTarget;
            //サブタイプをセットする
            if (typeA_Sub_Type.Length == 0)
            {
                // An empty params array is stored as null, so Save and Load pick the serializer
                // constructor that takes only the main type.
                p_typeA_Sub_Type = null;
            }
            else
            {
                p_typeA_Sub_Type = typeA_Sub_Type;
            }
        }

        /// <summary>
        /// 引数情報を整理してから、XMLファイルを読込みを行います<para/>
        /// 存在しないファイルパスならスルーします<para/>
        /// 独自のSaveに上書きされないように注意してください<para/>
        /// <para>※1　数字・記号初頭のNameは動きません</para>
        /// <para>※2　ローカルのフォーム情報はクラス自身に格納されない</para>
        /// </summary>
        /// <param name="str_XML_Path">XMLファイルの場所</param>
        /// <param name="frm_BindTarget">フォーム情報</param>
        /// <param name="typeA_Sub_Type">子にもシリアライズデータクラスが存在する時に入れる</param>
        public void fn_InfoSet_And_Load(string str_XML_Path, Form frm_BindTarget, params Type[] typeA_Sub_Type)
        {
            // Load must run after fn_InfoSet, because it needs the path and types that fn_InfoSet
            // sets.
            fn_InfoSet(str_XML_Path, frm_BindTarget, typeA_Sub_Type);
            Load();
        }

        /// <summary>
        /// XMLに自身のXML定型文書を登録する
        /// </summary>
        public void Save()
        {
            //必要な動作が出来るか確認
            if (!(new class_ArgsCheck(System.Reflection.MethodBase.GetCurrentMethod())
                .bol_string_check(this.p_str_XML_Path)))
                return;
            //シリアライズ
            XmlSerializer serializer;
            // The main type is this object's runtime type, set in fn_InfoSet, so members of a
            // derived class are written too.
            if (p_typeA_Sub_Type == null)
                serializer = new XmlSerializer(p_type_Main_Type);
            else
                serializer = new XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            //ファイルに保存
            using (var ms = new MemoryStream())
            {
                // As in class_XML.Save, the file is replaced only after serialization succeeded; a
                // failure is logged and thrown on to the caller.
                try
                {
                    serializer.Serialize(ms, this);
                }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write($"class_XML_IO : Save \r\n str_Path : {p_str_XML_Path}", ex);
                    throw;
                }
                File.WriteAllBytes(p_str_XML_Path, ms.ToArray());
            }
        }

        /// <summary>
        /// XMLファイルの値を自身のXML定型文書に登録する
        /// </summary>
        public void Load()
        {
            class_ArgsCheck args = new class_ArgsCheck(System.Reflection.MethodBase.GetCurrentMethod());
            //必要な動作が出来るか確認
            if (!(args.bol_string_check(this.p_str_XML_Path)))
                return;
            // A missing file is not an error here. The object simply keeps its current values.
            if (!args.bol_File_check(p_str_XML_Path))
                return;

            //デシリアライズ
            XmlSerializer serializer;
            if (p_typeA_Sub_Type == null)
                serializer = new XmlSerializer(p_type_Main_Type);
            else
                serializer = new XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            //ファイルから読込
            try
            {
                using (var fs = new FileStream(p_str_XML_Path, FileMode.Open, FileAccess.Read))
                {
                    // The result is not assigned to this. Its public properties are copied onto
                    // this one by one, so properties marked XmlIgnore, such as the path, keep
                    // their current values.
                    var revalue = serializer.Deserialize(fs);
                    //デフォルトを削除しているので、フォーム情報とXMLのList情報が同期できない状態を、実行時に修正する
                    foreach (PropertyInfo p in this.GetType().GetProperties())
                        foreach (PropertyInfo i in revalue.GetType().GetProperties())
                            if (p.Name == i.Name)
                                if (System.Linq.Enumerable.Count(p.GetCustomAttributes(typeof(XmlIgnoreAttribute))) == 0) //XmlIgnoreは対象にしない
                                    if (p.Name.IndexOf("txt_") == 0)
                                        p.SetValue(this, class_GalveVia_Aggregate.ToStr(i.GetValue(revalue), null).Replace("\n", "\r\n"));
                                    else
                                        p.SetValue(this, i.GetValue(revalue));
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write($"class_XML_IO : Load \r\n str_Path : {p_str_XML_Path}", ex);
                // As in class_XML.Load, only a file whose content the serializer rejects is deleted;
                // either way this object keeps its values.
                if (ex is InvalidOperationException)
                    class_GalveVia_Aggregate.bol_File_And_Directory_Delete(p_str_XML_Path, false, !class_Developer_LorviDor.bol_Debug, class_Developer_LorviDor.bol_Debug);
            }
        }

        /// <summary>
        /// Form全体にデフォルトベクトルで自身のプロパティを転記する
        /// </summary>
        public void BindToForm()
        {
            // Properties are listed from the runtime type, so a derived class's properties also
            // reach the form.
            Bind(this, cls_frm_Bind);
        }

        /// <summary>
        /// Form全体に自身の規定ベクトルで現在のFormのプロパティを転記する
        /// </summary>
        public void BindToXmlClass()
        {
            // Copies the current control values into this object. Call it before Save to store
            // what is on screen.
            Bind(cls_frm_Bind, this);
        }

        #region AttributeAttach
        /// <summary>
        /// XMLの値をフォーム画面へ投影する。
        /// </summary>
        /// <typeparam name="T">フォーム本体</typeparam>
        /// <param name="class_From">XMLクラス</param>
        /// <param name="frm_To">フォーム本体</param>
        public static void Bind<T>(T class_From, Form frm_To)
        {
            class_Developer_LorviDor.Try(() =>
            {
                //リフレクションで、isForm のpublicプロパティを列挙
                foreach (PropertyInfo i in class_From.GetType().GetProperties())

                    //基盤であるフォームの指定されたコントロールを取得
                    foreach (Control ctrl in class_InformationGet.ctrlA_GetAllControls(frm_To))
                    {
                        //プロパティ名とコントロール名が同じなら
                        Func<string, bool> fn_TypeCheck = (s) => class_GalveVia_Aggregate.Left(ctrl.Name, 4) == s && class_GalveVia_Aggregate.Left(i.Name, 4) == s && ctrl.Name == i.Name;
                        //Formコントロールプロパティの種類ごとに主従(a)を見て配置を行う。
                        if (fn_TypeCheck("txt_"))
                            ctrl.Text = (string)i.GetValue(class_From);
                        // A chk_ control must be a CheckBox and its property must be a bool.
                        if (fn_TypeCheck("chk_"))
                            (ctrl as CheckBox).Checked = (bool)i.GetValue(class_From);
                        if (fn_TypeCheck("rdb_"))
                            (ctrl as RadioButton).Checked = (bool)i.GetValue(class_From);
                        // A cmb_ property must hold an index that is valid for the combo box's
                        // items.
                        if (fn_TypeCheck("cmb_"))
                            (ctrl as ComboBox).SelectedIndex = (int)i.GetValue(class_From);
                    }
            }, System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// フォーム画面へ入力された情報をXMLの値へ格納する。
        /// </summary>
        /// <typeparam name="T">フォーム本体</typeparam>
        /// <param name="frm_From">フォーム本体</param>
        /// <param name="class_To">XMLクラス</param>
        public static void Bind<T>(Form frm_From, T class_To)
        {
            class_Developer_LorviDor.Try(() =>
            {
                //リフレクションで、isForm のpublicプロパティを列挙
                foreach (PropertyInfo i in class_To.GetType().GetProperties())

                    //基盤であるフォームの指定されたコントロールを取得
                    foreach (var ctrl in class_InformationGet.ctrlA_GetAllControls(frm_From))
                    {
                        //プロパティ名とコントロール名が同じなら
                        Func<string, bool> fn_TypeCheck = (s) => class_GalveVia_Aggregate.Left(ctrl.Name, 4) == s && class_GalveVia_Aggregate.Left(i.Name, 4) == s && ctrl.Name == i.Name;
                        //Formコントロールプロパティの種類ごとに主従(a)を見て配置を行う。
                        if (fn_TypeCheck("txt_"))
                            i.SetValue(class_To, ctrl.Text);
                        // Values are written straight into matching properties. A property without
                        // a public setter cannot take the value.
                        if (fn_TypeCheck("chk_"))
                            i.SetValue(class_To, (ctrl as CheckBox).Checked);
                        if (fn_TypeCheck("rdb_"))
                            i.SetValue(class_To, (ctrl as RadioButton).Checked);
                        if (fn_TypeCheck("cmb_"))
                            i.SetValue(class_To, (ctrl as ComboBox).SelectedIndex);
                    }
            }, System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }

    public static class class_sXML
    {
        /// <summary>
        /// xmlからStringにする
        /// </summary>
        /// <typeparam name="T">classの型</typeparam>
        /// <param name="toSerialize">classのデータ郡</param>
        /// <returns>xml</returns>
        public static string str_Serialize<T>(this T toSerialize)
        {
            // The runtime type is used, not T, so an object passed through a base-type variable is
            // serialized with all of its own members.
            XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

            try
            {
                using (StringWriter textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, toSerialize);
                    return textWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("class_sXML.str_Serialize<T>", ex);
                // On failure the caller gets null instead of an exception.
                return null;
            }

        }

        public static void fn_Deserialize<T>(this string str_XML, ref T ref_T_ReturnXML)
        {
            // The target type comes from the existing instance, so ref_T_ReturnXML must be
            // non-null before this call.
            XmlSerializer xmlSerializer = new XmlSerializer(ref_T_ReturnXML.GetType());

            try
            {
                using (StringReader textReader = new StringReader(str_XML))
                {
                    ref_T_ReturnXML = (T)xmlSerializer.Deserialize(textReader);
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write($"class_sXML :  fn_Deserialize<T> \r\n【str_XML】\r\n{str_XML}", ex);
                // On failure the ref argument keeps the value it came in with.
                return;
            }
        }

        /// <summary>
        /// XMLのパスを入れると、再構築してくれる
        /// </summary>
        /// <typeparam name="T">クラスの型</typeparam>
        /// <param name="str_XML_Path">xml_path</param>
        /// <param name="ref_T_ReturnXML">xmlで再構築したクラスデータ</param>
        public static void fn_Deserialize_File<T>(this string str_XML_Path, ref T ref_T_ReturnXML)
        {
            // A missing file leaves the ref argument unchanged.
            if (!System.IO.File.Exists(str_XML_Path)) return;

            string str_XML = "";
            // The bytes are decoded with code page 932 (Shift_JIS) whatever the file declares. The
            // text is handed over as a string, so the XML encoding declaration is not used to
            // decode it.
            using (System.IO.StreamReader file = new System.IO.StreamReader(new FileStream(str_XML_Path, FileMode.Open, FileAccess.Read), System.Text.Encoding.GetEncoding(932)))
            {
                str_XML = file.ReadToEnd();
            }
            // From here on, parse failures are handled by fn_Deserialize: they are logged and the
            // ref value is left as it was.
            str_XML.fn_Deserialize(ref ref_T_ReturnXML);
        }

        /// <summary>
        /// XMLのStrを入れると、再構築してくれる
        /// </summary>
        /// <typeparam name="T">クラスの型</typeparam>
        /// <param name="str_XML">xml文字列</param>
        /// <returns>xmlで再構築したクラスデータ</returns>
        public static T Deserialize<T>(string str_XML) where T : new()
        {
            // The new instance supplies the type to deserialize and also serves as the fallback
            // result.
            T ref_T_ReturnXML = new T();
            XmlSerializer xmlSerializer = new XmlSerializer(ref_T_ReturnXML.GetType());

            try
            {
                using (StringReader textReader = new StringReader(str_XML))
                    return (T)xmlSerializer.Deserialize(textReader);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write($"class_sXML :  T Deserialize<T> \r\n【str_XML】\r\n{str_XML}", ex);
            }
            // Reached only when deserialization failed. The caller gets a default-constructed T,
            // never null.
            return ref_T_ReturnXML;
        }
    }

    /// <summary>
    /// 【とりあえずプロパティ置いておく奴】クラス修飾子：public
    /// </summary>
    public class class_XmlArgs
    {
        /// <summary>
        /// Xmlに変換されて出力されてくる、Commandラインパラメーター
        /// </summary>
        [XmlIgnore]
        public string GetThisSerialize_CommandLineParameter
        {
            // This property is XmlIgnore, so serializing this object does not read it again and
            // cannot recurse into itself.
            get => class_GalveVia_Aggregate.str_ConversionToCommandLineParameter(this.str_Serialize());
        }

        /// <summary>
        /// Xmlに変換されて出力されてくる、自分のシリアライズデータ
        /// </summary>
        [XmlIgnore]
        public string GetThisSerialize
        {
            // Also XmlIgnore, so the serialized output never includes a copy of itself.
            get => this.str_Serialize();
        }

    }
}
