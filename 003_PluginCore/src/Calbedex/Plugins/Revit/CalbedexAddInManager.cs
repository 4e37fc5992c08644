/*
 * Defines Revit external commands that open Messages.STARTUP_URL and end the AuthSession,
 * availability checks for commands, and a settings singleton loaded from XML. Settings.Instance
 * builds the object on first read. It picks a subclass of Settings from the executing assembly if
 * there is one and creates it with defaults. It then replaces that object with the contents of a
 * per-user file in application data or, if that file is absent, a file beside the assembly. Save
 * writes back to the per-user file, which later loads then prefer.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.External;
using Calbedex.Plugins.External.IFC;
using PluginCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class GoCalbedexQA : IExternalCommand
    {
        #region IExternalCommand Members Implementation

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The URL is handed to the operating system's default handler, and the command reports
            // success without waiting for it.
            Process.Start(Messages.STARTUP_URL);
            return Result.Succeeded;
        }

        #endregion
    }

    [Transaction(TransactionMode.ReadOnly), Regeneration(RegenerationOption.Manual)]
    public class Logout : IExternalCommand
    {
        #region Implementation of IExternalCommand

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result result;

            // There is no try block here, so an exception from Logout propagates out of the
            // command.
            AuthSession.Logout();

            result = Result.Succeeded;

            return result;
        }

        #endregion
    }

    /// <summary>
    /// The commands are only available if there's a loggedIn member
    /// </summary>
    public class LogoutAvailability : IExternalCommandAvailability
    {
        #region Implementation of IExternalCommandAvailability

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            try
            {
                // The command is enabled only while GetHostStatus returns a non-null object.
                return AuthSession.GetHostStatus() != null;

            }
            catch
            {
                // If the status query throws, the command stays enabled.
                return true;
            }
        }

        #endregion Implementation of IExternalCommandAvailability
    }

    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        #region Implementation of IExternalCommandAvailability

        /// <summary>
        /// Equals this class's full type name.
        /// </summary>
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            // The command is disabled only while LicenseGuard reports an unknown context.
            return !LicenseGuard.UnknownContext();
        }

        #endregion Implementation of IExternalCommandAvailability
    }

    /// <summary>
    /// Hold Settings data relevant for controlling the plugin
    /// </summary>
    public class Settings
    {
        #region ATTRIBUTES
        private static Settings instance;
        #endregion

        #region PUBLIC
        #region PUBLIC - Constructor

        /// <summary>
        /// Hide instantiator
        /// </summary>
        protected Settings()
        { }
        #endregion

        #region PUBLIC - Properties

        /// <summary>
        /// The extra file path for the custom user settings
        /// </summary>
        protected static string CustomFile
        {
            get
            {
                var productString = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                // Example: an assembly 'Tool-version2.dll' gives 'Tool-version2', which contains
                // 'version' and is cut at the first hyphen to 'Tool', so the file is Tool.settings
                // in the roaming application data folder.
                if (productString.Contains("version"))
                    productString = productString.Split('-')[0];

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productString + ".settings");
            }
        }
        /// <summary>
        /// The Base Settings file path to export/import the default settings
        /// </summary>
        protected static string BaseFile => Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".settings");

        /// <summary>
        /// find the Settings singleton instance
        /// </summary>
        public static Settings Instance
        {
            get
            {
                // A null from FindSettings is cached as null, so each later read retries the
                // lookup until one succeeds.
                if (instance == null)
                    instance = FindSettings();
                return instance;
            }
            set { instance = value; }
        }

        #region Singleton
        /// <summary>
        /// Only one file is read: the per-user file wins whenever it exists, even if it is empty or
        /// unreadable, and in that case the defaults come back without trying the base file. The
        /// default object comes from the parameterless constructor, public or not; if that
        /// constructor is missing or throws, the outer catch returns null.
        /// </summary>
        private static Settings FindSettings()
        {
            try
            {
                var settingsType = BestSettingsType();
                Settings settings = settingsType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null).Invoke(new object[0]) as Settings;
                var file = BaseFile;
                if (File.Exists(CustomFile))
                    file = CustomFile;
                if (File.Exists(file))
                {
                    try
                    {
                        var loader = new XmlSerializer(settingsType);
                        using (var reader = new StreamReader(file))
                        {
                            if (reader != null // valid input-file
                            && !reader.EndOfStream) // new file
                            {
                                // The serializer is built for the chosen subtype, so subclass
                                // fields load too; a failure here is swallowed and the defaults
                                // are returned.
                                Settings customSettings = loader.Deserialize(reader) as Settings;
                                reader.Close();
                                if (customSettings != null)
                                    return customSettings;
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
        /// Returns the last type in the executing assembly that derives from Settings, or Settings
        /// itself when none does. The public parameterless constructor is called as a probe, but
        /// type is assigned first, so a subclass whose probe fails is still chosen.
        /// </summary>
        private static Type BestSettingsType()
        {
            Type type = typeof(Settings);
            Type subType = null;
            foreach (Type subType1 in AllTypes(Assembly.GetExecutingAssembly()))
            {
                subType = subType1;
                try
                {
                    if (subType.IsSubclassOf(typeof(Settings)) && subType != typeof(Settings))
                    {
                        type = subType;
                        subType.GetConstructor(new Type[0]).Invoke(new object[0]);
                    }
                }
                catch (Exception)
                {
                }
            }
            return type;
        }

        /// <summary>
        /// If some types fail to load, GetTypes throws; the loaded types are taken from the
        /// exception and the null entries for the failures are dropped.
        /// </summary>
        private static IEnumerable<Type> AllTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }
        #endregion

        public static string RFATemplateFile => Path.Combine(Path.GetDirectoryName(BaseFile), "Metric Generic Model.rft");


        #region Override Settings

        /// <summary>
        /// These public fields are the saved settings, and their initial values are the defaults
        /// when no settings file exists or the file is empty.
        /// </summary>
        public bool WriteRFA;
        public bool WriteUnknownInstances = true;
        public bool WriteDC3 = true;
        public bool RfaHttpService;
        public bool ExternalRFA = true;
        public string tempDir;
        public bool AllowTwoSidedPolygons = true;

        #endregion

        #region UI Actions
        /// <summary>
        /// Save the properties to a custom (user-defined) file.
        /// </summary>
        public void Save()
        {
            try
            {
                // Writes only the per-user file, using the runtime type so subclass fields are
                // kept; any exception, such as an unwritable folder, is swallowed.
                TextWriter textWriter = new StreamWriter(CustomFile);
                var xmlSerializer = new XmlSerializer(GetType());
                xmlSerializer.Serialize(textWriter, this);
                textWriter.Close();
            }
            catch
            {
            }
        }

        #endregion
        #endregion
        #endregion
        #region PRIVATE

        #region IsEqual
        private bool IsEqual(Settings one, Settings other)
        {
            var me = BestSettingsType();
            foreach (FieldInfo fieldInfo in GetFieldInfos(me))
            {
                var fieldname = fieldInfo.Name;
                var otherValue = fieldInfo.GetValue(other);
                if (!FieldEqual(me, one, fieldname, otherValue)) return false;
            }
            return true;
        }

        private static FieldInfo[] GetFieldInfos(Type me)
        {
            return me.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        private bool FieldEqual(Type type, Settings one, string fieldname, object otherValue)
        {
            var name = string.Empty;
            foreach (FieldInfo fieldInfo in GetFieldInfos(type))
            {
                name = fieldInfo.Name;
                var val = fieldInfo.GetValue(one);
                if (name != fieldname)
                    continue;
                // Two fields match when both values are the same reference, including both null,
                // or when Equals reports them equal; a null on one side only is a mismatch.
                if (val == otherValue || (val != null && val.Equals(otherValue)))
                    return true;
            }
            return false;
        }

        #endregion
        #endregion
    }
}
