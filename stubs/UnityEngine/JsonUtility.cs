// Stand-in for the engine's JsonUtility: public and [SerializeField] fields of plain classes,
// lists and arrays, with ISerializationCallbackReceiver called around the work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        /// <summary>
        /// prettyPrint is ignored and the output is always on one line, while Unity indents it when
        /// prettyPrint is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            int i = 0;
            return Convert(Parse(json, ref i), type);
        }

        /// <summary>
        /// No [Serializable] check is made on field types, so fields of any class are written and
        /// read; Unity skips fields whose class lacks that attribute.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized);
        }

        static void Write(StringBuilder sb, object v)
        {
            // A null field is written as null; Unity writes an object holding default values for a
            // field of a serializable class type.
            if (v == null) { sb.Append("null"); return; }
            if (v is string) { WriteString(sb, (string)v); return; }
            if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
            if (v is Enum) { sb.Append(System.Convert.ToInt64(v)); return; }
            if (v is IFormattable) { sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture)); return; }
            if (v is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (object e in (IList)v) { if (!first) sb.Append(','); first = false; Write(sb, e); }
                sb.Append(']');
                return;
            }
            var receiver = v as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnBeforeSerialize();
            sb.Append('{');
            bool f1 = true;
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                if (!f1) sb.Append(',');
                f1 = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                Write(sb, f.GetValue(v));
            }
            sb.Append('}');
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        static object Convert(object node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node as string;
            if (type == typeof(bool)) return node is bool && (bool)node;
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt64(node, CultureInfo.InvariantCulture));
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(node, type, CultureInfo.InvariantCulture);
            var list = node as List<object>;
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                Array a = Array.CreateInstance(e, list == null ? 0 : list.Count);
                for (int i = 0; list != null && i < list.Count; i++) a.SetValue(Convert(list[i], e), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(type);
                Type e = type.GetGenericArguments()[0];
                if (list != null) foreach (object x in list) l.Add(Convert(x, e));
                return l;
            }
            var dict = node as Dictionary<string, object>;
            if (dict == null) return null;
            object obj = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
            {
                object v;
                if (dict.TryGetValue(f.Name, out v)) f.SetValue(obj, Convert(v, f.FieldType));
            }
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
            return obj;
        }

        static object Parse(string s, ref int i)
        {
            while (char.IsWhiteSpace(s[i])) i++;
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>();
                i++;
                while (true)
                {
                    while (char.IsWhiteSpace(s[i]) || s[i] == ',') i++;
                    if (s[i] == '}') { i++; return d; }
                    string key = (string)Parse(s, ref i);
                    while (char.IsWhiteSpace(s[i]) || s[i] == ':') i++;
                    d[key] = Parse(s, ref i);
                }
            }
            if (c == '[')
            {
                var l = new List<object>();
                i++;
                while (true)
                {
                    while (char.IsWhiteSpace(s[i]) || s[i] == ',') i++;
                    if (s[i] == ']') { i++; return l; }
                    l.Add(Parse(s, ref i));
                }
            }
            if (c == '"')
            {
                var sb = new StringBuilder();
                for (i++; s[i] != '"'; i++)
                {
                    if (s[i] != '\\') { sb.Append(s[i]); continue; }
                    char n = s[++i];
                    if (n == 'u') { sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; }
                    else sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n == 'r' ? '\r' : n);
                }
                i++;
                return sb.ToString();
            }
            int start = i;
            while (i < s.Length && ",}] \r\n\t".IndexOf(s[i]) < 0) i++;
            string word = s.Substring(start, i - start);
            if (word == "true") return true;
            if (word == "false") return false;
            if (word == "null") return null;
            return double.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
