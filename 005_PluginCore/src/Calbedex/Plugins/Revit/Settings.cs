/*
 * Holds plug-in options as public fields and keeps one shared instance, loaded on first use.
 * Loading searches the executing assembly for a subclass of Settings whose public parameterless
 * constructor works, and uses it in place of the base type, so the XML is read with that
 * subclass's fields. A per-user file in the application-data folder takes precedence over the file
 * beside the assembly, and Save writes to the per-user file. CompareSettings and VerifyValue
 * compare two instances field by field through reflection.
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
        /// XmlSerializer reads and writes these public fields; the initializers give the values
        /// used when no file is found or the file cannot be read.
        /// </summary>
        public bool WriteUnknownInstances = true;
        public bool WriteRFA;
        public bool WriteDC3 = true;
        public bool ExternalRFA = true;
        public bool RfaHttpService;
        public bool AllowTwoSidedPolygons = true;
        public string tempDir;

        /// <summary>
        /// Protected, so instances come from the loader or from subclasses; Get reaches it through
        /// reflection with non-public binding flags.
        /// </summary>
        protected Settings()
        {
        }

        #region Statics
        private static Settings instance;
        /// <summary>
        /// Get runs on the first read. If Get returns null, instance stays null and the next read
        /// tries loading again. The setter replaces the shared instance without saving it.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Get();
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
                // Points into a Resources folder in the same directory as BaseFile.
                return Path.Combine(Path.GetDirectoryName(BaseFile), "Resources/CalbedexBIM_Info.rfa");
            }
        }

        protected static string BaseFile
        {
            get
            {
                // Swaps the assembly's extension for .Settings.xml; for example, Plugin.dll
                // becomes Plugin.Settings.xml in the same folder.
                return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".Settings.xml");
            }
        }

        protected static string CustomFile
        {
            get
            {
                // Text from the first hyphen on is cut; for example, Plugin-X.dll gives
                // Plugin.Settings.xml in the application-data folder, so assemblies whose names
                // differ only after a hyphen share one per-user file.
                string executableName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                if (executableName.Contains("-"))
                {
                    executableName = executableName.Split('-')[0];
                }
                return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), executableName + ".Settings.xml");
            }
        }

        private static Settings Get()
        {
            Type type = null;
            Settings defaultInstance = null;
            try
            {
                type = GetSettings();
                // Default instance of the chosen type, built through its parameterless
                // constructor, public or not.
                defaultInstance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { }, null).Invoke(new object[] { }) as Settings;
                // The per-user file wins whenever it exists, even if it then fails to deserialize;
                // in that case the file beside the assembly is not tried.
                string settingsFile = File.Exists(CustomFile) ? CustomFile : BaseFile;
                if (File.Exists(settingsFile))
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        using StreamReader streamReader = new StreamReader(settingsFile);
                        // An empty file, a deserialization error or a result that is not a
                        // Settings all fall through to the default instance.
                        if (streamReader != null && !streamReader.EndOfStream)
                        {
                            Settings result = serializer.Deserialize(streamReader) as Settings;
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

                return defaultInstance;
            }
            catch
            {
                // A failure before reading, such as in type lookup or construction, yields null.
                return null;
            }
        }

        private static Type GetSettings()
        {
            // Falls back to the base type. A subclass qualifies only if its public parameterless
            // constructor runs without throwing; a missing constructor ends in a caught exception
            // and the type is skipped. When several subclasses qualify, the last one enumerated
            // wins.
            Type result = typeof(Settings);
            Type type = null;
            foreach (Type t in FindTypes(Assembly.GetExecutingAssembly()))
            {
                type = t;

                try
                {
                    if (type.IsSubclassOf(typeof(Settings)) && type != typeof(Settings))
                    {
                        type.GetConstructor(new Type[] { }).Invoke(new object[] { });
                        result = type;
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        private static IEnumerable<Type> FindTypes(Assembly assembly)
        {
            IEnumerable<Type> result;
            try
            {
                // If some types fail to load, the ones that did load are used and their null slots
                // are dropped.
                Type[] array = assembly.GetTypes();
                result = array;
            }
            catch (ReflectionTypeLoadException reflectionTypeLoadException)
            {
                Type[] types = reflectionTypeLoadException.Types;
                IEnumerable<Type> foundTypes = from Type a in types
                                               where a != null
                                               select a;
                result = foundTypes;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Saves the current settings to an XML file in the AppData folder (hence the setting will remain when new version of Calbedex BIM Plug-in is installed).
        /// </summary>
        public void Save()
        {
            try
            {
                // Serializes with the runtime type, so a subclass's extra fields are written and
                // Get reads them back with that type. Errors are swallowed, and the in-memory
                // values stay in use.
                var writer = new StreamWriter(CustomFile);
                XmlSerializer serializer = new XmlSerializer(GetType());
                serializer.Serialize(writer, this);
                writer.Close();
            }
            catch
            {
                //Ignore exceptions - if settings can not be saved program continues with new settings
            }
        }

        /// <summary>
        /// Reads each instance field of the type from GetSettings on b and checks it against the
        /// field of the same name on a; the first mismatch returns false.
        /// </summary>
        private bool CompareSettings(Settings a, Settings b)
        {
            Type settingsType = GetSettings();
            foreach (FieldInfo settingsField in settingsType.GetFields(
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
            {
                string fieldName = settingsField.Name;
                object value = settingsField.GetValue(b);
                if (!VerifyValue(settingsType, a, fieldName, value))
                {
                    return false;
                }
            }

            return true;
        }

        private static FieldInfo[] GetSettingsFields(Type settingsType)
        {
            return settingsType.GetFields(
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        }

        private bool VerifyValue(Type settingsType, Settings settings, string name, object value)
        {
            string currentName = null;
            foreach (FieldInfo f in GetSettingsFields(settingsType))
            {
                currentName = f.Name;
                object currentValue = f.GetValue(settings);
                if (currentName != name)
                {
                    continue;
                }

                // Reference equality covers two nulls, and Equals covers boxed values: two
                // separately boxed true values differ by reference, but Equals returns true. A
                // name with no matching field returns false.
                if (currentValue == value || (currentValue != null && currentValue.Equals(value)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
