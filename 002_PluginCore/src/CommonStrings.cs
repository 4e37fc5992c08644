/*
 * Defines an upload policy that labels Drawing and View files with a level and elevation, and a
 * small immutable pair type. ApplyToFiles loads the building's levels and matches each file to an
 * export block: drawings go through the selected dropdown entry of property -997, and views go
 * through the sheet GUID. It then snaps the block to the nearest level and writes "name:elevation
 * m" into the file's box property. TryValidateFile rewrites that text when a block is picked, and
 * GetDisplayPath reads it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class CommonStrings : FileUploadPolicy
{
	readonly string key = SettingsCatalog.Translate(@"ff3ea51cd7fdb52225a690b2faf7c812");

	public CommonStrings()
	{
	}

	/// <summary>
	/// Created once per process from a new GUID; TryValidateFile treats a selected value equal to
	/// it as clearing the label.
	/// </summary>
	public static readonly string InstanceId = Guid.NewGuid().ToString();
	public override string GetDisplayName()
	{ return key; }
	public override bool RequiresFolder()
	{ return false; }
	public override int GetPropertyDefinitionId()
	{ return -995; }
	public override List<AssetType> GetAssetTypes()
	{ return new List<AssetType>
		{
			AssetType.Drawing,
			AssetType.View
		} .ToList();
	}
	public override int GetMaxFileCount()
	{ return 115; }
	public override int GetMinFileCount()
	{ return 11; }
	public override PropertyTypeEnum GetPropertyType()
	{ return PropertyTypeEnum.Text; }

	public override CAD_BoxProperty CreateBoxProperty()
	{
		CAD_BoxProperty A = new CAD_BoxProperty();
		A.DisplayValue = GetDisplayName();
		A.Name         = GetDisplayName();
		A.PropertyName = GetDisplayName();
		A.RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes());
		A.PropertyDefinitionMasterID = GetPropertyDefinitionId();

		A.IsEditable   = RequiresFolder();
		A.PropertyType = GetPropertyType();

		A.TextValue     = null;
		A.DropdownValue = null;
		return A;
	}

	public override bool CanApply(UploadControllerBase A)
	{ return true; }

	public override void ApplyToFiles(UploadControllerBase A, List<PluginWeb_File> B)
	{
		List<ViewLevel> L = new List<ViewLevel>(); 
		LevelMapping M = A.GetSessionInfo().GetService().GetLevelMapping
			(A.GetState().GetBuildingModel().BuildingID, A.GetState().GetBuildingModel().BuildingModelID);

		// A missing mapping leaves L empty, so no level is matched; levels without an elevation
		// are dropped so that later reads of Elevation.Value are safe.
		if(M?.Levels != null)
		{
			L = M.Levels.Where(R => R.Elevation.HasValue).ToList();
		}

		List<PluginInfo> KV = A.GetState().GetExportBlocks();

		foreach(PluginWeb_File At in B) // 遍歷所有檔案
		{
			PluginInfo C = null;
			WebPluginData bar = A.GetState().FindSheetByGuid(At.Guid);
			// Types other than these cases leave C null and are skipped, while Model and IFC jump
			// straight to the next file.
			switch(At.FileAssetType)
			{
			case AssetType.Drawing: // 圖紙
			{
				C = Search_DrawV2(bar, At, KV); break;
			}
			case AssetType.View:
			{
				C = Search_View(bar, KV); break;

			}

			case AssetType.Model:
			case AssetType.IFC:
			{ continue; }
			}
			if(C == null)
			{ continue; }
			
			// The level is stored on the block itself, replacing any earlier value (possibly with
			// null), so TryValidateFile later sees it.
			C.SetViewLevel(Search_Actual_Elev(C, L));
			
			CAD_BoxProperty D = FindBoxProperty(At);
			if(D != null)
			{
				if(C.GetViewLevel() == null)
				{
					// The format sections give two decimals for positive, negative and zero values
					// in invariant culture, e.g. a block named L3 with 3.456 gives "L3:3.46m".
					D.TextValue = C.Name + @":" +
						(C.GetVersion()).ToString(@"0.00;-0.00;0.00",
													CultureInfo.InvariantCulture) +
						@"m";
				}
				else
				{
					D.TextValue = C.GetViewLevel().Name + @":" +
(C.GetViewLevel().Elevation.Value).ToString(@"0.00;-0.00;0.00",
										CultureInfo.InvariantCulture) +
								  @"m";
				}
			}
		}
	}

	// 尋找正確圖紙第 n 視圖與標高
	PluginInfo Search_DrawV2(WebPluginData bar, PluginWeb_File B, List<PluginInfo> A)
	{
		// Without the dropdown property no block is matched; the selected entry's Id finds a sheet
		// item by GUID, and that item's Description must equal a block summary.
		CAD_BoxProperty P = B.GetPropertyIfExists(-997);
		if(P == null) { return null; }
		string dx = P.DropdownValue.SelectedEntry.Id;
		WebAbstractRecord D = bar.GetItems().Find(_ =>
												_.Guid == dx);
		return (D == null) || (D.Description == null) ? null :
			A.Find(_ => _.GetSummary() == D.Description);
	}

	// 尋找視圖

	PluginInfo Search_View(WebPluginData bar, List<PluginInfo> A)
	{ return A.Find(_ => _.GetAuthor() == bar.Guid); }

	/// <summary>
	/// Picks a level within 0.2 of the block's value; once one within 0.01 is found, only closer
	/// ones replace it, and before that each nearer level shrinks R. E.g. value 3.00 with levels
	/// 3.15, 3.05, 3.004 takes 3.15, then 3.05, then 3.004; with none within 0.2 it returns null.
	/// </summary>
	ViewLevel Search_Actual_Elev(PluginInfo D, List<ViewLevel> B)
	{
		bool F = false;

		double N       = 0.01;
		double R       = 0.2;
		double L       = D.GetVersion();
		ViewLevel Z = null;

		foreach(ViewLevel x in B)
		{
			if(Math.Abs(x.Elevation.Value - L) < R)
			{
				if(Math.Abs(x.Elevation.Value - L) < N)
				{
					N = Math.Abs(x.Elevation.Value - L);
					F = true;

					Z = x;
				}
				else if(!F)
				{
					R = Math.Abs(x.Elevation.Value - L);
					Z = x;
				}
			}
		}

		return Z;
	}

	/// <summary>
	/// Returns false without changes for an empty value or a summary matching no block; a missing
	/// box property also fails but puts a message naming the file in ext.
	/// </summary>
	public override bool TryValidateFile(UploadControllerBase A, PluginWeb_File B, object V, ref string ext)
	{
		CAD_BoxProperty KV = FindBoxProperty(B);
		if(KV != null) {
			string sv = Convert.ToString(V); // 取得選項 GUID
			if(string.IsNullOrEmpty(sv)) { return false; }
			if(sv == InstanceId)
			{
				KV.TextValue = string.Empty;
				return true;
			}
			PluginInfo IValue = A.GetState().GetExportBlocks().Find(_ => _.GetSummary() == sv);
			if(IValue == null) { return false; }
			if(IValue.GetViewLevel() != null)
			{
				KV.TextValue = IValue.GetViewLevel().Name + @":" +
(IValue.GetViewLevel().Elevation.Value).ToString(@"0.00;-0.00;0.00",
												  CultureInfo.InvariantCulture) + @"m" +
					@"";
				return true;
			}
			else
			{
				KV.TextValue = IValue.Name + @":" +
(IValue.GetVersion()).ToString(@"0.00;-0.00;0.00",
												CultureInfo.InvariantCulture) + @"m" +
					@"";
				return true;
			}
		}
		else
		{
			ext = B.Name + @" 文件缺少本體屬性, 下拉式列表更新失敗!";
			return false;
		}
	}

	public override string GetDisplayPath(PluginWeb_File B)
	{
		CAD_BoxProperty A = FindBoxProperty(B);
		return A != null ? A.TextValue : string.Empty;
	}
}

/// <summary>
/// Two instances are equal when both components are equal under the default comparers, or when they
/// are the same reference.
/// </summary>
internal sealed class KeyValueItem<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerHidden]
	public KeyValueItem(T0 a, T1 b)
	{
		this.first = a;
		this.second = b;
	}

	public T0 GetFirst()
	{
		var val = this;
		return val.first;
	}

	public T1 GetSecond()
	{
		var val = this;
		return val.second;
	}

	[DebuggerHidden]
	public override bool Equals(object o)
	{
		KeyValueItem<T0, T1> pair = default(KeyValueItem<T0, T1>);
		if (this == (pair = (o as KeyValueItem<T0, T1>)))
		{
			return true;
		}
		return ((pair != null) && EqualityComparer<T0>.Default.Equals(this.first, pair.first)) && EqualityComparer<T1>.Default.Equals(this.second, pair.second);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		return unchecked((((-1881495888 * -1521134295) + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(this.second));
	}

	[DebuggerHidden]
	public override string ToString()
	{
		return string.Format((IFormatProvider)null, @"<{0}, {1}>", new object[] { this.first, this.second });
	}
}
