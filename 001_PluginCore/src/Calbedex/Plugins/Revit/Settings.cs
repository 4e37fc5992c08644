using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace Calbedex.Plugins.Revit
{
	/// <summary>
	/// Plugin settings kept as XML. A subclass found in the assembly replaces this type.
	/// </summary>
	public class Settings
	{
		public bool WriteUnknownInstances = true;
		public bool WriteDC3 = true;
		public bool WriteRFA;		
		public bool ExternalRFA = true;
		public bool RfaHttpService;
		public string tempDir;
		public bool AllowTwoSidedPolygons = true;
		
		protected Settings() {
		}
		
		public static string RFATemplateFile {
			// Template file expected beside the assembly's base config.
			get { return Path.Combine(Path.GetDirectoryName(BaseFile), "Template_mm.rfa" ); }
		}
		
		// shared instance read/write
		static Settings m_inst;
		public static Settings Instance {
			get {
				// Loaded lazily on first access. It can still be null if loading throws.
				if (m_inst == null)
					m_inst = GetDefaults();
				return m_inst;
			}
			
			set {
				m_inst = value;
			}
		}

		protected static string BaseFile { get { return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".config.xml"); } }

		protected static string CustomFile {
			get {
				var fn = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
				// Dev builds cut the name at the first '-', so they share the non-dev user file.
				if (fn.Contains("_Dev"))
					fn = fn.Split('-')[0];
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), fn + ".config.xml");
			}
		}
		
		/// <summary>
		/// Read config based on the exact type which is subclass of Settings
		/// </summary>
		private static Settings GetDefaults() {
			try {
				var type = GetPluginSettingsClass();
				// Needs a parameterless constructor, public or not, or the outer catch returns null.
				var plugin = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null).Invoke(new object[0]) as Settings;
				
				var fileToLoad = BaseFile;
				// A per-user file in AppData takes precedence over the file beside the assembly.
				if (File.Exists(CustomFile))
					fileToLoad = CustomFile;
				
				if (File.Exists(fileToLoad))
				{
					try {
						var serializer = new XmlSerializer(type);
						using var reader = new StreamReader(fileToLoad);
						// An empty file falls back to the compiled defaults.
						if (reader != null && !reader.EndOfStream) {
							var data = serializer.Deserialize(reader) as Settings;
							reader.Close();
							if (data != null)
								return data;
						}
					} catch (Exception) {
					}
				}
				
				return plugin;
			} catch {
				return null;
			}
		}
		
		/// <summary>
		/// Look whether any class derived from Settings is there. Use derived
		/// one for settings, fall back to default otherwise
		/// </summary>
		private static Type GetPluginSettingsClass () {
			Type derivedType = typeof(Settings);
			
			foreach (var type in GetTypesFrom(System.Reflection.Assembly.GetExecutingAssembly())) {
				try {
					// If several subclasses exist, the last one enumerated wins.
					if (type.IsSubclassOf(typeof(Settings)) && type != typeof(Settings)) {
						// Probes for a usable parameterless constructor; a type that throws here
						// is skipped.
						type.GetConstructor(new Type[0]).Invoke(new object[0]);
						derivedType = type;
					}
				} catch (System.Exception) {}
			}
			return derivedType;
		}
		
		/// <summary>
		/// Get type list
		/// </summary>
		private static IEnumerable<Type> GetTypesFrom(System.Reflection.Assembly originator) {
			IEnumerable<Type> types;
			// Get all types from the plugin. In some cases this might fail because thrid party libs are are missing/do not load
			try {
				types = originator.GetTypes();
			} catch (ReflectionTypeLoadException ex) {
				// Keeps the types that did load when some dependencies fail.
				types = ex.Types.Where(t => t != null);
			}
			return types;
		}
		
		/// <summary>
		/// Serialization support
		/// </summary>
		public void Save() {
			TextWriter writer = null;
			try {
				// Always writes the per-user file, never the base file.
				writer = new StreamWriter(CustomFile);
				var serializer = new XmlSerializer(this.GetType());
				serializer.Serialize(writer, this);
				writer.Close();
			}
			catch {
				//ignore saving settings together
			}
		}
		
		private bool EqualsGenerated(Settings config, Settings custom) {
			var type = GetPluginSettingsClass();
			foreach (var field in EnumerateFields(type)) {
				var name = field.Name;
				// Values are compared field by field on the derived type, including private
				// fields.
				var customValue = field.GetValue(custom);
				if (!EqualsCustom(type, config, name, customValue)) {
					return false;
				}
			}
			return true;
		}

		private static System.Reflection.FieldInfo[] EnumerateFields(Type type) {
			return type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
		}

		private bool EqualsCustom(Type type, Settings config, String fieldname, object custom) {
			foreach (var field in EnumerateFields(type)) {
				var name = field.Name;
				var value = field.GetValue(config);
				if (name != fieldname)
					continue;

				// Reference equality covers two nulls; otherwise Equals is used.
				if (value == custom || (value != null && value.Equals(custom))) {
					return true;
				}
			}
			return false;
		}
	}
}
