/*
 * Keeps one lazily loaded settings object that is persisted as XML. Load picks a Settings subclass
 * from the assembly if one can be constructed, creates it, and then deserializes the per-user file
 * in application data, falling back to the file beside the assembly. If reading either file fails,
 * the freshly constructed defaults are returned, and if anything else fails, null is returned.
 * Save always writes the per-user file, so later loads read that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Revit
{
    public class Settings
    {
        /// <summary>
        /// Cached by Instance; it stays null if Load fails, so the next read of Instance tries
        /// loading again.
        /// </summary>
        private static Settings _instance;

        /// <summary>
        /// XmlSerializer reads and writes these public fields, and a field missing from the XML
        /// keeps the initializer shown here.
        /// </summary>
        public bool WriteRFA;

        public bool RfaHttpService;

        public string tempDir;

        public bool WriteUnknownInstances = true;

        public bool WriteDC3 = true;

        public bool ExternalRFA = true;

        public bool AllowTwoSidedPolygons = true;

        public static Settings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load();
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public static string RFATemplateFile
        {
            get
            {
                // The template is looked up in the assembly's directory, the same place as
                // BaseFile.
                string directoryName = Path.GetDirectoryName(BaseFile);
                return Path.Combine(directoryName, "metric generic model.rft");
            }
        }

        /// <summary>
        /// The assembly path with its extension swapped, for example C:\x\Foo-R24.dll becomes
        /// C:\x\Foo-R24.xml.
        /// </summary>
        protected static string BaseFile => Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".xml");

        protected static string CustomFile
        {
            get
            {
                // Keeps the text before the first dash, so Foo-R24.dll maps to Foo.xml in the
                // roaming application data folder; a name without a dash is kept whole.
                string text = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                if (text.Contains("-"))
                {
                    text = text.Split('-')[0];
                }

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), text + ".xml");
            }
        }

        protected Settings()
        {
        }

        private static Settings Load()
        {
            try
            {
                Type type = GetSettingsType();
                // NonPublic is included because the constructor of the base Settings class is
                // protected.
                Settings settings = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(new object[0]) as Settings;
                // Once the per-user file exists, it takes precedence over the file beside the
                // assembly.
                string path = ((!File.Exists(CustomFile)) ? BaseFile : CustomFile);
                if (File.Exists(path))
                {
                    try
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(type);
                        using StreamReader streamReader = new StreamReader(path);
                        // An empty file, a failed deserialization or a null result all fall
                        // through to the freshly constructed defaults.
                        if (streamReader != null && !streamReader.EndOfStream)
                        {
                            Settings result = xmlSerializer.Deserialize(streamReader) as Settings;
                            streamReader.Close();
                            if (result != null)
                            {
                                return result;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                return settings;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Scans the assembly for strict subclasses of Settings and keeps the last one whose public
        /// parameterless constructor can be invoked. A subclass without such a constructor throws
        /// inside the try and is passed over, so Settings itself is the fallback.
        /// </summary>
        private static Type GetSettingsType()
        {
            Type type = typeof(Settings);
            foreach (Type item in from t in GetLoadableTypes(Assembly.GetExecutingAssembly())
                                  where t != null
                                  select t)
            {
                try
                {
                    if (item.IsSubclassOf(typeof(Settings)) && item != typeof(Settings))
                    {
                        item.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
                        type = item;
                    }
                }
                catch (Exception)
                {
                }
            }

            return type;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, the ones that did load are still scanned.
                return ex.Types.Where((Type t) => t != null);
            }
        }

        /// <summary>
        /// Serializes with the runtime type, so a subclass's extra fields are saved too. The writer
        /// overwrites the per-user file, and any failure is swallowed.
        /// </summary>
        public void Save()
        {
            try
            {
                using StreamWriter streamWriter = new StreamWriter(CustomFile);
                XmlSerializer xmlSerializer = new XmlSerializer(GetType());
                xmlSerializer.Serialize(streamWriter, this);
                streamWriter.Close();
            }
            catch
            {
            }
        }
    }
}
