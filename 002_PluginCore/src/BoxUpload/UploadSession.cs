/*
 * Holds the settings and state of one upload of a Revit document: identifying fields, two
 * reference slots, added and deleted id lists, owner, version, options and generation. Initialize
 * binds the session to a document and to the calling thread, and GetDocument then returns that
 * document only on the same thread. ToXml writes the references, id lists, owner, version, options
 * and generation into one XML element string, and LoadFromXml reads those same element names back.
 * Options are written out but read back into LoadedOptions, so a round trip leaves Options
 * unchanged. BuildContext and BuildPathTemplate combine ModelPath with the format profile or
 * folder name to build request objects.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using PluginCore.Upload.Models;
using PluginCore.RPC;

namespace BoxUpload
{
    public sealed class UploadSession
    {
        #region Filed and Properties

        /// <summary>
        /// Set together with thread by Initialize; GetDocument is the only accessor and checks the
        /// thread first.
        /// </summary>
        private Document doc;
        /// <summary>
        /// The thread that called Initialize; it stays null until Initialize runs.
        /// </summary>
        private Thread thread;
        public FormatProfile AuthContext;
        public Vector3D ApiClient;
        public string ModelName;
        public string FileName;
        public bool IncludesLinks;
        public bool IncludesWorksets;
        public string ModelPath;
        public int SourceCount;
        public int TargetCount;
        public PririLorSettings CadOptions;
        public int ElementTotal;
        public int ViewCount;
        public int FamilyCount;
        public int SheetCount;
        public ModelGeneration Generation;
        public bool IsComplete;
        public int RetryCount;
        public string DisplayName;
        public bool IsEnabled;
        public string Comment;
        public List<string> Tags;
        public string Owner;
        public string Region;
        public string PathTemplate;
        public string FolderName;
        public bool IsPublic;
        public bool IsArchived;
        public int? ProjectId;
        public int? SourceId;
        public string Note;
        public bool IsActive;
        public int Version;
        public bool IsLocked;
        public int? TargetId;
        public string Checksum;
        public bool IsValid;
        public string LookupKey = StringResolver.Decode(344065331);
        public List<UploadSession> ChildSessions = new List<UploadSession>();
        public bool ShouldUpload = true;
        public bool ShouldExport = true;
        public bool ShouldSync = true;
        public bool ShouldValidate = true;
        /// <summary>
        /// The two slots are written and read in this order under two fixed element names;
        /// LoadFromXml replaces both with new empty objects before parsing.
        /// </summary>
        public FileReference FirstReference = new FileReference();
        public FileReference SecondReference = new FileReference();
        public bool ShouldCompress = true;
        public bool ShouldOverwrite = true;
        public bool ShouldNotify = true;
        public bool ShouldLog = true;
        public List<Tuple<string, string>> ExtraHeaders = new List<Tuple<string, string>>();
        public List<Tuple<string, string>> ExtraFields = new List<Tuple<string, string>>();
        public List<ChangeRecord> PendingChanges = new List<ChangeRecord>();
        public List<ChangeRecord> Changes = new List<ChangeRecord>();
        public List<PririLorFile> Files = new List<PririLorFile>();
        public Dictionary<string, string> Metadata = new Dictionary<string, string>();
        /// <summary>
        /// Each entry becomes its own element in ToXml, in list order, and duplicates are written
        /// as they are.
        /// </summary>
        public List<string> DeletedIds = new List<string>();
        public List<string> AddedIds = new List<string>();
        public List<LevelRecord> LevelRecords = new List<LevelRecord>();
        public string OwnerName = string.Empty;
        public string OwnerEmail = string.Empty;
        /// <summary>
        /// Filled only by LoadFromXml; ToXml writes Options instead, so values loaded here do not
        /// reach the next ToXml unless copied into Options.
        /// </summary>
        public Dictionary<string, string> LoadedOptions = new Dictionary<string, string>();
        public Dictionary<string, string> Options = new Dictionary<string, string>();
        public bool IsInitialized = true;

        public sealed class FileReference
        {
            public string Id;

            public string Title;

            public string Location;

            /// <summary>
            /// String.Concat treats null fields as empty, so a reference with only Id set still
            /// yields Id followed by two separators.
            /// </summary>
            public override string ToString()
            {
                return String.Concat(this.Id, StringResolver.Decode(344065291),
                    this.Title, StringResolver.Decode(344065291), this.Location);
            }
        }

        public sealed class LevelRecord
        {
            public int ElementId;

            public string LevelName;

            public string LevelCode;

            public string LevelGroup;

            public LevelUserTypeEnum UserType;

            public double? Elevation;
        }

        public sealed class ChangeRecord
        {
            public int ElementId;
            public int? ParentId;
            public ChangeKind Kind;
            public string Name;
            public string Path;
            public string Value;
            public string Description;
            public string Source;
            public string ExternalId;

            public enum ChangeKind
            {
                New = 0,
                Update = 1,
                Delete = 2,
                Invalid = 3,
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Must be called on the thread that will later call GetDocument, because that thread is
        /// recorded here and checked there. The two flags come from the same helper with the
        /// boolean pair reversed: (false, true) and (true, false).
        /// </summary>
        public void Initialize(Document doc)
        {
            this.thread = Thread.CurrentThread;
            this.doc = doc;
            IncludesLinks = RevitDocumentHelpers.HasMatchingViewType(this.doc, false, true);
            IncludesWorksets = RevitDocumentHelpers.HasMatchingViewType(this.doc, true, false);
        }

        public Document GetDocument()
        {
            var currentThread = Thread.CurrentThread;

            // Compares Thread objects by reference, so a call from any other thread throws. If
            // Initialize never ran, thread is null and every call throws.
            if (currentThread != this.thread)
            {
                throw new InvalidOperationException(StringResolver.Decode(344065342));
            }

            return this.doc;
        }

        #endregion

        #region Model Info Management
        /// <summary>
        /// AuthContext must be set; its primary format supplies the code passed along with
        /// ModelPath.
        /// </summary>
        public ExceptionThrowingComparer BuildContext()
        {
            TextPreset format = this.AuthContext.PrimaryFormat();
            return new ExceptionThrowingComparer(this.ModelPath, format.GetCode());
        }

        public RequestContext BuildPathTemplate()
        {
            // PathTemplate must be non-null; Replace substitutes every occurrence of the first
            // resolved string with the second.
            string path = this.PathTemplate.Replace(StringResolver.Decode(344065396), StringResolver.Decode(344065388));
            return new RequestContext(RequestContext.CreateRequestInfo(this.ModelPath, this.FolderName), path);
        }

        /// <summary>
        /// Uses the indexer instead of Add, so a repeated ElementId does not throw and the last
        /// record wins: records (5, "A") then (5, "B") give {5: "B"}.
        /// </summary>
        public Dictionary<int, string> GetLevelNames()
        {
            Dictionary<int, string> IdLevel = new Dictionary<int, string>();
            foreach (LevelRecord levelRecord in this.LevelRecords)
            {
                IdLevel[levelRecord.ElementId] = levelRecord.LevelName;
            }
            return IdLevel;
        }

        /// <summary>
        /// A null viewName leaves that root attribute out; LoadFromXml does not read it back.
        /// </summary>
        public string ToXml(string viewName)
        {
            XElement doc = new XElement(StringResolver.Decode(344065471));

            FileReference[] references = new FileReference[] { this.FirstReference, this.SecondReference };
            string[] referenceNames = new string[] { StringResolver.Decode(344065491), StringResolver.Decode(344065503) };

            // The two arrays are paired by index. SetAttributeValue with a null value adds no
            // attribute, so a reference with a null Title is written without that attribute and
            // reads back as null.
            for (int i = 0; i < 2; i++)
            {
                XElement element = new XElement(referenceNames[i]);
                element.SetAttributeValue(StringResolver.Decode(344065482), references[i].Title);
                element.SetAttributeValue(StringResolver.Decode(344065505), references[i].Id);
                element.SetAttributeValue(StringResolver.Decode(344065040), references[i].Location);
                doc.Add(element);
            }

            foreach (var bItem in this.DeletedIds)
            {
                XElement element = new XElement(StringResolver.Decode(344065028));
                element.SetAttributeValue(StringResolver.Decode(344077602), bItem);
                doc.Add(element);
            }

            foreach (var bItem in this.AddedIds)
            {
                XElement element = new XElement(StringResolver.Decode(344065076));
                element.SetAttributeValue(StringResolver.Decode(344077602), bItem);
                doc.Add(element);
            }

            XElement ownerElement = new XElement(StringResolver.Decode(344065067));
            ownerElement.SetAttributeValue(StringResolver.Decode(344065111), this.OwnerName);
            ownerElement.SetAttributeValue(StringResolver.Decode(344065090), this.OwnerEmail);
            doc.Add(ownerElement);

            // Stored as a root attribute in decimal text; LoadFromXml parses it with TryParse.
            doc.SetAttributeValue(StringResolver.Decode(344065103), this.Version.ToString());

            foreach (KeyValuePair<string, string> option in this.Options)
            {
                XElement element = new XElement(StringResolver.Decode(344077581));
                element.SetAttributeValue(StringResolver.Decode(344077602), option.Key);
                element.SetAttributeValue(StringResolver.Decode(344077615), option.Value);
                doc.Add(element);
            }

            if (viewName != null)
            {
                doc.SetAttributeValue(StringResolver.Decode(344065123), viewName);
            }

            XElement generationElement = new XElement(StringResolver.Decode(344065133));
            // The enum is stored in its ToString name form, which Enum.Parse in LoadFromXml turns
            // back into the same value.
            generationElement.SetAttributeValue(StringResolver.Decode(344065159), this.Generation);
            doc.Add(generationElement);
            // XElement.ToString returns indented text without an XML declaration.
            return doc.ToString();
        }

        /// <summary>
        /// The id lists and references are reset before the null check. A null input therefore
        /// leaves them empty, while owner, version, options and generation keep their previous
        /// values.
        /// </summary>
        public void LoadFromXml(string settingInfo)
        {
            this.AddedIds.Clear();
            this.DeletedIds.Clear();
            this.FirstReference = new FileReference();
            this.SecondReference = new FileReference();

            if (settingInfo == null) return;

            // Text before the marker is dropped so that only the XML part is parsed. If the marker
            // is absent, nothing further is read.
            int index = settingInfo.IndexOf(StringResolver.Decode(344065165));
            if (index >= 0)
            {
                // Any exception stops reading at that point and is logged. Fields already filled
                // keep their new values and later fields keep their old ones.
                try
                {
                    settingInfo = settingInfo.Substring(index);
                    XDocument doc = XDocument.Parse(settingInfo);
                    foreach (var ele in doc.Root.Elements(StringResolver.Decode(344065028)))
                    {
                        // Each id element must carry the id attribute; a missing one throws and
                        // ends the load here.
                        this.DeletedIds.Add(ele.Attribute(StringResolver.Decode(344077602)).Value);
                    }
                    foreach (var ele in doc.Root.Elements(StringResolver.Decode(344065076)))
                    {
                        this.AddedIds.Add(ele.Attribute(StringResolver.Decode(344077602)).Value);
                    }

                    FileReference[] references = new FileReference[] { this.FirstReference, this.SecondReference };
                    string[] referenceNames = new string[] { StringResolver.Decode(344065491), StringResolver.Decode(344065503) };
                    for (int i = 0; i < 2; i++)
                    {
                        // Both reference elements must exist, or Attribute is called on null and
                        // the load stops. The three attributes are optional and become null when
                        // absent.
                        XElement element = doc.Root.Element(referenceNames[i]);
                        XAttribute title = element.Attribute(StringResolver.Decode(344065482));
                        XAttribute id = element.Attribute(StringResolver.Decode(344065505));
                        XAttribute location = element.Attribute(StringResolver.Decode(344065040));

                        references[i].Title = title == null ? null : title.Value;
                        references[i].Id = id == null ? null : id.Value;
                        references[i].Location = location == null ? null : location.Value;
                    }

                    // The owner element is optional; when it is missing, OwnerName and OwnerEmail
                    // keep their previous values rather than being cleared.
                    XElement ownerElement = doc.Root.Element(StringResolver.Decode(344065067));
                    if (ownerElement != null)
                    {
                        XAttribute ownerName = ownerElement.Attribute(StringResolver.Decode(344065111));
                        XAttribute ownerEmail = ownerElement.Attribute(StringResolver.Decode(344065090));
                        this.OwnerName = ownerName == null ? string.Empty : ownerName.Value;
                        this.OwnerEmail = ownerEmail == null ? string.Empty : ownerEmail.Value;
                    }

                    XAttribute version = doc.Root.Attribute(StringResolver.Decode(344065103));
                    // Reset first so that a missing attribute gives 0. TryParse also writes 0 on
                    // failure, so "abc" yields 0.
                    this.Version = 0;
                    if (version != null)
                    {
                        Int32.TryParse(version.Value, out Version);
                    }

                    // On repeated keys the first occurrence is kept and later ones are skipped.
                    // Each option element needs both attributes, or the load stops.
                    this.LoadedOptions.Clear();
                    foreach (var option in doc.Root.Elements(StringResolver.Decode(344077581)))
                    {
                        if (!this.LoadedOptions.ContainsKey(option.Attribute(StringResolver.Decode(344077602)).Value))
                        {
                            this.LoadedOptions.Add(option.Attribute(StringResolver.Decode(344077602)).Value, option.Attribute(StringResolver.Decode(344077615)).Value);
                        }
                    }

                    XAttribute generation = doc.Root.Element(StringResolver.Decode(344065133))?.Attribute(StringResolver.Decode(344065159));
                    // A missing element or attribute gives ModelGeneration.None. Enum.Parse
                    // accepts names and numeric strings, and throws for unknown names; that
                    // exception is caught below.
                    Generation = generation == null ? ModelGeneration.None : (ModelGeneration)Enum.Parse(typeof(ModelGeneration), generation.Value);
                }
                catch (Exception ex)
                {
                    // Failures are logged rather than rethrown, so callers get no signal that the
                    // load was partial.
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344065184), ex, false, false);
                }
            }
        }
        #endregion
    }
}
