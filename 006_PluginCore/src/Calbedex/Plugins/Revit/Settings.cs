/*
 * Loads plugin options from an XML config file and saves them back per user. Instance is built
 * lazily by GetInstance, which picks a Settings subclass from the running assembly and creates its
 * defaults. Those defaults are then replaced by the deserialized contents of the per-user file in
 * application data if that file exists, otherwise by the .cfg beside the assembly. Save writes
 * only to the per-user file, so after one save that file takes precedence.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Linq;

namespace Calbedex.Plugins.Revit
{
    public class Settings
    {
        /// <summary>
        /// These initializers are the values used when no config file exists or it cannot be read.
        /// </summary>
        public bool WriteUnknownInstances = true;
        public bool WriteRFA;
        public bool WriteDC3 = true;
        public bool RfaHttpService;
        public bool ExternalRFA = true;
        public bool AllowTwoSidedPolygons = true;
        public string tempDir;

        private static Settings _instance;
        public static Settings Instance {
            get {
                // If GetInstance returns null, _instance stays null and the next access tries
                // again.
                if (_instance == null) _instance = GetInstance();
                return _instance;
            } set {
                _instance = value;
            }
        }

        public static string RFATemplateFile {
            get { return Path.Combine(Path.GetDirectoryName(BaseFile), "CalbedexRFATemplate.rft"); }
        }

        protected static string BaseFile {
            // The assembly path with its extension swapped; for example, Plugin.dll becomes
            // Plugin.cfg in the same folder.
            get { return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".cfg"); }
        }

        protected static string CustomFile {
            get {
                string myAssemblyName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                // Text from the first hyphen on is dropped, so an assembly named Plugin-R2 maps to
                // Plugin.cfg under the user's application data folder.
                if (myAssemblyName.Contains("-")) {
                    myAssemblyName = myAssemblyName.Split('-')[0];
                }
                return Path.Combine(Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), myAssemblyName + ".cfg");
            }
        }

        protected Settings() {
        }

        private static Settings GetInstance()
        {
            try
            {
                Type type = GetSettingsClassType();
                // Creating the default through reflection reaches the protected constructor and
                // yields an instance of the chosen subclass rather than the base class.
                Settings defaultSettings = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null).Invoke(new object[0]) as Settings;
                string path = File.Exists(CustomFile) ? CustomFile : BaseFile;
                if (File.Exists(path))
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        using StreamReader file = new StreamReader(path);
                        if (file != null && !(file.EndOfStream))
                        {
                            Settings s = serializer.Deserialize(file) as Settings;
                            file.Close();
                            if (s != null)
                                return s;
                        }
                    }
                    catch (Exception) { /*ignored*/ }
                }
                // An empty file, any read or deserialization error, or a null result all fall
                // through to these defaults.
                return defaultSettings;
            }
            catch
            {
                return null;
            }
        }

        private static Type GetSettingsClassType()
        {
            Type type = typeof(Settings);
            // The last non-Settings subclass found wins; a subclass whose parameterless
            // constructor throws is skipped because type is assigned after the test call.
            foreach (Type lib in GetLoadableTypes(Assembly.GetExecutingAssembly()))
            {
                try
                {
                    if (lib.IsSubclassOf(typeof(Settings)) && lib != typeof(Settings))
                    {
                        // GetConstructor with an empty type array finds only a public
                        // parameterless constructor; if there is none, Invoke on null throws and
                        // the subclass is skipped.
                        lib.GetConstructor(new Type[0]).Invoke(new object[0]);
                        type = lib;
                    }
                }
                catch (Exception) { /*ignored*/ }
            }
            return type;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the ones that did load are still searched; null
                // entries for the failed ones are dropped.
                return e.Types.Where(t => t != null);
            }
        }

        public void Save()
        {
            TextWriter textWriter = null;
            try
            {
                // Serializes the runtime type, so a subclass's extra fields are written too; any
                // failure is swallowed without notice.
                textWriter = new StreamWriter(CustomFile);
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(textWriter, this);
                textWriter.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// True when every instance field of the settings type has the same value in t as in
        /// baseSettings.
        /// </summary>
        private bool EqualsBase(Settings baseSettings, Settings t)
        {
            Type type = GetSettingsClassType();

            foreach (FieldInfo f in getFields(type))
            {
                string name = f.Name;
                object value = f.GetValue(t);
                if (!EqualsBase(type, baseSettings, name, value))
                    return false;
            }
            return true;
        }

        private static FieldInfo[] getFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private bool EqualsBase(Type type, Settings t, string name, object val)
        {
            foreach (FieldInfo f in getFields(type))
            {
                string fieldName = f.Name;
                object fieldValue = f.GetValue(t);
                if (fieldName == name)
                {
                    // Reference equality is tried first, which also covers both values being null,
                    // then Equals; if no field matches the name, the result is false.
                    if (fieldValue == val || (fieldValue != null && fieldValue.Equals(val)))
                        return true;
                }
            }
            return false;
            
        }
    }
}
