/*
 * Keeps every value this class stores as one JSON string under the single PlayerPrefs entry
 * "my_prefs". Each setter loads that string into a string-to-string dictionary through GetDic,
 * replaces one entry, writes the whole dictionary back through Serialization<string,string> and
 * calls PlayerPrefs.Save. Getters load the same dictionary and parse the entry, or return a
 * default when the key is absent. Ints, floats and longs are kept as text, bools as "1" or "0",
 * and SetList objects as Base64 of BinaryFormatter output that GetList reads back through
 * ListBinder. get_kernel_value and set_kernel_value read or replace the whole stored string at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Every member shown is static, so callers use the class without an instance even though it
/// derives from MonoBehaviour.
/// </summary>
public class MyPlayerPrefs : MonoBehaviour
{


    /// <summary>
    /// Returns the JSON of all keys at once; paired with set_kernel_value it lets a caller copy or
    /// restore the whole store as one string.
    /// </summary>
    public static string get_kernel_value(){
        string result = PlayerPrefs.GetString("my_prefs");
        return result;
    }

    /// <summary>
    /// Overwrites the whole store and saves immediately; the string must be in the JSON form GetDic
    /// reads, since every later get and set parses it.
    /// </summary>
    public static void set_kernel_value(string my_prefs){
        PlayerPrefs.SetString("my_prefs", my_prefs);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads the whole store on each call, so every get or set parses the full JSON. An absent or
    /// empty entry, or a null from FromJson, gives a new empty dictionary, so callers never receive
    /// null.
    /// </summary>
    private static Dictionary<string, string> GetDic(string key)
    {
        string json = PlayerPrefs.GetString("my_prefs");
        Dictionary<string, string> dictionary = null;
        // PlayerPrefs.GetString returns an empty string when "my_prefs" was never set, which this
        // test sends to the empty-dictionary path.
        if (json != null && !json.Equals(string.Empty))
        {
            // OnAfterDeserialize in Serialization<TKey,TValue> rebuilds the dictionary from its
            // parallel key and value lists while FromJson runs.
            Serialization<string, string> dic = JsonUtility.FromJson<Serialization<string, string>>(json);
            if (dic != null)
            {
                dictionary = dic.ToDictionary();
            }

        }
        if (dictionary == null)
        {
            dictionary = new Dictionary<string, string>();
        }
        return dictionary;
    }

    /// <summary>
    /// Stores any object under key as Base64 text of its BinaryFormatter form, replacing an earlier
    /// value; obj and everything it references must be serializable for BinaryFormatter.
    /// </summary>
    public static void SetList<T>(string key, T obj)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        // Removing first keeps Dictionary.Add from throwing on a duplicate key; every setter
        // replaces values this way.
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        string serialized = MyPlayerPrefs.Serialize<T>(obj);
        dictionary.Add(key, string.Empty + serialized);
        // The whole dictionary is rewritten and saved, not just this key, so each write costs as
        // much as everything stored.
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Returns default(T) when the key is absent; otherwise decodes the text, which throws if it is
    /// not Base64 or if the stream names a type ListBinder refuses.
    /// </summary>
    public static T GetList<T>(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            if (dictionary[key] == null)
            {
                return default(T);
            }
            T result = MyPlayerPrefs.Deserialize<T>(dictionary[key]);
            return result;
        }
        return default(T);
    }

    private static string Serialize<T>(T obj)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        binaryFormatter.Serialize(memoryStream, obj);
        return Convert.ToBase64String(memoryStream.GetBuffer());
    }

    /// <summary>
    /// The binder is attached before Deserialize so every type named in the stream is checked
    /// against the types reachable from T; the final cast throws if the root object is of another
    /// type.
    /// </summary>
    private static T Deserialize<T>(string str)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new ListBinder(typeof(T));
        MemoryStream serializationStream = new MemoryStream(Convert.FromBase64String(str));
        return (T)binaryFormatter.Deserialize(serializationStream);
    }

    /// <summary>
    /// Lets the formatter make only the stored type and what it is built of (its generic arguments,
    /// element and field types, and the generic collection parts over them); any other type that
    /// the prefs name is refused.
    /// </summary>
    private class ListBinder : SerializationBinder
    {
        /// <summary>
        /// Filled once by the constructor from the stored type; BindToType checks every type name
        /// in the stream against it.
        /// </summary>
        private readonly HashSet<Type> allowed = new HashSet<Type>();

        public ListBinder(Type type)
        {
            Add(type);
        }

        /// <summary>
        /// The bool from HashSet.Add ends the walk at types already seen, so self-referencing types
        /// terminate. For List&lt;Item&gt; the set starts with List&lt;Item&gt;, then Item, then
        /// the field types declared on each of them and on their base classes.
        /// </summary>
        private void Add(Type type)
        {
            if (type == null || !allowed.Add(type)) return;
            if (type.HasElementType) Add(type.GetElementType());
            foreach (Type arg in type.GetGenericArguments()) Add(arg);
            // Walking BaseType with DeclaredOnly also collects private fields of base classes,
            // which GetFields on the derived type alone would not return.
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) Add(field.FieldType);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // The stream carries assembly and type name separately; joining them gives the
            // assembly-qualified form Type.GetType resolves.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Example: a Dictionary<string,Item> passes when string and Item are already allowed,
            // even though that exact dictionary type was never added.
            bool part = type != null && type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(allowed.Contains);
            // Unresolved or unlisted names stop deserialization with an exception rather than
            // binding to some other type.
            if (type == null || !(allowed.Contains(type) || part)) throw new SerializationException("Not a stored type: " + typeName);
            return type;
        }
    }

    public static void SetInt(string key, int value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        // string.Empty + value turns the int into its decimal text, which GetInt parses back with
        // int.Parse.
        dictionary.Add(key, string.Empty + value);
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }
    public static void SetString(string key, string value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        // Stores value unchanged; it reads back only through GetString, while the numeric getters
        // would try to parse it.
        dictionary.Add(key, value);
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        // Float-to-text here and float.Parse in GetFloat both use the current culture, so the
        // value reads back under the same culture setting.
        dictionary.Add(key, string.Empty + value);
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }
    public static void SetBool(string key, bool value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        // GetBool treats only "1" as true, so any other stored text under this key reads as false.
        dictionary.Add(key, (!value) ? "0" : "1");
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }
    public static void SetLong(string key, long value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary.ContainsKey(key))
        {
            dictionary.Remove(key);
        }
        dictionary.Add(key, string.Empty + value);
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns null for an absent key; the overload below returns the caller's default instead.
    /// </summary>
    public static string GetString(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        return null;
    }

    public static string GetString(string key, string value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        return value;
    }

    /// <summary>
    /// An absent key gives 0; a present but non-numeric value, such as one written by SetString,
    /// makes int.Parse throw.
    /// </summary>
    public static int GetInt(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return int.Parse(dictionary[key]);
        }
        return 0;
    }

    public static int GetInt(string key, int value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return int.Parse(dictionary[key]);
        }
        return value;
    }

    public static float GetFloat(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return float.Parse(dictionary[key]);
        }
        return 0f;
    }

    public static float GetFloat(string key, float value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return float.Parse(dictionary[key]);
        }
        return value;
    }

    public static bool GetBool(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary[key].Equals("1");
        }
        return false;
    }
    public static bool GetBool(string key, bool value)
    {

        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary[key].Equals("1");
        }
        return value;
    }
    public static long GetLong(string key)
    { 
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return long.Parse(dictionary[key]);
        }
        return 0L;
    }

    public static long GetLong(string key, long value)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return long.Parse(dictionary[key]);
        }
        return value;
    }

    /// <summary>
    /// Rewrites and saves the store even when key is absent; Dictionary.Remove then just returns
    /// false.
    /// </summary>
    public static void DeleteKey(string key)
    {
        Dictionary<string, string> dictionary = MyPlayerPrefs.GetDic(key);
        if (dictionary != null)
        {
            dictionary.Remove(key);
        }
        string jsonString = JsonUtility.ToJson(new Serialization<string, string>(dictionary));
        PlayerPrefs.SetString("my_prefs", jsonString);
        PlayerPrefs.Save();
    }

}
