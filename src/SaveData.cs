// The app's own save file: a key/value store written as one binary file <name>.uml under the persistent
// data path. Values may be null, strings, numbers, bools, ArrayLists of these, or plain objects such as
// ShareData, whose public fields are stored by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.Serialization
{
    /// <summary>
    /// Keys stay in memory until Save rewrites the whole file: an Int32 count, then each key as a
    /// length-prefixed string followed by its tagged value.
    /// </summary>
    public class SaveData
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private string path;

        public SaveData(string fileName)
        {
            // The constructor takes a bare name, while Load takes a full path and uses it as
            // given.
            path = Application.persistentDataPath + "/" + fileName + ".uml";
        }

        private SaveData()
        {
        }

        // A missing file gives an empty store that saves to that path.
        public static SaveData Load(string path)
        {
            SaveData data = new SaveData { path = path };
            if (File.Exists(path))
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    // A key repeated in the file keeps its last value.
                    for (int n = reader.ReadInt32(); n > 0; n--)
                    {
                        string key = reader.ReadString();
                        data.values[key] = Read(reader);
                    }
                }
            }
            return data;
        }

        public object this[string key]
        {
            get
            {
                object value;
                // A missing key and a stored null both give null; HasKey tells them apart.
                return values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                values[key] = value;
            }
        }

        public bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public T GetValue<T>(string key)
        {
            object value = this[key];
            // The cast unboxes, so T must match the stored type exactly: an int stored and read as
            // long throws InvalidCastException. A missing key gives default(T).
            return value == null ? default(T) : (T)value;
        }

        public void Save()
        {
            // Creates the folder first, so a first save works.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // File.Create truncates, so the file ends up holding exactly the current keys.
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(values.Count);
                foreach (KeyValuePair<string, object> pair in values)
                {
                    writer.Write(pair.Key);
                    Write(writer, pair.Value);
                }
            }
        }

        public override string ToString()
        {
            return "SaveData(" + path + ", " + values.Count + " keys)";
        }

        /// <summary>
        /// A tag byte starts every stored value; the tags are part of the file format, so changing
        /// one makes existing files unreadable.
        /// </summary>
        private const byte Null = 0, Str = 1, Int = 2, Long = 3, Float = 4, Double = 5, Bool = 6, List = 7, Fields = 8;

        private static void Write(BinaryWriter w, object value)
        {
            if (value == null) { w.Write(Null); }
            else if (value is string) { w.Write(Str); w.Write((string)value); }
            else if (value is int) { w.Write(Int); w.Write((int)value); }
            else if (value is long) { w.Write(Long); w.Write((long)value); }
            else if (value is float) { w.Write(Float); w.Write((float)value); }
            else if (value is double) { w.Write(Double); w.Write((double)value); }
            else if (value is bool) { w.Write(Bool); w.Write((bool)value); }
            else if (value is ArrayList)
            {
                ArrayList list = (ArrayList)value;
                w.Write(List);
                w.Write(list.Count);
                foreach (object item in list)
                {
                    Write(w, item);
                }
            }
            else
            {
                Type type = value.GetType();
                // Other primitives such as byte or char are refused, and so are types without a
                // public parameterless constructor, since Read rebuilds objects with
                // Activator.CreateInstance.
                if (type.IsPrimitive || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    throw new NotSupportedException("SaveData cannot store a " + type);
                }
                FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                w.Write(Fields);
                // The type name plus the simple assembly name, the form that FindType splits.
                w.Write(type.FullName + ", " + type.Assembly.GetName().Name);
                w.Write(fields.Length);
                foreach (FieldInfo field in fields)
                {
                    w.Write(field.Name);
                    // Field values are written recursively with the same tags, so objects can nest
                    // inside objects and lists.
                    Write(w, field.GetValue(value));
                }
            }
        }

        private static object Read(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case Null: return null;
                case Str: return r.ReadString();
                case Int: return r.ReadInt32();
                case Long: return r.ReadInt64();
                case Float: return r.ReadSingle();
                case Double: return r.ReadDouble();
                case Bool: return r.ReadBoolean();
                case List:
                    ArrayList list = new ArrayList();
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        list.Add(Read(r));
                    }
                    return list;
                case Fields:
                    Type type = FindType(r.ReadString());
                    object obj = Activator.CreateInstance(type);
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        // A stored field that the type no longer has is still read, to stay in
                        // step with the stream, and then dropped; fields absent from the file keep
                        // their constructor values.
                        FieldInfo field = type.GetField(r.ReadString());
                        object value = Read(r);
                        if (field != null)
                        {
                            field.SetValue(obj, value);
                        }
                    }
                    return obj;
                default:
                    // An unknown tag means the stream is not in this format or has fallen out of
                    // step.
                    throw new InvalidDataException("Not a SaveData file");
            }
        }

        // "Full.Name, Assembly": looked up among the loaded assemblies first, however they were loaded.
        private static Type FindType(string name)
        {
            // Splits at the first ", " only, so parts[1] is the assembly name.
            string[] parts = name.Split(new[] { ", " }, 2, StringSplitOptions.None);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == parts[1] && assembly.GetType(parts[0]) != null)
                {
                    return assembly.GetType(parts[0]);
                }
            }
            // Falls back to the runtime's own lookup, which throws if the type cannot be found.
            return Type.GetType(name, true);
        }
    }
}
