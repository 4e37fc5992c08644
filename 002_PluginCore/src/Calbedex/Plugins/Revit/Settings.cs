using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Revit
{
	/// <summary>
	///     The <see cref="Settings" /> class is a singleton that contains the settings for the exports.
	///     Its XML representation is stored in both a base directory, readonly file specified by <see cref="BaseFile" />
	///     and a user directory, writereadable file specified by <see cref="CustomFile" />.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// Lazily created and may be replaced through the setter. It is not thread-guarded.
		/// </summary>
		private static Settings singleton;
		public bool WriteRFA = false;
		public bool WriteUnknownInstances = true;
		public bool WriteDC3 = true;
		public bool RfaHttpService = false;
		public bool ExternalRFA = true;
		public bool AllowTwoSidedPolygons = true;
		public string tempDir;

		protected Settings()
		{
		}

		// Allows for quick deployment of new settings for every startup of the addin.
		public static Settings Instance
		{
			get
			{
				if (singleton == null)
				{
					singleton = Create();
				}

				return singleton;
			}

			set => singleton = value;
		}

		public static string RFATemplateFile => Path.Combine(Path.GetDirectoryName(BaseFile), "Metric Generic Model.rft");

		/// <summary>
		///     The read-only BaseFile corresponds to the settings located in the same directory as the addin dll.
		/// </summary>
		protected static string BaseFile => Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".xml");

		/// <summary>
		///     The writable CustomFile corresponds to the settings located in the user AppData directory.
		/// </summary>
		protected static string CustomFile
		{
			get
			{
				var baseName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
				if (baseName.Contains("-"))
				{
					// Everything after the first dash in the assembly name is dropped, so
					// differently suffixed builds share one user file. Example: "X-2" becomes
					// "X.xml".
					baseName = baseName.Split('-')[0];
				}

				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), baseName + ".xml");
			}
		}

		/// <summary>
		///     Reads in the settings stored in an XML file to the settings object. The reader will prioritize the CustomFile if it
		///     exists.
		/// </summary>
		/// <returns>The settings object deserialized from the found file.</returns>
		private static Settings Create()
		{
			try
			{
				Type settingsType = FindSettingsType();
				// The newest subclass found is instantiated, so a derived settings type keeps its
				// own field defaults.
				var defaultSettings = settingsType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { }, null).Invoke(new object[] { }) as Settings;
				// The user file wins over the base file whenever it exists, even when it is empty
				// or unreadable. In that case the defaults are used, not the base file.
				string settingsFile = File.Exists(CustomFile) ? CustomFile : BaseFile;


				if (File.Exists(settingsFile))
				{
					try
					{
						var xRoot = new XmlSerializer(settingsType);
						using (var reader = new StreamReader(settingsFile))
						{
							// An empty file would make the deserializer throw, so it falls through
							// to the defaults instead.
							if (reader != null && !reader.EndOfStream)
							{
								var settings = xRoot.Deserialize(reader) as Settings;
								reader.Close();
								if (settings != null)
								{
									return settings;
								}
							}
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
				// Any failure here makes Instance return null. Instance then retries on the next access.
				return null;
			}
		}

		/// <summary>
		///     Finds all the instantiable settings types in the assembly.
		/// </summary>
		/// <returns>The settings type.</returns>
		private static Type FindSettingsType()
		{
			Type settingsType = typeof(Settings);
			foreach (Type type in GetTypesSafely(Assembly.GetExecutingAssembly()))
			{
				try
				{
					// The last matching subclass wins. One whose parameterless constructor is
					// missing or throws is skipped, because the assignment happens after the check.
					if (type.IsSubclassOf(typeof(Settings)) && type != typeof(Settings))
					{
						//Check if it has default constructor
						type.GetConstructor(new Type[] { })
							.Invoke(new object[] { });
						settingsType = type;
					}
				}
				catch (Exception)
				{
				}
			}

			return settingsType;
		}

		/// <summary>
		///     Gets the types safely.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		/// <returns></returns>
		private static IEnumerable<Type> GetTypesSafely(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// Partial loads still yield the types that did resolve.
				return ex.Types.Where(x => x != null);
			}
		}

		/// <summary>
		///     Saves the settings to the CustomFile.
		/// </summary>
		public void Save()
		{
			try
			{
				// Overwrites the whole user file. Every failure is swallowed, so a save can
				// silently do nothing.
				TextWriter tw = new StreamWriter(CustomFile);

				// Serializes with the runtime type so subclass fields are written.
				var xRoot = new XmlSerializer(GetType());
				xRoot.Serialize(tw, this);
				tw.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		///     Determines whether the specified settings are equal to the given reference settings.
		/// </summary>
		/// <param name="settings">The reference settings.</param>
		/// <param name="s">The settings.</param>
		/// <returns></returns>
		private bool IsEqualTo(Settings settings, Settings s)
		{
			Type type = FindSettingsType();

			foreach (FieldInfo fi in SettingsFieldInfos(type))
			{
				string fieldName = fi.Name;
				object value = fi.GetValue(s);
				if (!HasValue(type, settings, fieldName, value))
					return false;
			}

			return true;
		}

		private static FieldInfo[] SettingsFieldInfos(Type type) => type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

		/// <summary>
		///     Determines whether the specified settings has a value compared to indexed settings.
		/// </summary>
		/// <param name="type">The settings type.</param>
		/// <param name="s">The settings.</param>
		/// <param name="fieldName">The field name.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private bool HasValue(Type type, Settings s, string fieldName, object value)
		{
			string name = null;
			foreach (FieldInfo fi in SettingsFieldInfos(type))
			{
				name = fi.Name;
				var val = fi.GetValue(s);
				if (name != fieldName)
				{
					continue;
				}

				// Reference equality covers two nulls. Otherwise Equals is used, so boxed value
				// types compare by value.
				if (val == value || val != null && val.Equals(value))
				{
					return true;
				}
			}

			return false;
		}
	}
}
