/*
 * Nested helper types for the partial ProjectHelper class. FmMetaData carries FM import flags, a
 * building id and two mapping lists. DelegateCache holds small selector and predicate methods over
 * Revit elements, exported items, WMI objects, zip entries and geometry, along with static
 * delegate fields of matching shapes and one shared instance. RevitTimedSession is a Revit-typed
 * CadExporter whose timeout is given in minutes. The last three classes each hold a single value
 * that must be assigned first, and each tests incoming items against it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Management;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using ExportedItem = App.Revit.Ui.ExportOptions.dje_qXXPN3DGWJXHUXCGJ72ECYWJEPNE2LYMRETW6ER2JY6Y7TJMZADFQ_ejd;

public sealed partial class ProjectHelper
{
	/// <summary>
	/// Both mapping lists start empty rather than null, so callers can add to them on a fresh
	/// instance without a null check.
	/// </summary>
	public class FmMetaData
	{
		public bool SubmitChanges;

		public bool UpdateAreas;

		public bool ManualFmImport;

		public int BuildingBaseId;

		public List<RevitFmRoomMapping> RoomMappings = new List<RevitFmRoomMapping>();

		public List<RoomLevelMapping> RoomLevelMappings = new List<RoomLevelMapping>();
	}

	/// <summary>
	/// MapRoomMapping builds this from a tuple: Item1 becomes the FM match name and Item2 the Revit
	/// parameter name.
	/// </summary>
	public class RevitFmRoomMapping
	{
		public string CalbedexFmMatchName;

		public string RevitParameterName;
	}

	/// <summary>
	/// Links one level unique id to one room unique id.
	/// </summary>
	public class RoomLevelMapping
	{
		public string LevelUniqueId;

		public string RoomUniqueId;
	}

	[Serializable]
	private sealed class DelegateCache
	{
		/// <summary>
		/// The master definition id becomes Key and DummyString becomes Value. A null property
		/// throws.
		/// </summary>
		internal KeyValueIntString MapPropertyToKeyValue(PririLorProperty property)
		{
			return new KeyValueIntString
			{
				Key = property.PropertyDefinitionMasterID,
				Value = property.DummyString
			};
		}

		internal RevitFmRoomMapping MapRoomMapping(Tuple<string, string> pair)
		{
			return new RevitFmRoomMapping
			{
				CalbedexFmMatchName = pair.Item1,
				RevitParameterName = pair.Item2
			};
		}

		/// <summary>
		/// Passing a null view asks Revit for the model-space box. Elements without geometry return
		/// null, so the result is false for them.
		/// </summary>
		internal bool HasBoundingBox(Element element)
		{
			return element.get_BoundingBox(null) != null;
		}

		/// <summary>
		/// Returns true only when all four checks pass: the element has a bounding box, is not a
		/// RevitLinkType, is not a CADLinkType, and icb returns true. For example, a CADLinkType
		/// that has a box fails the third check and yields false.
		/// </summary>
		internal bool IsSupportedLink(Element element)
		{
			bool flag = element.get_BoundingBox(null) != null;
			bool result;
			if (flag)
			{
				bool flag2 = !(element is RevitLinkType);
				if (flag2)
				{
					bool flag3 = !(element is CADLinkType);
					if (flag3)
					{
						// Once the earlier checks pass, icb's answer is the result.
						bool flag4 = !ProjectHelper.icb(element);
						if (flag4)
						{
							result = false;
						}
						else
						{
							result = true;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		internal string GetModelName(ExportedItem item)
		{
			return item.mdl;
		}

		internal string GetExternalId(ExportedItem item)
		{
			return item.mdm;
		}

		internal bool IsStatusNew(ExportedItem item)
		{
			return item.mdj == ExportedItem.dje_q5CH7RBP6FM6KD2RWXHTE244HMTUX5TH9UPAP4PAZMEQQ4EBY2HBQ_ejd.New;
		}

		/// <summary>
		/// This compares against the same New state as IsStatusNew, so the two always agree.
		/// </summary>
		internal bool IsStatusNewFlagged(ExportedItem item)
		{
			return item.mdj == ExportedItem.dje_q5CH7RBP6FM6KD2RWXHTE244HMTUX5TH9UPAP4PAZMEQQ4EBY2HBQ_ejd.New;
		}

		internal bool IsPrefixedName(string name)
		{
			// StartsWith(string) compares using the current culture. A null name throws.
			return name.StartsWith(ResourceStrings.hws(445973838));
		}

		internal bool IsStatusDeleted(ExportedItem item)
		{
			return item.mdj == ExportedItem.dje_q5CH7RBP6FM6KD2RWXHTE244HMTUX5TH9UPAP4PAZMEQQ4EBY2HBQ_ejd.Delete;
		}

		internal bool IsKtsEnabled(aqa value)
		{
			return value.kts;
		}

		internal bool IsModelFile(PririLorFile file)
		{
			return file.ModelFile;
		}

		/// <summary>
		/// Reads the length from disk at the path in ies. FileInfo.Length throws if no file exists
		/// there.
		/// </summary>
		internal long GetFileSize(afd file)
		{
			return new FileInfo(file.ies).Length;
		}

		internal bool IsKtsActive(aqa value)
		{
			return value.kts;
		}

		internal string GetModelId(ExportedItem item)
		{
			return item.mdl;
		}

		internal bool ReadWmiBool(ManagementObject managementObject)
		{
			// GetPropertyValue returns object. Unboxing throws if the value is null or is not a
			// bool.
			return (bool)managementObject.GetPropertyValue(ResourceStrings.hws(445973815));
		}

		internal string ReadWmiString(ManagementObject managementObject)
		{
			// A string cast lets a null property value through as null.
			return (string)managementObject.GetPropertyValue(ResourceStrings.hws(445983549));
		}

		internal bool IsMuType(ga value)
		{
			return value is mu;
		}

		internal bool IsKtsSet(aqa value)
		{
			return value.kts;
		}

		internal bool IsNamedZipEntry(ZipArchiveEntry entry)
		{
			// Name is only the last path segment of the entry, so folders in FullName do not
			// affect the suffix test.
			return entry.Name.EndsWith(ResourceStrings.hws(445973817));
		}

		internal int GetDrawingId(UploadResultDrawingInfo drawingResult)
		{
			return drawingResult.ID;
		}

		internal XYZ GetLineOrigin(Line line)
		{
			return line.Origin;
		}

		internal double GetXCoordinate(XYZ point)
		{
			return point.X;
		}

		internal double GetYCoordinate(XYZ point)
		{
			return point.Y;
		}

		internal double GetZCoordinate(XYZ point)
		{
			return point.Z;
		}

		internal double GetLevelElevation(Level level)
		{
			return level.Elevation;
		}

		public static Func<PririLorProperty, KeyValueIntString> PropertyKeyValueMapper;

		public static Func<Tuple<string, string>, RevitFmRoomMapping> RoomMappingFactory;

		public static Func<Tuple<string, string>, RoomLevelMapping> RoomLevelMappingFactory;

		public static Func<Element, bool> ElementHasBounds;

		public static Func<Element, bool> ElementIsLinkCandidate;

		public static Func<ExportedItem, string> ItemModelNameSelector;

		public static Func<ExportedItem, string> ItemExternalIdSelector;

		public static Func<ExportedItem, bool> ItemNewStatusFilter;

		public static Func<ExportedItem, bool> ItemActiveFilter;

		public static Func<object, string> ObjectToText;

		public static Func<string, bool> IsPrefixedNameFilter;

		public static Func<ExportedItem, bool> ItemKtsFilter;

		public static Func<ExportedItem, string> ItemModelIdSelector;

		public static Func<string, double, amn> MakeFmItem;

		public static Func<aqa, bool> AqaActiveFilter;

		public static Func<aqa, bool> AqaEnabledFilter;

		public static Predicate<PririLorFile> ModelFilePredicate;

		public static Func<PririLorFile, bool> ModelFileFilter;

		public static Func<afd, long> FileSizeSelector;

		public static Func<aqa, bool> AqaSelectedFilter;

		public static Func<aqa, bool> AqaVisibleFilter;

		public static Func<afd, bool> FileExistsFilter;

		public static Func<ExportedItem, string> ItemDeletedSelector;

		public static Func<ManagementObject, bool> WmiBoolSelector;

		public static Func<ManagementObject, string> WmiStringSelector;

		public static Func<ga, bool> MuTypeFilter;

		public static Func<aqa, bool> AqaPinnedFilter;

		public static Func<aqa, bool> AqaLockedFilter;

		public static Func<ZipArchiveEntry, bool> ZipEntryNameFilter;

		public static Func<UploadResultDrawingInfo, string> DrawingIdText;

		public static Func<UploadResultDrawingInfo, int> DrawingIdSelector;

		public static Func<PririLorProperty, KeyValueIntString> PropertyKeyValueSelector;

		public static Func<Line, XYZ> LineOriginSelector;

		public static Func<XYZ, double> XCoordinateSelector;

		public static Func<XYZ, double> YCoordinateSelector;

		public static Func<XYZ, double> ZCoordinateSelector;

		public static Func<Grid, string> GridNameSelector;

		public static Func<Level, double> LevelElevationSelector;

		public static readonly DelegateCache Instance = new DelegateCache();
	}

	private sealed class RevitTimedSession : CadExporter
	{
		public RevitTimedSession(string name, int projectId, string path, int timeoutMinutes) : base(name, projectId, path, CADProgramEnum.Revit)
		{
			// Converts minutes to milliseconds, so 5 becomes 300000. The int product only fits for
			// up to 35791 minutes.
			this.gea = timeoutMinutes * 60 * 1000;
		}
	}

	private sealed class EntryFilterState
	{
		/// <summary>
		/// Looks up entry.eds as a key. EntriesByName must be assigned first, and a null key
		/// throws.
		/// </summary>
		internal bool ContainsEntry(mu entry)
		{
			return this.EntriesByName.ContainsKey(entry.eds);
		}

		public Dictionary<string, byte[]> EntriesByName;

		public Func<mu, bool> EntryPredicate;
	}

	private sealed class ZipEntryMatcher
	{
		/// <summary>
		/// FullName includes the folder path, so a match can occur anywhere in the path. Contains
		/// is an ordinal, case-sensitive substring test.
		/// </summary>
		internal bool MatchesEntryPath(ZipArchiveEntry entry)
		{
			return entry.FullName.Contains(this.Target.edu);
		}

		public mu Target;
	}

	private sealed class ExternalIdMatcher
	{
		internal bool MatchesExternalId(PririLorFile file)
		{
			// String == compares ordinally, so two null ids count as a match.
			return file.ExternalID == this.Reference.mdm;
		}

		public ExportedItem Reference;
	}
}
