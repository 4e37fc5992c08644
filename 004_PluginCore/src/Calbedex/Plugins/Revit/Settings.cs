/*
 * Loads and saves plugin settings as XML through one lazily created instance. The first read of
 * Instance scans the assembly for a subclass of Settings and creates it. That instance is then
 * replaced by the contents of the user's settings file in the application data folder, or, if that
 * file is absent, the file beside the assembly. Save writes only to the user file. Loading and
 * saving errors are swallowed, leaving defaults in place.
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
        private static Settings instance;

        public bool WriteRFA;

        public bool RfaHttpService;

        public string tempDir;

        public bool WriteUnknownInstances = true;

        public bool WriteDC3 = true;

        public bool ExternalRFA = true;

        public bool AllowTwoSidedPolygons = true;

        protected Settings()
        {
        }

        /// <summary>
        /// If loading fails entirely, GetOrCreateDefault returns null, so instance stays null and
        /// the next read tries again. The setter lets a caller replace the shared instance.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = GetOrCreateDefault();
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public static string RFATemplateFile
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(BaseFile), "Calbedex.Plugins.Revit.RFA.rte");
            }
        }

        /// <summary>
        /// The defaults file sits beside the executing assembly with its extension changed to
        /// .settings.
        /// </summary>
        protected static string BaseFile => Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".settings");

        protected static string CustomFile
        {
            get
            {
                // Only the part before the first dash is kept, so an assembly named
                // Calbedex.Plugins.Revit-X.dll uses Calbedex.Plugins.Revit.settings in the roaming
                // application data folder.
                string text = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                if (text.Contains("-"))
                {
                    text = text.Split('-')[0];
                }

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    text + ".settings");
            }
        }

        private static Settings GetOrCreateDefault()
        {
            Type type = null;
            Settings settings = null;
            try
            {
                Type type2 = FindSettingsType();
                type = type2;
                // The constructor is looked up with both public and non-public flags, so the base
                // class's protected parameterless constructor also works.
                Settings settings2 = type2.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, Type.EmptyTypes, null)
                    .Invoke(Array.Empty<object>()) as Settings;
                settings = settings2;
                // The user file wins over the defaults file. When neither exists, the freshly
                // constructed instance with its field initializers is returned.
                string text = ((File.Exists(CustomFile) == false) ? BaseFile : CustomFile);
                if (File.Exists(text))
                {
                    try
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(type);
                        using StreamReader streamReader = new StreamReader(text);
                        // An empty file, or one that fails to deserialize, falls back to the
                        // constructed defaults instead of throwing.
                        if (streamReader != null && streamReader.EndOfStream == false)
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

        private static Type FindSettingsType()
        {
            Type typeFromHandle = typeof(Settings);
            Type type = null;
            foreach (Type type2 in AssemblyTypes(Assembly.GetExecutingAssembly()))
            {
                type = type2;
                try
                {
                    // Picks the last subclass met in type order. A public parameterless
                    // constructor, if present, is invoked as a trial, and a type whose constructor
                    // throws is passed over. With no subclass, the base type is returned.
                    if (type.IsSubclassOf(typeof(Settings)) && type != typeof(Settings))
                    {
                        type.GetConstructor(Type.EmptyTypes)?.Invoke(Array.Empty<object>());
                        typeFromHandle = type;
                    }
                }
                catch (Exception)
                {
                }
            }

            return typeFromHandle;
        }

        private static IEnumerable<Type> AssemblyTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types cannot be loaded, the loadable ones are still returned with the
                // null entries removed.
                Type[] types = ex.Types;
                return types.Where(t => t != null);
            }
        }

        public void Save()
        {
            TextWriter textWriter = null;
            try
            {
                // Overwrites the user file with the public members of the runtime type, so a
                // subclass's values are kept. Any I/O or serialization error is ignored.
                StreamWriter streamWriter = new StreamWriter(CustomFile);
                textWriter = streamWriter;
                XmlSerializer xmlSerializer = new XmlSerializer(GetType());
                xmlSerializer.Serialize(textWriter, this);
                textWriter.Close();
            }
            catch
            {
            }
        }

        private bool CompareAll(Settings settings, Settings reference)
        {
            // Compares field by field over the discovered settings type, including non-public
            // fields, and stops at the first field whose value differs from the reference.
            Type type = FindSettingsType();
            FieldInfo[] array = GetFieldInfos(type);
            foreach (FieldInfo fieldInfo in array)
            {
                string name = fieldInfo.Name;
                object value = fieldInfo.GetValue(reference);
                if (!CompareSingle(type, settings, name, value))
                {
                    return false;
                }
            }

            return true;
        }

        private static FieldInfo[] GetFieldInfos(Type type)
        {
            Type type2 = type;
            return type2.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        }

        private bool CompareSingle(Type type, Settings settings, string value, object reference)
        {
            FieldInfo[] fieldInfos = GetFieldInfos(type);
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                string name = fieldInfo.Name;
                object value2 = fieldInfo.GetValue(settings);
                if (name != value)
                {
                    continue;
                }

                // Values match when they are the same reference, which covers both being null, or
                // when Equals says so. A name that matches no field gives false.
                if (value2 == reference || (value2 != null && value2.Equals(reference)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
