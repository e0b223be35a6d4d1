// Stand-in for the phone's isolated storage: files under PHONE_HOME/isostore, settings kept there in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Phone;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageFile
    {
        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFile();
        }

        /// <summary>The host path of a phone path such as "/Shared/ShellContent/qr/x.png".</summary>
        internal static string Full(string path)
        {
            return StandIn.PathIn("isostore", path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(Full(path));
        }

        public void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(Full(dir));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Full(file));
        }

        /// <summary>Bare file names matching a pattern such as "/dir/*".</summary>
        public string[] GetFileNames(string searchPattern)
        {
            string full = Full(searchPattern);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir, Path.GetFileName(full)).Select(f => Path.GetFileName(f)).ToArray();
        }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access)
        {
            return new IsolatedStorageFileStream(path, mode, access, this);
        }
    }

    public class IsolatedStorageFileStream : FileStream
    {
        /// <summary>
        /// The isf argument is ignored: the path always resolves under the isostore folder of
        /// StandIn.Home, while the real stream opens the file in the store it is given.
        /// </summary>
        public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, IsolatedStorageFile isf)
            : base(IsolatedStorageFile.Full(path), mode, access) { }
    }

    /// <summary>Kept in the store as "__ApplicationSettings": each value by DataContractSerializer with its type's name.</summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings current;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private string home;

        /// <summary>Loaded at first use, and again when StandIn.Home has changed.</summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (current == null || current.home != StandIn.Home) current = Load();
                return current;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object v;
            bool found = values.TryGetValue(key, out v);
            value = found ? (T)v : default(T);
            return found;
        }

        public void Save()
        {
            using (XmlWriter w = XmlWriter.Create(IsolatedStorageFile.Full(FileName)))
            {
                w.WriteStartElement("settings");
                foreach (KeyValuePair<string, object> kv in values)
                {
                    w.WriteStartElement("item");
                    w.WriteAttributeString("key", kv.Key);
                    if (kv.Value != null)
                    {
                        w.WriteAttributeString("type", kv.Value.GetType().AssemblyQualifiedName);
                        new DataContractSerializer(kv.Value.GetType()).WriteObject(w, kv.Value);
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings s = new IsolatedStorageSettings { home = StandIn.Home };
            string path = IsolatedStorageFile.Full(FileName);
            if (!File.Exists(path)) return s;
            foreach (XElement item in XElement.Load(path).Elements("item"))
            {
                object v = null;
                XAttribute type = item.Attribute("type");
                if (type != null)
                {
                    using (XmlReader r = item.Elements().First().CreateReader())
                        v = new DataContractSerializer(Type.GetType(type.Value, true)).ReadObject(r);
                }
                s.values[item.Attribute("key").Value] = v;
            }
            return s;
        }
    }
}
