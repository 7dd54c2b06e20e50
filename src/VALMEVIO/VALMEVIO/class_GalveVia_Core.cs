/*
 * Declares plain data holders: a string reduced to JIS X 0208 level 1 and 2 characters, with the
 * removed characters and their counts; a byte count split into one-byte and two-byte parts; and an
 * empty class named assembly.
 */
using System.Collections.Generic;

namespace VALMEVIO
{
    public static class class_GalveVia_Core
    {
        /// <summary>
        /// JIS第1・第2水準のみに絞った結果
        /// </summary>
        public struct struct_JISx0208x2
        {
            public string str_JISx0208;
            public bool bol_Cut;
            public List<struct_JISx0208x2_Not> list_struct_JISx0208x2_Not;
            public int int_TotalCut;
        }

        /// <summary>
        /// 除かれた文字とその数
        /// </summary>
        public struct struct_JISx0208x2_Not
        {
            public char chr_Character;
            public int int_Count;
        }
    }

    /// <summary>
    /// 文字列のバイト数 (全体・半角・全角)
    /// </summary>
    public struct struct_ByteCount
    {
        public int int_Byte;
        public int int_1Byte;
        public int int_2Byte;
    }

    public class assembly { }
}
