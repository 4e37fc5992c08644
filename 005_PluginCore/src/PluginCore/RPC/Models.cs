/*
 * Plain data-transfer classes for PluginCore.RPC: each public property reads and writes its own
 * private field with no validation or conversion. As a result, unset ints read 0, bools read
 * false, and strings, lists, arrays and nullable ints read null. Every class is marked
 * ComVisible(false). PropertyValue nests SimpleDate and SimpleDateTime, and PostTaskPhoto holds a
 * KeyValueShared list.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;


namespace PluginCore.RPC
{
   /// <summary>
   /// Data holds the raw bytes, while FileName and Extension are separate strings; nothing here
   /// derives one from the other or checks that they agree.
   /// </summary>
   [ComVisible(false)]
   public class PostTaskPhoto
   {
      public List<KeyValueShared> Metadata { get => metadata; set => metadata = value; }
      public byte[] Data { get => data; set => data = value; }
      /// <summary>
      /// As a plain int this reads 0 when never set, so an absent ID can't be told from ID 0. The
      /// nullable UploadID and AreaFileRevisionID use null for that instead.
      /// </summary>
      [DataMember(IsRequired = false)]
      public int CommentRevisionAttachmentID { get => commentRevisionAttachmentID; set => commentRevisionAttachmentID = value; }
      public string Extension { get => extension; set => extension = value; }
      [DataMember(IsRequired = false)]
      public int? UploadID { get => uploadID; set => uploadID = value; }
      [DataMember(IsRequired = false)]
      public int? AreaFileRevisionID { get => areaFileRevisionID; set => areaFileRevisionID = value; }
      public string FileName { get => fileName; set => fileName = value; }
      [DataMember(IsRequired = false)]
      public string BinaryStoreGuid { get => binaryStoreGuid; set => binaryStoreGuid = value; }

      List<KeyValueShared> metadata;
      byte[] data;
      int commentRevisionAttachmentID;
      string extension;
      int? uploadID;
      int? areaFileRevisionID;
      string fileName;
      string binaryStoreGuid;
   }
}


namespace PluginCore.RPC
{
   /// <summary>
   /// Holds one value in several shapes: text, date, date-time and list selections. The class
   /// doesn't enforce which shape is filled or keep them consistent.
   /// </summary>
   [ComVisible(false)]
   public class PropertyValue
   {
      public int MasterID { get => masterID; set => masterID = value; }
      public string Name { get => name; set => name = value; }
      public string StoredValue { get => storedValue; set => storedValue = value; }
      public string DisplayValue { get => displayValue; set => displayValue = value; }
      [DataMember(IsRequired = false)]
      public SimpleDate DateValue { get => dateValue; set => dateValue = value; }
      [DataMember(IsRequired = false)]
      public SimpleDateTime DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
      /// <summary>
      /// Null until assigned, not an empty list.
      /// </summary>
      [DataMember(IsRequired = false)]
      public List<string> ListSelectionValues { get => listSelectionValues; set => listSelectionValues = value; }
      [DataMember(IsRequired = false)]
      public string InstanceID { get => instanceID; set => instanceID = value; }

      int masterID;
      string name;
      string storedValue;
      string displayValue;
      SimpleDate dateValue;
      SimpleDateTime dateTimeValue;
      List<string> listSelectionValues;
      string instanceID;
   }
}

namespace PluginCore.RPC
{
   /// <summary>
   /// Each location field is independent, so RelativeFileUrl is not computed from FileUrl.
   /// </summary>
   [ComVisible(false)]
   public class RemoteDescriptionFile
   {
      public string FileName { get => fileName; set => fileName = value; }
      public string FileUrl { get => fileUrl; set => fileUrl = value; }
      public string RelativeFileUrl { get => relativeFileUrl; set => relativeFileUrl = value; }
      public int? UploadID { get => uploadID; set => uploadID = value; }
      public string S3FileID { get => s3FileID; set => s3FileID = value; }
      public string ThumbnailUrl { get => thumbnailUrl; set => thumbnailUrl = value; }
      [DataMember(IsRequired = false)]
      public int? PropertyDescriptionFieldID { get => propertyDescriptionFieldID; set => propertyDescriptionFieldID = value; }

      string fileName;
      string fileUrl;
      string relativeFileUrl;
      int? uploadID;
      string s3FileID;
      string thumbnailUrl;
      int? propertyDescriptionFieldID;
   }
}

namespace PluginCore.RPC
{
   [ComVisible(false)]
   public class ResponseLevelsElevationMapping
   {
      public double Elevation { get => elevation; set => elevation = value; }
      public string ExternalID { get => externalID; set => externalID = value; }

      double elevation;
      string externalID;
   }
}

namespace PluginCore.RPC
{
   /// <summary>
   /// Nothing ties NewVersionAvailable to VersionValid, so any combination of the two can be set.
   /// </summary>
   [ComVisible(false)]
   public class ResponseVersionInfo
   {
      public bool VersionValid { get => versionValid; set => versionValid = value; }
      public bool NewVersionAvailable { get => newVersionAvailable; set => newVersionAvailable = value; }
      public string ExtraInformation { get => extraInformation; set => extraInformation = value; }

      bool versionValid;
      bool newVersionAvailable;
      string extraInformation;
   }
}

namespace PluginCore.RPC
{
   /// <summary>
   /// Stores three bare ints with no range checks: Month 13 is kept as given, and an unset instance
   /// has all three at 0.
   /// </summary>
   [ComVisible(false)]
   public class SimpleDate
   {
      public int Year { get => year; set => year = value; }
      public int Month { get => month; set => month = value; }
      public int Day { get => day; set => day = value; }

      int year;
      int month;
      int day;
   }
}

namespace PluginCore.RPC
{
   /// <summary>
   /// Has no seconds or offset, and Hour and Minute aren't checked against 0–23 or 0–59.
   /// </summary>
   [ComVisible(false)]
   public class SimpleDateTime
   {
      public int Year { get => year; set => year = value; }
      public int Month { get => month; set => month = value; }
      public int Day { get => day; set => day = value; }
      public int Hour { get => hour; set => hour = value; }
      public int Minute { get => minute; set => minute = value; }

      int year;
      int month;
      int day;
      int hour;
      int minute;
   }
}

namespace PluginCore.RPC
{
   /// <summary>
   /// Nothing here compares Used with Max. With MaxDrawings 10 and UsedDrawings 10, no room is left
   /// only if the caller computes 10 − 10 = 0.
   /// </summary>
   [ComVisible(false)]
   public class SiteRestrictions
   {
      public int MaxBuildingPolygons { get => maxBuildingPolygons; set => maxBuildingPolygons = value; }
      public int UsedBuildingPolygons { get => usedBuildingPolygons; set => usedBuildingPolygons = value; }
      public int MaxDrawings { get => maxDrawings; set => maxDrawings = value; }
      public int UsedDrawings { get => usedDrawings; set => usedDrawings = value; }
      public bool HasElements { get => hasElements; set => hasElements = value; }
      public bool Surroundings { get => surroundings; set => surroundings = value; }
      [DataMember(IsRequired = false)]
      public bool LevelsAllowed { get => levelsAllowed; set => levelsAllowed = value; }

      int maxBuildingPolygons;
      int usedBuildingPolygons;
      int maxDrawings;
      int usedDrawings;
      bool hasElements;
      bool surroundings;
      bool levelsAllowed;
   }
}

