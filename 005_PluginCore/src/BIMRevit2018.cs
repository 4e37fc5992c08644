/*
 * Gathers several plugin helpers that share no state. SessionBuilder copies the entries of a
 * descriptor into parallel arrays and builds one Glyph per keyed entry in parallel. TempStorage
 * places temporary files under a shared root, then a per-program folder, then a folder named after
 * the current process id, and purges folders whose process no longer runs. LoggingBridge routes
 * Localizer callbacks into AppLogger, and EmptyStringContractResolver makes null strings serialize
 * as empty strings. The two property definitions fill read-only text and date values on a file's
 * CAD_BoxProperty, and ProgramReference records a file, program and project as XML attributes.
 */
using Autodesk.Revit.DB.IFC;
using System.IO;
using System;
using System.Threading.Tasks;using System.ServiceModel;using System.ServiceModel.Description;using System.Collections.ObjectModel;using System.Collections.Concurrent;using System.Collections;using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
#pragma warning disable CS1605

internal sealed class SessionBuilder
{
	/// <summary>
	/// Handles, Revisions and Owners share one index: slot i of each comes from the same
	/// descriptor.dqd entry.
	/// </summary>
	public uint[] Handles;
	public uint[] Revisions;
	public Float2[] Owners;
	/// <summary>
	/// Ordered by ascending key of descriptor.dqc, not by the order in which that collection
	/// enumerates.
	/// </summary>
	public Glyph[] Sessions;
	public SessionBuilder(SessionDescriptor descriptor, Dictionary<string, ConnectionInfo> definitions, Double2 options)
	{
		Handles = new uint[descriptor.dqd.Count];
		Revisions = new uint[descriptor.dqd.Count];
		Owners = new Float2[descriptor.dqd.Count];
		for (int i = 0; i < descriptor.dqd.Count; i++)
		{
			PolarVector vector = descriptor.dqd[i];
			Handles[i] = vector.Id;
			Revisions[i] = vector.Mask;
			Owners[i] = vector.Position;
		}
		// Sized to dqc.Count, which equals entries.Count, so every index produced by Parallel.For
		// has a slot.
		Sessions = new Glyph[descriptor.dqc.Count];
		// Sorting by key fixes which Glyph lands in which slot, whatever order the source
		// enumerates in.
		List<VertexCollector> entries = (from id in descriptor.dqc
		orderby id.Key
		select id.Value).ToList();
		// Each iteration writes only its own index, so the array needs no locking. A key missing
		// from definitions throws KeyNotFoundException, which Parallel.For surfaces wrapped in an
		// AggregateException once the loop stops.
		Parallel.For(0, entries.Count, delegate (int index)
		{
			Glyph glyph = new Glyph(definitions[entries[index].source.guy], entries[index], options);
			Sessions[index] = glyph;
		});
	}
}/// <summary>
/// Hjälpmetoder angående mellanlagring.
/// </summary>
[ComVisible(false)]
public sealed class TempStorage
{
	/// <summary>
	/// Middle path segment between the shared root and the per-program folder, used by both
	/// GetProcessTempDirectory and CleanStaleDirectories.
	/// </summary>
	private static string RootFolderName = "SaltedCloud";/// <summary>
	/// Hämtar sökvägen för mellanlagringsmappen.
	/// </summary>
	/// <returns>Sökvägen till mellanlagringsmappen.</returns>
	public static string GetSharedRootPath()
	{
		// Reads only user-scope variables and takes the first that is set, in this order. For
		// example, if SALTEDCLOUD_CACHE is C:\cache, the result is "C:\cache/tmp".
		string text = Environment.GetEnvironmentVariable("SALTEDCLOUD_CACHE", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("XDG_CACHE_HOME", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("XDG_RUNTIME_DIR", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("XDG_CONFIG_HOME", EnvironmentVariableTarget.User);
		if (text == null)
		{
			// With none set, falls back to the system temp path, and no "/tmp" is appended.
			return Path.GetTempPath();
		}
		return text + "/tmp";
	}/// <summary>
	/// Skapar en fil i mellanlagringsmappen.
	/// </summary>
	/// <returns>Den fullständiga sökvägen till filen.</returns>
	public static string CreateTempFile()
	{
		string item = GetProcessTempDirectory();
		string randomFileName = Path.GetRandomFileName();
		string text = Path.Combine(item, randomFileName);
		// Creates an empty file and closes its handle at once, so the caller can reopen the path
		// without a sharing conflict.
		File.Create(text).Dispose();
		return text;
	}/// <summary>
	/// Hämtar sökvägen för processens skräpmapp i mellanlagringsmappen.
	/// </summary>
	/// <returns>Sökväg utan avslutande backstegsteckensom.</returns>
	private static string GetProcessTempDirectory()
	{
		PluginCore.RPC.CADServiceCommandsCADProgramEnum cadServiceCommandsCADProgramEnum = ProgramContext.GetProgram();
		string text = cadServiceCommandsCADProgramEnum.ToString();
		string item = GetSharedRootPath();
		int processId = Process.GetCurrentProcess().Id;
		// The layout is root, then RootFolderName, then the program name, then the process id.
		// CleanStaleDirectories relies on the last segment being a number.
		string text2 = Path.Combine(item, RootFolderName, text, processId.ToString());
		if (!Directory.Exists(text2))
		{
			Directory.CreateDirectory(text2);
		}
		return text2;
	}/// <summary>
	/// Skapar en unik sökväg i mellanlagringsmappen.
	/// </summary>
	/// <param name="extension">Filändelse.</param>
	/// <returns>Den fullständiga sökvägen.</returns>
	public static string CreateUniquePath(string extension)
	{
		// A null extension gives no suffix. Any other value, including an empty string, gets a
		// leading dot.
		string extension2 = extension ?? string.Empty;
		if (extension != null)
		{
			extension2 = "." + extension;
		}
		string root = GetSharedRootPath();
		Guid newGuid = Guid.NewGuid();
		// A 16-byte Guid encodes to 24 Base64 characters ending in "==". Removing '/', '+' and '='
		// leaves at most 22 characters that can be used in a file name. The name is appended
		// directly to the root string, and no file is created.
		string text = root + Convert.ToBase64String(newGuid.ToByteArray()).Replace("/", string.Empty).Replace("+", string.Empty)
			.Replace("=", string.Empty) + extension2;
		return text;
	}/// <summary>
/// Rensar kvarblivna mappar i programmets skräpmapp.
/// </summary>
	public static void CleanStaleDirectories()
	{
		PluginCore.RPC.CADServiceCommandsCADProgramEnum cadServiceCommandsCADProgramEnum = ProgramContext.GetProgram();
		string text = cadServiceCommandsCADProgramEnum.ToString();
		AppLogger.GetInstance().Log("Purging temp files for " + text + " addin.", null, false, false);
		string text2 = Path.Combine(GetSharedRootPath(), RootFolderName, text);
		if (!Directory.Exists(text2))
		{
			return;
		}
		// Each subfolder is expected to be named after the id of the process that created it.
		string[] directories = Directory.GetDirectories(text2);
		string targetName = GetProcessName();
		// Matches running processes whose name contains the expected process name and collects
		// their ids.
		IEnumerable<int> enumerable = Process.GetProcesses()?.Where((Process process) => process.ProcessName.Contains(targetName))
			.Select((Process process) => process.Id);
		int id = Process.GetCurrentProcess().Id;
		string[] array = directories;
		foreach (string text3 in array)
		{
			// A folder name that is not a number parses as 0, so it is not treated as belonging to
			// a live process.
			int.TryParse(new DirectoryInfo(text3).Name, out var result);
			// Skips only folders of other live matching processes. The current process's own
			// folder is deleted along with folders of processes that have exited.
			if (enumerable != null && enumerable.Contains(result) && id != result)
			{
				continue;
			}
			try
			{
				Directory.Delete(text3, recursive: true);
			}
			catch (Exception ex)
			{
				// A folder that cannot be deleted, for example because a file is still open, is
				// logged and skipped, and the purge continues.
				AppLogger.GetInstance().Log("Could not purge \"" + text3 + "\": " + ex, null, false, false);
			}
		}
	}

	private static string GetProcessName()
	{
		// For one program value the process name differs from the enum name, so a fixed name is
		// used there.
		if (ProgramContext.GetProgram() != PluginCore.RPC.CADServiceCommandsCADProgramEnum.Navisworks)
		{
			return ProgramContext.GetProgram().ToString();
		}
		return "Roamer";
	}
}

internal static class LoggingBridge
{
	public static void ConfigureLogging(string source, BoxFolderProvider folderProvider, bool enabled)
	{
		// The first callback argument is passed to AppLogger as the message, together with the
		// exception.
		Action<string, Exception> onError = delegate (string guid, Exception ex)
		{
			AppLogger.GetInstance().Log(guid, ex, false, false);
		};
		Action<string> onInformation = delegate (string message)
		{
			AppLogger.GetInstance().Log(message, null, false, false);
		};
		// Both callbacks are registered before Localizer.dbl is called.
		Localizer.dbq(onError);
		Localizer.dbr(onInformation);
		// The callback ignores its path argument. It converts the pair that folderProvider.ljl
		// returns for the data into a KeyValueEntry.
		Localizer.dbl(source, string.Empty, "ALG WebViewMessenger", (string path, string data) => ToKeyValueEntry(folderProvider.ljl(data)), enabled);
	}

	private static KeyValueEntry ToKeyValueEntry(PluginCore.RPC.KeyValueStringString pair)
	{
		// A null pair yields a null entry and is not an error.
		if (pair == null)
		{
			return null;
		}
		KeyValueEntry entry = new KeyValueEntry();
		entry.key = pair.Key;
		entry.bev = pair.Value;
		return entry;
	}
}

internal class EmptyStringContractResolver : CamelCasePropertyNamesContractResolver
{
	protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
	{
		JsonProperty jsonProperty = base.CreateProperty(member, memberSerialization);
		// Only string-typed properties are wrapped. Other types keep the base camel-case
		// behaviour.
		if (jsonProperty.PropertyType == typeof(string))
		{
			NullValueHandling? nullValueHandling = jsonProperty.NullValueHandling;
			NullValueHandling valueOrDefault = NullValueHandling.Ignore;
			// Wraps unless the property explicitly sets NullValueHandling.Ignore. An unset value
			// counts as not Ignore.
			if (nullValueHandling.GetValueOrDefault() != valueOrDefault || !nullValueHandling.HasValue)
			{
				jsonProperty.ValueProvider = new EmptyStringValueProvider(jsonProperty.ValueProvider);
			}
		}
		return jsonProperty;
	}

private sealed class EmptyStringValueProvider : IValueProvider
{
	private IValueProvider valueProvider;

	public EmptyStringValueProvider(IValueProvider valueProvider)
	{
		if (valueProvider == null)
		{
			throw new ArgumentNullException("valueProvider");
		}
		this.valueProvider = valueProvider;
	}

	public object GetValue(object target)
	{
		// Null becomes an empty string when serializing, so such properties are written as ""
		// rather than null.
		object value = valueProvider.GetValue(target);
		if (value == null)
		{
			value = string.Empty;
		}
		return value;
	}

public void SetValue(object target, object value)
	{
		// Deserialization passes values through unchanged, so a JSON null stays null on the
		// object.
		valueProvider.SetValue(target, value);
	}
}
}/// <summary>
/// Representerar textegenskapen för ett Plugin Web-dokument som kan visas i PluginCore-programmet.
/// </summary>
internal sealed class TextPropertyDefinition : BasePropertyDefinition
{
	/// <summary>
	/// Display name resolved through Localizer.dbp when the instance is created. GetName and
	/// CreateBoxProperty reuse it.
	/// </summary>
	private readonly string name = Localizer.dbp("487c738022e56b57ffb18689f20e27dfacdb8bb6c28b7741c14121ad5f822e5342967252afa3c683");/// <inheritdoc/>
	[SpecialName]
	public override string GetName()
	{
		return name;
	}/// <inheritdoc/>
	[SpecialName]
	public override bool IsEditable()
	{
		return false;
	}/// <inheritdoc/>
	[SpecialName]
	public override int PropertyDefinitionId()
	{
		return -991;
	}/// <inheritdoc/>
	[SpecialName]
	public override List<AssetType> AssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Model,
			AssetType.IFC,
			AssetType.Drawing,
			AssetType.View
		};
	}/// <inheritdoc/>
	[SpecialName]
	public override int SortOrder()
	{
		return 225;
	}/// <inheritdoc/>
	[SpecialName]
	public override int DataType()
	{
		return 1;
	}/// <inheritdoc/>
	[SpecialName]
	public override PluginCore.RPC.PropertyTypeEnum PropertyType()
	{
		return PluginCore.RPC.PropertyTypeEnum.Text;
	}/// <inheritdoc/>
	public override PluginCore.RPC.CAD_BoxProperty CreateBoxProperty()
	{
		// Builds a blank property whose names all come from GetName. The text value is filled in
		// later by ApplyUploads or by the setter method.
		return new PluginCore.RPC.CAD_BoxProperty
		{
			DisplayValue = GetName(),
			Name = GetName(),
			PropertyName = GetName(),
			RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AssetTypes()),
			PropertyDefinitionMasterID = PropertyDefinitionId(),
			IsEditable = IsEditable(),
			PropertyType = PropertyType(),
			TextValue = null,
			DropdownValue = null
		};
	}/// <inheritdoc/>
	public override bool ShouldApply(UploadPluginBase upload)
	{
		return true;
	}/// <inheritdoc/>
	public override void ApplyUploads(UploadPluginBase upload, List<PluginCore.Upload.RPC.Models.PluginWeb_File> files)
	{
		foreach (PluginCore.Upload.RPC.Models.PluginWeb_File pluginWeb_File in files)
		{
			// Files for which cad returns no property are skipped silently.
			PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = cad(pluginWeb_File);
			if (cAD_BoxProperty == null)
			{
				continue;
			}
			try
			{
				// The text value shown is the file's Name.
				cAD_BoxProperty.TextValue = pluginWeb_File.Name;
			}
			catch (Exception ex)
			{
				AppLogger.GetInstance().Log("Programspecific error when getting wallpapers. FileName: " + pluginWeb_File.FileName, ex, false, false);
			}
		}
	}/// <inheritdoc/>
	public override bool __ne82958269ebee2463318a5b2(UploadPluginBase upload, PluginCore.Upload.RPC.Models.PluginWeb_File file, object value, ref string errorMessage)
	{
		// IsEditable returns false in this class, so the call sets errorMessage and returns false.
		if (!IsEditable())
		{
			errorMessage = file.Name + " cannot change value for this property.";
			return false;
		}
		string text = Convert.ToString(value);
		PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = cad(file);
		if (cAD_BoxProperty != null)
		{
			cAD_BoxProperty.TextValue = text;
			return true;
		}
		return false;
	}/// <inheritdoc/>
	public override string __ndfa792a2bb36c94445a1e7b2(PluginCore.Upload.RPC.Models.PluginWeb_File file)
	{
		PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = cad(file);
		if (cAD_BoxProperty != null)
		{
			return cAD_BoxProperty.TextValue;
		}
		// Logs when the file has no property and returns null instead of throwing.
		AppLogger.GetInstance().Log("File " + file.Guid + " with Autodesk guid does not have valid property.", null, true, true);
		return null;
	}
}

/// <summary>
/// Representerar datumegenskapen för ett Plugin Web-dokument som kan visas i PluginCore-programmet.
/// </summary>
internal sealed class DatePropertyDefinition : BasePropertyDefinition
{
	/// <summary>
	/// Display name resolved through Localizer.dbp when the instance is created.
	/// </summary>
	private readonly string name = Localizer.dbp("fa6135cb87eba63ecbd9e4ecf66ad771acdb8bb6c28b7741c14121ad5f822e5342967252afa3c683");/// <inheritdoc/>
	[SpecialName]
	public override string GetName()
	{
		return name;
	}/// <inheritdoc/>
	[SpecialName]
	public override bool IsEditable()
	{
		return false;
	}/// <inheritdoc/>
	[SpecialName]
	public override int PropertyDefinitionId()
	{
		return -989;
	}/// <inheritdoc/>
	[SpecialName]
	public override List<AssetType> AssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Model,
			AssetType.IFC,
			AssetType.Drawing,
			AssetType.View
		};
	}/// <inheritdoc/>
	[SpecialName]
	public override int SortOrder()
	{
		return 175;
	}/// <inheritdoc/>
	[SpecialName]
	public override int DataType()
	{
		return 4;
	}/// <inheritdoc/>
	[SpecialName]
	public override PluginCore.RPC.PropertyTypeEnum PropertyType()
	{
		return PluginCore.RPC.PropertyTypeEnum.Date;
	}/// <inheritdoc/>
	public override PluginCore.RPC.CAD_BoxProperty CreateBoxProperty()
	{
		return new PluginCore.RPC.CAD_BoxProperty
		{
			DisplayValue = GetName(),
			Name = GetName(),
			PropertyName = GetName(),
			RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AssetTypes()),
			PropertyDefinitionMasterID = PropertyDefinitionId(),
			IsEditable = IsEditable(),
			PropertyType = PropertyType(),
			TextValue = null,
			DropdownValue = null
		};
	}/// <inheritdoc/>
	public override bool ShouldApply(UploadPluginBase upload)
	{
		return true;
	}/// <inheritdoc/>
	public override void ApplyUploads(UploadPluginBase upload, List<PluginCore.Upload.RPC.Models.PluginWeb_File> files)
	{
		foreach (PluginCore.Upload.RPC.Models.PluginWeb_File pluginWeb_File in files)
		{
			PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = cad(pluginWeb_File);
			if (cAD_BoxProperty == null)
			{
				continue;
			}
			try
			{
				// Uses DateTime.TryParse, so parsing follows the current culture. An unparsable
				// LastUpload leaves DateTimeValue as it was.
				if (DateTime.TryParse(pluginWeb_File.LastUpload, out var result))
				{
					cAD_BoxProperty.DateTimeValue = result;
				}
			}
			catch (Exception ex)
			{
				AppLogger.GetInstance().Log("Programspecific error when getting wallpapers. FileName: " + pluginWeb_File.FileName, ex, false, false);
			}
		}
	}/// <inheritdoc/>
	public override bool __ne82958269ebee2463318a5b2(UploadPluginBase upload, PluginCore.Upload.RPC.Models.PluginWeb_File file, object value, ref string errorMessage)
	{
		// The guard is inverted compared with the text property. Since IsEditable returns false,
		// the call sets errorMessage and returns false without touching any property.
		if (IsEditable())
		{
			return true;
		}
		errorMessage = file.Name + " cannot change value for this property.";
		return false;
	}/// <inheritdoc/>
	public override string __ndfa792a2bb36c94445a1e7b2(PluginCore.Upload.RPC.Models.PluginWeb_File file)
	{
		PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = cad(file);
		if (cAD_BoxProperty != null)
		{
			// Returns null both when the file has no property and when no date has been set.
			return cAD_BoxProperty.DateTimeValue?.ToString();
		}
		return null;
	}
}

internal sealed class ProgramReference : TreeNode
{
	private readonly PluginCore.RPC.CADServiceCommandsCADProgramEnum program;
	private readonly string projectId;
	private readonly string fileName;
	public ProgramReference(string filename, PluginCore.RPC.CADServiceCommandsCADProgramEnum cadProgramEnum, string projectid)
	{
		if (string.IsNullOrWhiteSpace(filename))
		{
			// Null, empty and whitespace-only names are all rejected with ArgumentNullException.
			throw new ArgumentNullException("filename");
		}
		// A value cast from an integer that is not a defined member of the enum is rejected here.
		if (!Enum.IsDefined(typeof(PluginCore.RPC.CADServiceCommandsCADProgramEnum), cadProgramEnum))
		{
			throw new ArgumentNullException("cadProgramEnum");
		}
		if (projectid == null)
		{
			throw new ArgumentNullException("projectid");
		}
		// The all-zero Guid string and whitespace-only ids are rejected. Other strings are
		// accepted without being parsed as a Guid.
		if (projectid == Guid.Empty.ToString() || projectid.Trim() == string.Empty)
		{
			throw new ArgumentException("Must be a valid guid, got: " + projectid);
		}
		// Only the last path segment is kept, so any directory part of the name is not stored.
		fileName = Path.GetFileName(filename);
		program = cadProgramEnum;
		projectId = projectid;
	}

	[SpecialName]
	public override string __n87147915ccef93ea914a3889()
	{
		return "733c691c9b037daaf9bc4393ee7feddc";
	}

	public override XElement ToXml()
	{
		// Adds three attributes to the element built by the base class, keeping whatever the base
		// already wrote.
		XElement xElement2 = base.ToXml();
		xElement2.SetAttributeValue("43b077506cbc17c40dfcac7cadec128e", fileName);
		xElement2.SetAttributeValue("958f0a86f1cff28a2b06b0186c8cd3c0", program);
		xElement2.SetAttributeValue("19eddee82e6e6477144b745eefa9a567", projectId);
		return xElement2;
	}
}
