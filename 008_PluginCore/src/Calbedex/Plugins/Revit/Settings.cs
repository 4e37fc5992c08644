using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Syndication;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit
{
    public class Settings
    {
        #region Static

        #region variables

        public bool WriteRFA;
        public bool WriteUnknownInstances = true;
        public bool WriteDC3 = true;
        public bool ExternalRFA = true;
        public bool RfaHttpService;
        public bool AllowTwoSidedPolygons = true;
        public string tempDir;

        #endregion

        private static Settings instance = null;
        /// <summary>
        /// Created lazily on first read; the setter can replace the instance, including with null,
        /// which triggers a reload on the next read.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (instance == null)
                    instance = create();
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// The template is looked up next to the assembly, in its Resources folder.
        /// </summary>
        public static string RFATemplateFile => Path.Combine(Path.GetDirectoryName(BaseFile), "Resources/SimpleBlock-3.rft");

        #endregion Static

        protected Settings()
        {
        }

        /// <summary>
        /// Default settings file: the assembly path with a .xml extension.
        /// </summary>
        protected static string BaseFile => Path.ChangeExtension(System.Reflection.Assembly.GetExecutingAssembly().Location, ".xml");
        protected static string CustomFile
        {
            get
            {
                var filename = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // Anything after the first hyphen in the assembly name is dropped, so assemblies
                // named with a hyphen suffix share one per-user file in the application data
                // folder.
                if (filename.Contains("-"))
                    filename = filename.Split(new char[] { '-' })[0];
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), filename + ".Settings.xml");
            }
        }

        static Settings create()
        {
            try
            {
                var settingsType = getSettings();

                // Defaults come from the derived type's parameterless constructor, so that
                // constructor must exist.
                var defaultSettings = settingsType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null).Invoke(new object[0]) as Settings;

                // The per-user file takes priority over the default file beside the assembly.
                var settingsFile = File.Exists(CustomFile) ? CustomFile : BaseFile;
                if (File.Exists(settingsFile))
                {
                    try
                    {
                        var serializer = new XmlSerializer(settingsType);
                        using var reader = new StreamReader(settingsFile);
                        // An empty file falls back to defaults instead of failing to deserialize.
                        if (reader != null && !reader.EndOfStream)
                        {
                            var readSettings = serializer.Deserialize(reader) as Settings;
                            reader.Close();
                            if (readSettings != null)
                                return readSettings;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return defaultSettings;
            }
            catch
            {
                // Any failure finding or building the settings type gives a null instance.
                return null;
            }
        }

        /// <summary>
        /// Find the correct settings class, and create an instance of it. This allows other dlls to create their own settings implementation, by inheriting this
        /// Any inheriting class must include a constructor with no parameters
        /// </summary>
        /// <returns> Settings object to be used </returns>
        static Type getSettings()
        {
            var target = typeof(Settings);
            foreach (var t in GetLoadableTypes(System.Reflection.Assembly.GetExecutingAssembly()))
            {
                try
                {
                    // If several subclasses exist, the last one enumerated wins.
                    if (t.IsSubclassOf(typeof(Settings)) && t != typeof(Settings))
                    {
                        var settings = t.GetConstructor(new Type[0]); //make sure we have a typed constructor
                        // Types whose parameterless constructor is missing or throws are skipped
                        // by the catch, keeping the previous target.
                        var instance = settings.Invoke(new object[0]);
                        target = t;
                    }
                }
                catch (Exception) { }
            }
            return target;
        }

        static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load are dropped so a partly loadable assembly can still be
                // searched.
                return e.Types.Where(t => t != null);
            }
        }

        public void Save()
        {
            try
            {
                // Always writes the per-user file, never the default file beside the assembly;
                // failures are silently ignored.
                var writer = new StreamWriter(CustomFile);
                var serializer = new XmlSerializer(GetType());
                serializer.Serialize(writer, this);
                writer.Close();
            }
            catch { }
        }

        /// <summary>
        /// Find differences between two settings classes
        /// </summary>
        /// <param name="settings"> settings to compare </param>
        /// <param name="other"> other to compare with </param>
        /// <returns> true if all fields are the same, else false </returns>
        bool equals(Settings settings, Settings other)
        {
            // Fields are taken from the resolved settings type, so fields added by a subclass are
            // compared too.
            var settingsType = getSettings();
            foreach (FieldInfo settingField in getFields(settingsType))
            {
                string name = settingField.Name;
                object otherValue = settingField.GetValue(other);
                if (!fieldEquals(settingsType, settings, name, otherValue))
                    return false;
            }

            return true;
        }

        static FieldInfo[] getFields(Type type)
        {
            var t = type;
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Control the correctness of a field
        /// </summary>
        /// <param name="settingsType"> Type of the settings using fields of </param>
        /// <param name="other"> Object to read the field from</param>
        /// <param name="name"> Name of the field </param>
        /// <param name="value"> Value to control </param>
        /// <returns> if value is the same as the value of the field, else false </returns>
        bool fieldEquals(Type settingsType, Settings other, string name, object value)
        {
            foreach (FieldInfo field in getFields(settingsType))
            {
                string fname = field.Name;
                if (fname == name)
                {
                    var otherValue = field.GetValue(other);
                    // Reference equality covers two nulls; otherwise Equals is used on the boxed
                    // values.
                    if (value == otherValue || (value != null && value.Equals(otherValue)))
                        return true;
                }

            }
            return false;
        }
    }
}
