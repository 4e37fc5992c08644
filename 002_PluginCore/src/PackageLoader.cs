using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SkiaSharp;

#pragma warning disable 0219, 1591

/// <summary>
/// Loads a packaged drawing (archive or folder) into elements and page links.
/// </summary>
internal sealed partial class PackageLoader : DrawingLoader
{
    /// <summary>
    /// Loads the package found at the given path into the given page.
    /// </summary>
    /// <param name="sourcePath">The path of the package archive or folder.</param>
    /// <param name="page">The page that receives the elements and links.</param>
    /// <param name="options">The conversion options.</param>
    /// <param name="compressTextures">Whether oversized textures are compressed and the archive is rewritten.</param>
    /// <param name="engine">The scan engine passed on to the geometry parser.</param>
    public static void Load(string sourcePath, ref DrawingLoader.Page page, Dictionary<string, string[]> options, bool compressTextures, ScanEngineBase engine) {
        List<DrawingLoader.PageLink> links = new List<DrawingLoader.PageLink>();
        List<SheetElement> elements = new List<SheetElement>();
        string workPath = null;

        try {
            workPath = ResolveSourcePath(sourcePath);
            if (workPath == null)
                {
                    page = null;
                }
                elements = ReadPackage(workPath, out links, options, engine); //try convert to models
            // Compression runs while the extracted folder still exists, and before the finally
            // block deletes it. Repacking happens only when the source was an archive, so a plain
            // folder is changed in place.
            if (compressTextures && CompressOversizedTextures(workPath, elements) && workPath != sourcePath) 
            {
                Repack(workPath, sourcePath); 
            }
        }
        catch (NotSupportedException ex) {
            throw ex;
        }
        catch (Exception) {
            throw;
        }
        finally {
            // Only a folder this method extracted is deleted. A folder passed in directly is left
            // in place. This runs before the page is filled, and also when an exception is thrown.
            if (workPath != sourcePath)
                DeletePath(workPath);
        }
           
        // This is reached only without an exception, so a failed load leaves the page's lists
        // unchanged.
        page.Entities = elements;
        page.PageLinks = links;
    }

    /// <summary>
    /// Finds textures that are too big and compresses them in the given folder.
    /// </summary>
    /// <param name="folder">The folder holding the package files.</param>
    /// <param name="elements">The loaded elements.</param>
    /// <returns>True if oversized textures were found.</returns>
    private static bool CompressOversizedTextures(string folder, List<SheetElement> elements) {
        Dictionary<string, ImageInfo> oversized = new Dictionary<string, ImageInfo>();
        Dictionary<string, List<MapRegion>> imgNameToRevitObjs = new Dictionary<string, List<MapRegion>>(); //map from compresed image hex name to corresponding regions
        Dictionary<string, ImageGroup> groups = new Dictionary<string, ImageGroup>(); //map from image content hash to index in file names 
        List<string> ext = new List<string>(){
            ".jpg"
        };
        //try to find textures that are too big
        foreach (SheetElement element in elements) {
            MapRegion region = element as MapRegion;
            if (region?.ImageData == null)
                continue; //jump over regions without image data
            if (region.Points?.Count > 0){ //textured by uv
                // 1000 is the resolution above which a texture counts as oversized. Only regions
                // with image data and at least one point are considered.
                CollectOversizedTexture(region, 1000, oversized, imgNameToRevitObjs);
            }
        }
        if (oversized.Count > 0) { //there are textures that are too big
            //load all image files
            string[] fileNames = System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).Where(
                    p => ext.IndexOf(System.IO.Path.GetExtension(p)) >= 0).ToArray();
            // The first file with a given content becomes the group's Index. Later identical files
            // go to Duplicates, so each content is encoded once and then copied.
            for (int n = 0; n < fileNames.Count(); n++) {
                string hash = HashUtility.ComputeMd5Base64(System.IO.File.ReadAllBytes(fileNames[n]));
                if (groups.ContainsKey(hash))
                    groups[hash].Duplicates.Add(n);
                else
                {
                    ImageGroup group = new ImageGroup(n);
                    groups.Add(hash, group);
                }
            }
            //compress too big images   
            foreach (var obj in oversized)                
            {
                // A failure is caught per image, so one undecodable image does not stop the rest.
                try
                {
                    CompressTexture(obj, 600, groups, fileNames, imgNameToRevitObjs, elements);
                }
                catch (ImageCompressionException)
                {
                    // image could not be compressed
                }
            }
            // This returns true as soon as any oversized texture was found, even if every
            // compression failed, so the archive is still rewritten.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compresses the given image and replaces it in the files and in the element list.
    /// </summary>
    /// <param name="image">The oversized image.</param>
    /// <param name="targetDpi">The resolution to resize to.</param>
    /// <param name="groups">The image files grouped by content hash.</param>
    /// <param name="fileNames">The image files in the folder.</param>
    /// <param name="regionsByImage">The regions using each image.</param>
    /// <param name="elements">The loaded elements.</param>
    private static void CompressTexture(KeyValuePair<string, ImageInfo> image, double targetDpi, Dictionary<string, ImageGroup> groups, string[] fileNames,
        Dictionary<string, List<MapRegion>> regionsByImage, List<SheetElement> elements) {

        //resize image
        byte[] arr = ResizeAndEncode(image.Value.Pixels, (int)(image.Value.PixelWidth * (targetDpi / image.Value.Dpi)),
            (int)(image.Value.PixelHeight * (targetDpi / image.Value.Dpi)), SKEncodedImageFormat.Png);

        // A result under 10 bytes is treated as no usable image, and nothing is written.
        if (arr.Length < 10)
            return; //image not compressed even when resized
        //store image back        
        if (groups.TryGetValue(image.Key, out ImageGroup group)) //if compressed image was detected
        {
            using (FileStream fs = new FileStream(fileNames[group.Index],
                FileMode.Create, System.IO.FileAccess.Write)) {
                fs.Write(arr, 0, arr.Length);
            }       
            
            // Identical files get the same new bytes, so regions that point at any copy stay
            // consistent.
            foreach (int duplicate in group.Duplicates) //save image also to places where original was
            {
                System.IO.File.Copy(fileNames[group.Index],
                fileNames[duplicate], true);
            }

            List<MapRegion> regions = regionsByImage[image.Key];                
            foreach (MapRegion obj in regions) {                    
                int index =
                elements.FindIndex(p => obj == p); //both object and reference to object must be changed
                obj.ImageData = arr;
                elements[index] = obj;
            }
        }
    }

    /// <summary>
    /// Calculates the resolution of a texture over the UV area of a region.
    /// </summary>
    /// <param name="region">The textured region.</param>
    /// <param name="width">The width of the texture in pixels.</param>
    /// <param name="height">The height of the texture in pixels.</param>
    /// <returns>The resolution of the texture.</returns>
    private static double ComputeTextureResolution(MapRegion region, int width, int height) {
        Bounds2D bounds = new Bounds2D();
        bounds.ExpandToInclude(region.Points);
        double spanY = Math.Abs(bounds.Max.Y - bounds.Min.Y);
        double spanX = Math.Abs(bounds.Max.X - bounds.Min.X);
        double pixelDiagonal = Math.Sqrt(height * height + width * width);
        // The spans are divided by 0.0254, so they are read as meters and the result is pixels per
        // inch of diagonal. For example, 300 x 400 px over 0.3048 x 0.4064 gives 500 px over 20
        // in, which is 25.
        double diagonalInches = Math.Sqrt(spanY * spanY + spanX * spanX) / 0.0254;
        return pixelDiagonal / diagonalInches;
    }
    /// <summary>
    /// Gets the folder to read the package from, extracting an archive when needed.
    /// </summary>
    /// <param name="sourcePath">The input path of the package.</param>
    /// <returns>The path of the folder.</returns>
    /// <exception cref="FileNotFoundException">Thrown when the path is not found.</exception>
    protected static string ResolveSourcePath(string sourcePath) {
        // An archive is extracted into a new temp folder that the caller must delete. A directory
        // is used as is.
        if (System.IO.File.Exists(sourcePath))
            return ExtractToTemp(sourcePath);
        if (System.IO.Directory.Exists(sourcePath))
            return sourcePath;

        throw new System.IO.FileNotFoundException();
    }
    /// <summary>
    /// If the path is a directory, it is deleted recursively. If it is a file, it is deleted.
    /// All exceptions are caught.
    /// </summary>
    /// <param name="path">The path to delete.</param>
    private static void DeletePath(string path) {
        try {
            // GetAttributes throws for a missing path. That exception is swallowed like any other,
            // so a missing path is a no-op.
            if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory) {
                Directory.Delete(path, true);
            }
            else {
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
            }
        }
        catch (Exception) {
        }
    }
    /// <summary>
    /// Gets the kind of resource a profile names.
    /// </summary>
    /// <param name="profile">The profile name.</param>
    private static ResourceKind GetResourceKind(string profile) {
        // Profiles are lowercased before matching, so case does not matter. Two different profiles
        // both mean Geometry.
        string name = profile.ToLower();
        if (name == StringResolver.Decode(344107755)) return ResourceKind.Catalog;
        if (name == StringResolver.Decode(344107270)) return ResourceKind.Metadata;
        if (name == StringResolver.Decode(344107298)) return ResourceKind.Geometry;
        if (name == StringResolver.Decode(344107358)) return ResourceKind.Geometry;
        if (name == StringResolver.Decode(344107383)) return ResourceKind.Settings;
        if (name == StringResolver.Decode(344107373)) return ResourceKind.Images;
        if (name == StringResolver.Decode(344107420)) return ResourceKind.Sections;
        if (name == StringResolver.Decode(344107444)) return ResourceKind.Links;
        if (name == StringResolver.Decode(344107428)) return ResourceKind.Layers;
        if (name == StringResolver.Decode(344107456)) return ResourceKind.Views;
        if (name == StringResolver.Decode(344107519)) return ResourceKind.Thumbnails;
        if (name == StringResolver.Decode(344107028)) return ResourceKind.Styles;
        // Kinds without a case in ReadPackage, such as Links, Layers, Views, Thumbnails and
        // Styles, are recognised here but then ignored.
        return ResourceKind.Unknown;
        }
    /// <summary>
    /// Reads the package found in the given folder.
    /// </summary>
    /// <param name="folder">The folder holding the package files.</param>
    /// <param name="links">The page links of the package.</param>
    /// <param name="options">The conversion options.</param>
    /// <param name="engine">The scan engine passed on to the geometry parser.</param>
    /// <returns>The elements of the package.</returns>
    private static List<SheetElement> ReadPackage(string folder, out List<DrawingLoader.PageLink> links, Dictionary<string, string[]> options, ScanEngineBase engine) {
        System.Xml.XmlTextReader reader;
        List<SheetElement> elements = new List<SheetElement>();

        string documentPath = System.IO.Path.Combine(folder, "document.xml");
        // Without document.xml the older layout is read: Documents/index.xml names the version
        // file, and the version file names the model root.
        if (!System.IO.File.Exists(documentPath))
        {
            System.Xml.XmlTextReader indexReader = new System.Xml.XmlTextReader(System.IO.Path.Combine(folder,
                "Documents/index.xml")) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
            reader = indexReader;

            //get versioned project name                
            reader.ReadToFollowing("projectversion");                
            reader.MoveToAttribute("lid");
            // Leading and trailing slashes are trimmed because Path.Combine returns a rooted
            // second part as is, which would drop the package folder.
            string versionPath = System.IO.Path.Combine(folder, reader.Value.Trim(new char[] { '/', '\\' }));
            reader.Close();

            //get versioned path                    
            System.Xml.XmlTextReader versionReader =
                new System.Xml.XmlTextReader(versionPath) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
            reader = versionReader;
            reader.ReadToFollowing("model");
            reader.MoveToAttribute("docroot"); //get base path       
            string rootPath = System.IO.Path.Combine(folder, reader.Value.Trim(new char[] { '/', '\\' }));
            reader.Close();

            //Old versions support
            List<SheetElement> result = ReadGeometry(rootPath, new DrawingMetadata(),
                null, null, null, engine, options, folder);
            links = new List<DrawingLoader.PageLink>(1);
            links.Add(new DrawingLoader.PageLink());
            links[0].PageIndex = 0;
            links[0].IsEnabled = false;
            // The older layout has no metadata name, so the link destination is the package
            // folder's name.
            links[0].Destination = System.IO.Path.GetFileName(folder);
            return result;
        }
        reader = new System.Xml.XmlTextReader(documentPath)
            {DtdProcessing = System.Xml.DtdProcessing.Ignore}; //new version of document xml document structure
        reader.ReadToFollowing("Document");
        reader.MoveToAttribute("href");
        string modelHref;
        //The result of reading href from document.xml can return pathes where is backslah at first character; Need to be removed, otherwice combining
        //folder with href would skip the current folder from the path!
        var href = reader.Value.Replace('/', '\\');
        if (href[0]=='\\')
            modelHref = href.Substring(1);
        else
            modelHref = href;
                reader.Close(); //close first info document
        string modelPath = System.IO.Path.Combine(folder, modelHref);
        System.Xml.XmlTextReader modelReader =
            new System.Xml.XmlTextReader(modelPath) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(modelPath);
        modelReader.Close();
        string geometryPath = null;
        SectionDocument sections = null;
        DrawingMetadata metadata = new DrawingMetadata();
        Catalog catalog = null;
        Dictionary<string, ImageEntry> images = new Dictionary<string, ImageEntry>();
        System.Xml.Linq.XNamespace ns = doc.Root.Name.Namespace;
        // The model must contain an extra element whose name attribute is "autodesk.revit.asset"
        // and which holds a technique element. Otherwise FirstOrDefault yields null and this
        // throws. Every descendant of that technique must carry profile and href.
        foreach (System.Xml.Linq.XElement el in
            doc.Descendants(ns + "extra")
            .Where(k => k.Attribute("name").Value == "autodesk.revit.asset")
            .FirstOrDefault()
            .Descendants(ns + "technique")
            .FirstOrDefault()
            .Descendants()) {                
            ResourceKind kind = GetResourceKind(el.Attribute("profile").Value);
            // Substring(1) drops the first character of the href, which is expected to be a slash.
            string resourcePath = System.IO.Path.Combine(folder,
                el.Attribute("href").Value.Replace('/', '\\')
                .Substring(1));
            switch (kind) {
                case ResourceKind.Metadata: {
                        ReadMetadata(resourcePath, metadata);
                    }
                    break;
                case ResourceKind.Sections: {
                        sections = ReadSections(resourcePath);
                    }
                    break;
                case ResourceKind.Geometry: {
                        geometryPath = resourcePath;
                    }
                    break;
                case ResourceKind.Catalog: {
                        catalog = ReadCatalog(resourcePath);
                    }
                    break;
                case ResourceKind.Settings: {
                        ReadSettings(resourcePath, metadata);
                    }
                    break;
                case ResourceKind.Images: {
                        foreach (KeyValuePair<string, ImageEntry> img in ReadImages(resourcePath, folder, metadata)) {
                            // Add throws if two image resources produce the same name.
                            images.Add(img.Key,
                                img.Value); //currnetly load all image (also not used) in import definition
                        }
                    }
                    break;
            }
        }
        //create elements from images
        foreach (ImageEntry image in images.Values) {
            elements.Add(new FileAttachment(image.Path, image.Bytes) { Extra = image.Name });
        }
        if (geometryPath != null) {
            elements.AddRange(ReadGeometry(geometryPath, metadata,
                sections, catalog, images, engine, options, folder));
        }
        links = new List<DrawingLoader.PageLink>(1);
        links.Add(new DrawingLoader.PageLink());
        links[0].PageIndex = 0;
        links[0].IsEnabled = false;
        // Destination takes metadata.Name. It defaults to "meters" and is overwritten by
        // ReadSettings and ReadMetadata.
        links[0].Destination = metadata.Name;
        return elements;
    }

    /// <summary>
    /// Reads the catalog entries from an XML file.
    /// </summary>
    /// <param name="path">The path of the XML file.</param>
    /// <returns>The catalog read from the XML file.</returns>
    private static Catalog ReadCatalog(string path) {
        Catalog ret = new Catalog();
        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(path);
        foreach (XElement asset in StripNamespaces(doc.Root).Elements("asset")) {
            Catalog.CatalogEntry entry = new Catalog.CatalogEntry();
            // Entries are keyed by their nodeid attribute. A repeated nodeid keeps the last entry.
            ret.Items[(from attr in asset.Attributes()
                     where (attr.Name.LocalName == "nodeid")
                     select attr).FirstOrDefault().Value] = entry;
            entry.SourcePath =
                Path.Combine(Path.GetDirectoryName(path),
                    asset.Attribute("path").Value);
            entry.Key = asset.Attribute("type").Value;
        }
        return ret;
    }
    /// <summary>
    /// Loads key=value settings from a file and updates the given metadata.
    /// </summary>
    /// <param name="path">The path of the file containing the settings.</param>
    /// <param name="metadata">The metadata to update.</param>
    private static void ReadSettings(string path, DrawingMetadata metadata) {
        if (System.IO.File.Exists(path)) {
            string[] lines = System.IO.File.ReadAllLines(path);
            foreach (string row in lines) {
                int separator = row.IndexOf('=');
                // Lines without '=' or with an empty key are skipped. The value is everything
                // after the first '=', so it may itself contain '='. Keys are case-sensitive.
                if (separator <= 0)
                    continue;
                string key = row.Substring(0, separator);
                string val = row.Substring(separator + 1);
                switch (key) {
                    case "unit": {
                            metadata.Name = val;
                        }
                        break;
                    case "scale": {
                            // Invariant culture makes "1.5" parse the same on every machine.
                            metadata.Scale = Double.Parse(val, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "isimperial": {
                            metadata.Origin =
                                Vector3D.Parse(val);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Loads an XML document with the given namespace prefixes declared.
    /// </summary>
    /// <param name="path">The path of the XML file.</param>
    /// <param name="prefixes">The namespace prefixes.</param>
    /// <returns>The loaded XML document.</returns>
    private static System.Xml.Linq.XDocument LoadWithNamespaces(string path, string[] prefixes) {
        // The prefixes are declared up front so that documents using them without declaring them
        // still parse. Each prefix is bound to the fixed base URI followed by the prefix.
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
        foreach (string ns in prefixes) {
            nsmgr.AddNamespace(ns,
                "http://synchro.org/openformat/" + ns); //add new namespace to library
        }
        using (Stream xmlset = System.IO.File.OpenRead(path)) //read xml documen
        {
            XmlParserContext ctx = new XmlParserContext(null, nsmgr, null, XmlSpace.Default);

            using (XmlReader reader = XmlReader.Create(xmlset, null,
                ctx)) {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(reader);
                return doc;
            }
        }
    }

    /// <summary>
    /// Reads the image resources listed in an XML file and writes them next to their sources.
    /// </summary>
    /// <param name="path">The path to the XML file.</param>
    /// <param name="folder">The base directory path.</param>
    /// <param name="metadata">The metadata that receives the units.</param>
    /// <returns>A dictionary containing the images by name.</returns>
    private static Dictionary<string, ImageEntry> ReadImages(string path, string folder, DrawingMetadata metadata) {
        System.Xml.Linq.XElement el;
        string name;
        string originalPath;
        Dictionary<string, ImageEntry> images = new Dictionary<string, ImageEntry>();
        System.Xml.Linq.XDocument doc = LoadWithNamespaces(path, new[] { "ext" });
        // Names are stripped first, so the lookups below match by local name whatever namespace
        // the file uses.
        foreach (System.Xml.Linq.XElement imageElement in StripNamespaces(doc.Root).Element("ext_resources").Elements("image")) {
            name = String.Empty;
            // The name comes from display_name, or else from the file name of href. Elements with
            // neither are skipped.
            if (imageElement.Attribute("display_name") != null) {
                name = imageElement.Attribute("display_name").Value;
            }
            else if (imageElement.Attribute("href") != null) {
                name = Path.GetFileName(imageElement.Attribute("href").Value);
            }
            else {
                continue;
            }
            originalPath = name;
            if (imageElement.Attribute("original_file_path") != null) {
                originalPath = imageElement.Attribute("original_file_path").Value;
            }
            else if (imageElement.Attribute("original_href") != null) {
                originalPath = imageElement.Attribute("original_href").Value;
            }

            string href = imageElement.Attribute("href").Value;
            string imagePath = Path.Combine(folder, href.Substring(1));
            // Resources whose path resolves outside the package folder are skipped and never read.
            if (!IsInsideFolder(imagePath, folder))
                continue;
            byte[] arr = System.IO.File.ReadAllBytes(imagePath);
            #region PlainShit                
            if (Path.GetExtension(imageElement.Attribute("href").Value) == ".plainShit") {
                string id = string.Empty;
                if (imageElement.Attribute("href") != null) {
                    id = Path.GetFileNameWithoutExtension(imageElement.Attribute("href").Value);
                }
                // The file name without extension must parse as a GUID, or this throws
                // FormatException.
                Guid guid = new Guid(id);
                string hex = guid.ToString("N");
                byte[] keyBytes = new byte[16];
                for (int i = 0; i < keyBytes.Length; i++) {
                    keyBytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                }
                // Only the first 32 bytes are changed, so the file must hold at least 32 bytes.
                // The key is the 16 bytes of the GUID in the file name, taken back to front: byte
                // 0 uses key byte 15, byte 15 uses key byte 0, and byte 16 starts again at key
                // byte 15.
                for (int index = 0; index < 32; index++) {
                    int keyIndex = keyBytes.Length - index % keyBytes.Length - 1;
                    arr[index] ^= keyBytes[keyIndex];
                }
            }
            #endregion //PlainShit
            // The .jpg written here sits next to the source file. These .jpg files are the ones
            // CompressOversizedTextures later hashes and rewrites.
            Uri jpgUri = new Uri(folder + Path.GetDirectoryName(imageElement.Attribute("href").Value)
                + "/" + Path.GetFileNameWithoutExtension(imageElement.Attribute("href").Value) + ".jpg");
            // The rebuilt .jpg path is checked again, because it is built from the href separately
            // from imagePath.
            if (!IsInsideFolder(jpgUri.LocalPath, folder))
                continue;
            //save image
            using (BinaryWriter bw =
                    new BinaryWriter(System.IO.File.OpenWrite(jpgUri.LocalPath))) {
                bw.Write(arr);
                bw.Close();
            }
            images[name] =
                new ImageEntry() {
                    Name = name,
                    Path = originalPath,
                    Bytes = arr,
                    Source = href
                };
        }
        el = StripNamespaces(doc.Root).Element("effect_profiles");
        // Units is the value ReadGeometry compares with "inches".
        if ((el != null) && el.Attribute("baseURI") != null)
            metadata.Units = el.Attribute("baseURI").Value;
        
        return images;
    }

    /// <summary>
    /// Checks whether a path lies within the given folder.
    /// </summary>
    /// <param name="path">The path to check.</param>
    /// <param name="folder">The base folder.</param>
    /// <returns>True if the path lies within the folder.</returns>
    private static bool IsInsideFolder(string path, string folder) {
        // A separator is appended so that a sibling such as "C:\pkg2\a" does not match the root
        // "C:\pkg\". An empty folder means the current directory.
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Parses the given metadata XML file.
    /// </summary>
    /// <param name="path">The XML file to parse.</param>
    /// <param name="metadata">The metadata to fill.</param>
    private static void ReadMetadata(string path, DrawingMetadata metadata) {
        System.Xml.Linq.XElement e;
        Dictionary<string, object> layersByGeometryId = new Dictionary<string, object>(); //shared layers by geometry id
        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(path);
        // The root must have a dataPath attribute, or this throws.
        metadata.Version = doc.Root.Attribute("dataPath").Value;
        string currentId = string.Empty;
        string layerName = string.Empty;
        bool isBold = false;
        bool isItalic = false;
        bool isUnderlined = false;
        // currentId, layerName and the three flags carry over from element to element, so the
        // order of the elements in the file matters.
        foreach (System.Xml.Linq.XElement el in doc.Root.Elements()) {
            e = el;
            switch (e.Name.LocalName) {
                case "configuration": { //gets base unit
                        if (e.Attribute("baseDistanceUnit") != null) {
                            metadata.Name = e.Attribute("baseDistanceUnit").Value;
                        }
                    }
                    break;
                case "materialCInitions": {
                        System.Xml.Linq.XElement globals =
                            e.Element("materialCInitionGlobals");
                        if (globals != null && globals.Attribute("skipColorAdjustment") != null) {
                            metadata.Description = globals.Attribute("skipColorAdjustment").Value;
                        }
                        currentId = e.Attribute("id").Value;
                        string elementName = null;
                        foreach (System.Xml.Linq.XElement definition
                                in e.Elements("materialCInitionElement")) {
                            elementName = definition.Attribute("name").Value;
                        }
                        // Without geometryMode, the flags keep the values of the previous
                        // materialCInitions element.
                        System.Xml.Linq.XElement geometryMode = e.Element("geometryMode");
                        if (geometryMode != null) {
                            var attribute = geometryMode.Attribute("facedFront");
                            isBold = attribute != null && attribute.Value == "true";
                            attribute = geometryMode.Attribute("facedBack");
                            isItalic = attribute != null && attribute.Value == "true";
                            attribute = geometryMode.Attribute("facedBack");
                            isUnderlined = attribute != null && attribute.Value == "true";
                        }

                        // Here continue moves to the next element of the foreach, not out of the
                        // switch. Definitions with no name and no flags are not stored.
                        if ((elementName == null) && isBold == false && isItalic == false && isUnderlined == false)
                            continue;
                        metadata.Entries[currentId] = new DrawingMetadata.ShapeInfo {
                            Text = elementName,
                            IsBold = isBold,
                            IsItalic = isItalic,
                            IsUnderlined = isUnderlined
                        };
                    }
                    break;
                case "materialCInitionInstance": {
                        if (e.Attribute("cInitionUrisId") == null)
                            continue;
                        currentId = e.Attribute("id").Value;
                        // An instance only labels a ShapeInfo already stored under the same id.
                        if (metadata.Entries.TryGetValue(currentId, out object obj) && obj is DrawingMetadata.ShapeInfo) {
                            ((DrawingMetadata.ShapeInfo)obj).Label = e.Attribute("cInitionUrisId").Value;
                        }
                    }
                    break;
                case "geometry": { //define geometry
                        currentId = e.Attribute("id").Value;
                        metadata.Entries[currentId] = new DrawingMetadata.GeometryInfo();
                    }
                    break;
                case "meshGeometry": { //defines mesh geometry                        
                        currentId = e.Attribute("id").Value;
                        // A mesh never replaces an entry already stored under its id.
                        if (!metadata.Entries.ContainsKey(currentId))
                            metadata.Entries[currentId] = new DrawingMetadata.LayerInfo() { LayerName = layerName };
                    }
                    break;
                case "geometryInstance": { //place already defined geometry
                        if (e.Attribute("displayName") != null) {
                            layerName = e.Attribute("displayName").Value;
                            DrawingMetadata.LayerInfo layer = new DrawingMetadata.LayerInfo() { LayerName = layerName };
                            // The same LayerInfo object is shared by every later instance with
                            // this geometryId.
                            metadata.Entries[currentId] = layer;
                            if (e.Attribute("geometryId") != null) {
                                layersByGeometryId[e.Attribute("geometryId").Value] = layer;
                            }
                        }
                        else {
                            if (e.Attribute("geometryId") != null) {
                                // This throws KeyNotFoundException unless an earlier instance with
                                // a displayName used this geometryId.
                                metadata.Entries[currentId] = layersByGeometryId[e.Attribute("geometryId").Value];
                            }
                            else {
                                // Entries can therefore hold ShapeInfo, GeometryInfo, LayerInfo or
                                // a plain layer-name string.
                                metadata.Entries[currentId] = layerName;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the parameter sections of a file.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <returns>An instance of the <see cref="SectionDocument"/> class containing the parsed sections.</returns>
    private static SectionDocument ReadSections(string path) {
        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(path) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
        SectionDocument ret = new SectionDocument();
        Dictionary<string, string> parameters = null;
        string id = string.Empty;
        while (reader.Read()) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                switch (reader.Name) {
                    case "genericClass": {
                        // Each genericClass flushes the parameters gathered so far under the
                        // previous id. Parameters seen before any genericClass are filed under the
                        // empty id.
                        if (parameters != null) {
                            ret.Sections[id] = parameters;
                        }
                        parameters = new Dictionary<string, string>(); //at the start of each new type record is a new idependent variable
                        reader.MoveToAttribute("revitID");
                        id = reader.Value;
                    }
                        break;
                    case "parameter": {
                            if (parameters == null) {
                                parameters = new Dictionary<string, string>();
                            }
                            reader.MoveToAttribute("typeName");
                            string name = reader.Value;
                            reader.MoveToAttribute("values");
                            string value = reader.Value;
                            parameters[name] = value;
                        }
                        break;
                }
            }
        }
        // The last class has no following genericClass to flush it, so it is stored here.
        if (parameters != null) {
            ret.Sections[id] = parameters;
        }
        reader.Close();
        return ret;
    }   
    /// <summary>
    /// Reads the contents of an XmlReader into a dictionary of parameters.
    /// </summary>
    /// <param name="reader">The XmlReader to read from.</param>
    /// <returns>A dictionary containing the parameters read from the XmlReader.</returns>
    private static Dictionary<string, string> ReadParameters(System.Xml.XmlReader reader) {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        // The reader is consumed to its end. A repeated typeName keeps the last value.
        while (reader.Read()) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.Name == "parameter") {
                    reader.MoveToAttribute("typeName");
                    string name = reader.Value;
                    reader.MoveToAttribute("values");
                    string value = reader.Value;
                    ret[name] = value;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Copies an XElement tree with the namespaces removed from the element names.
    /// </summary>
    /// <param name="element">The XElement to convert.</param>
    /// <returns>A new XElement named by the local name of the input XElement.</returns>
    private static System.Xml.Linq.XElement StripNamespaces(System.Xml.Linq.XElement element) {
        // Only element names lose their namespace, and attributes are copied as they are. Text in
        // an element that also has child elements is not copied.
        if (!element.HasElements) {
            System.Xml.Linq.XElement ret = new System.Xml.Linq.XElement(element.Name.LocalName);
            ret.Value = element.Value;
            ret.Add(element.Attributes());
            return ret;
        }
        else {
            return new System.Xml.Linq.XElement(element.Name.LocalName, element.Attributes(), element.Elements().Select(child => StripNamespaces(child)));
        }
    }
    
    /// <summary>
    /// Reads a geometry file into a list of scaled and positioned elements.
    /// </summary>
    /// <param name="path">The path to the geometry file.</param>
    /// <param name="metadata">The package metadata.</param>
    /// <param name="sections">The parameter sections.</param>
    /// <param name="catalog">The catalog entries.</param>
    /// <param name="images">The images by name.</param>
    /// <param name="engine">The scan engine.</param>
    /// <param name="options">The conversion options.</param>
    /// <param name="folder">The folder holding the package files.</param>
    /// <returns>A list of elements read from the geometry file.</returns>
    private static List<SheetElement> ReadGeometry(string path, DrawingMetadata metadata, SectionDocument sections,
            Catalog catalog, Dictionary<string, ImageEntry> images,
            ScanEngineBase engine, Dictionary<string, string[]> options, string folder) {
        bool buildFlag = false;
        double unitFactor = 1.0;
        Vector3D xAxis =
            new Vector3D(0, 0, 1);
        Vector3D yAxis =
            new Vector3D(-1, 0, 0);
        foreach(var option in options)
        {
            // Option keys are matched in any case. Each matched option needs at least one value.
            var name = option.Key.ToUpper();
            switch (name) {
                case "BAUSCHDINJ": {
                        buildFlag = true;
                    }
                    break;
                case "SUBVG": {
                        unitFactor =
                            Double.Parse(option.Value[0],
                                CultureInfo.InvariantCulture);
                    }
                    break;
                case "DISCH": {
                        // The value is parsed only so that a malformed one throws. It is then
                        // discarded.
                        Double.Parse(option.Value[0],
                            CultureInfo.InvariantCulture);
                    }
                    break;
                case "HCIML":
                    {
                        xAxis =
                            Vector3D.Parse(option.Value[0]);                           
                    }
                    break;
                case "CONSTPROJ":
                    {
                        Vector3D axis =
                            Vector3D.Parse(option.Value[0]);
                        yAxis = axis;
                    }
                    break;
            }
            
        }
        List<SheetElement> elements =
            new List<SheetElement>();
        string filePath =
                    path.Contains("?") ? path.Substring(0, path.IndexOf('?')) : path;                
                // CheckCharacters = false lets files with characters that are invalid in XML still
                // load.
                XmlReader reader = XmlReader.Create(filePath, new XmlReaderSettings() { CheckCharacters = false });
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(reader, LoadOptions.None);

                reader.Close();
                metadata.Width =
                    Double.Parse(doc.Root.Attribute("version").Value,
                        CultureInfo.InvariantCulture);
                // Height has to be read here because it feeds offset.Y below.
                metadata.Height =
                    Double.Parse(doc.Root.Attribute("scalar").Value,
                        CultureInfo.InvariantCulture);
                foreach (System.Xml.Linq.XElement child in doc.Root.Elements()) {
                    List<GeometryFactory.Primitive> primitives =
                        GeometryFactory.ParseElements(child,
                            new
                                GeometryFactory.AffineTransform("basics", null, null), metadata,
                            sections, catalog, images, engine, folder, null);
                    foreach (var primitive in primitives) {
                        List<SheetElement> built =
                            primitive.Build(0, buildFlag);
                        elements.AddRange(built);
                    }
                }
                double scale =
                            0.0002645833333333333;
                Double2 offset =
                            Double2.Zero();
            // Without a nonzero Scale, the default scale and a zero offset are used, and the axes
            // and origin are left untouched.
            if (metadata.Scale != null && metadata.Scale != 0.0) {
                scale =
                    unitFactor / (double)metadata.Scale *
                    0.0067189;
                #region SizeTest
                string units = metadata.Units;
                if (units == "XUnitsKey") {
                }
                else if (units == "inches") {
                    scale /= 25.4;
                }
                #endregion //SizeTest
                // For example, an origin of (10, 0, 0) becomes (3.048, 0, 0).
                metadata.Origin *=
                            0.3048;
                // The axes are normalised so that the dot products give lengths along them.
                xAxis = xAxis.Normalize();
                yAxis = yAxis.Normalize();
                offset.X =
                            Vector3D.Dot(metadata.Origin.YZX, xAxis)
                                ;
                offset.Y =
                            -Vector3D.Dot(metadata.Origin.YZX, yAxis)
                                ;
                // offset.Y is shifted by the scaled Height.
                offset.Y =
                            metadata.Height * scale + offset.Y;
            }
            
            foreach (SheetElement element in
                    elements) {
                element.SetScale(scale);
                element.SetPoint(offset);
            }
            return elements;
    }

    /// <summary>
    /// Writes the folder back into the archive at the given path.
    /// </summary>
    /// <param name="folder">The folder to pack.</param>
    /// <param name="archivePath">The path of the archive to write.</param>
    private static void Repack(string folder, string archivePath) {
        // The old archive is removed first because CreateFromDirectory throws if the target
        // exists. Entries are stored relative to the folder root.
        DeletePath(archivePath);
        System.IO.Compression.ZipFile.CreateFromDirectory(folder, archivePath, System.IO.Compression.CompressionLevel.Optimal, false);                           
    }

    /// <summary>
    /// Extracts an archive into a new folder on the temp drive and returns the path of the folder.
    /// </summary>
    /// <param name="archivePath">The path of the archive to be extracted.</param>
    /// <returns>The path of the extracted files.</returns>
    private static string ExtractToTemp(string archivePath) {
        string fileDrive = null;
        string tmpPath = System.IO.Path.GetTempPath();
        string tmpFolderName = new System.IO.DirectoryInfo(tmpPath).Name;
        Guid dummy_id = new Guid();
        // If the temp folder's own name is a GUID, the folder name is cut from the path, so the
        // new folder is created outside it.
        if (Guid.TryParse(tmpFolderName, out dummy_id))
            fileDrive = tmpPath.Remove(tmpPath.IndexOf(tmpFolderName));
        else
            fileDrive = tmpPath;
        Guid id;
        string shortId, folder;
        do {
            id = Guid.NewGuid();
            // Removing '=', '/' and '+' keeps the name to letters and digits. Only the last 6
            // characters are used, so the loop retries until the folder does not exist yet.
            shortId = Convert.ToBase64String(id.ToByteArray()).Replace("=", string.Empty).Replace("/",
                string.Empty).Replace("+", string.Empty);
            shortId = shortId.Substring(shortId.Length - 6);
            folder = Path.Combine(fileDrive, shortId);
        } while (Directory.Exists(folder));
        Directory.CreateDirectory(folder);
        ExtractArchive(archivePath, folder, true);
        return folder;
    }

    /// <summary>
    /// Extracts an archive to the specified destination directory.
    /// </summary>
    /// <param name="archivePath">The path of the archive.</param>
    /// <param name="destination">The path of the destination directory.</param>
    /// <param name="entryByEntry">Whether the entries are extracted one by one, overwriting existing files.</param>
    private static void ExtractArchive(string archivePath, string destination, bool entryByEntry) {
        if (!entryByEntry) {
            System.IO.Compression.ZipFile.ExtractToDirectory(archivePath, destination);
        }
        else {
            string root = System.IO.Path.GetFullPath(destination).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            using (System.IO.Compression.ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(archivePath)) {
                foreach (System.IO.Compression.ZipArchiveEntry entry in archive.Entries) {
                    // Each entry path is made absolute first, so entries whose names climb out of
                    // the destination fail the prefix test and are skipped.
                    var entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(destination,entry.FullName));
                    if (!entryPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        continue;
                    var entryFolder = System.IO.Path.GetDirectoryName(entryPath);
                    if (!System.IO.Directory.Exists(entryFolder)) System.IO.Directory.CreateDirectory(entryFolder);
                    // An entry with an empty Name is a directory entry. Only its folder is created
                    // above.
                    if (entry.Name != String.Empty) {
                        System.IO.Compression.ZipFileExtensions.ExtractToFile(entry, entryPath, true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resizes an image and encodes it to a byte array.
    /// </summary>
    /// <param name="data">The original image data.</param>
    /// <param name="width">The desired width of the resized image.</param>
    /// <param name="height">The desired height of the resized image.</param>
    /// <param name="format">The format of the resized image.</param>
    /// <returns>A byte array representing the resized image in the specified format.</returns>
    /// <exception cref="ImageCompressionException">Thrown if the image data is invalid or the resizing fails.</exception>
    public static byte[] ResizeAndEncode(byte[] data, int width, int height, SkiaSharp.SKEncodedImageFormat format) {
        try {
            SkiaSharp.SKSizeI imageSize = new SkiaSharp.SKSizeI(width, height);
            byte[] encoded =
                SkiaSharp.SKBitmap.Decode(data).Resize(imageSize, SkiaSharp.SKFilterQuality.High)
                .Encode(format, 1).ToArray();
            return encoded;
        }
        catch {
            // Any failure, including a null result from Decode, is reported as
            // ImageCompressionException.
            throw new ImageCompressionException(); //corrupted image
        }
    }

    #region Nested Type Stuff

    /// <summary>
    /// Metadata read from the descriptor files of a package.
    /// </summary>
    public sealed partial class DrawingMetadata {
        public string Version;
        public bool IsVisible;
        public double Width;
        public double Height;
        /// <summary>
        /// "meters" stays the name unless a settings or metadata file overwrites it.
        /// </summary>
        public string Name = "meters";
        public string Description;
        public Vector3D Origin = new Vector3D(0, 0, 0);
        /// <summary>
        /// Null or 0 means the default geometry scale is kept.
        /// </summary>
        public double? Scale;
        public string Units;
        public Dictionary<string, object> Entries = new Dictionary<string, object>();

        public sealed class LayerInfo {
            public string LayerName;
        }

        public sealed class ShapeInfo {
            public string Label;
            public Double2 Position;
            public string Text;
            public bool IsBold;
            public bool IsItalic;
            public bool IsUnderlined;
        }
    }

    /// <summary>
    /// Image files sharing the same content.
    /// </summary>
    private sealed class ImageGroup {
        /// <summary>
        /// Index and Duplicates are positions in the fileNames array built by
        /// CompressOversizedTextures.
        /// </summary>
        public int Index;
        public List<int> Duplicates = new List<int>();

        public ImageGroup(int index) {
            Index = index;
        }
    }

    /// <summary>
    /// Represents an image with its pixel data, resolution, size and region.
    /// </summary>
    private sealed class ImageInfo {
        public byte[] Pixels;
        public double Dpi;
        public int PixelWidth;
        public int PixelHeight;
        public MapRegion Shape;

        public ImageInfo(byte[] pixels, double dpi, int pixelWidth, int pixelHeight, MapRegion shape) {
            Pixels = pixels;
            Dpi = dpi;
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Shape = shape;
        }
    }

    /// <summary>
    /// Represents an image resource of a package.
    /// </summary>
    public sealed class ImageEntry {
        public string Name;
        public string Path;
        public byte[] Bytes;
        public string Source;
    }

    /// <summary>
    /// Represents the parameter sections of a package.
    /// </summary>
    public sealed class SectionDocument {
        public Dictionary<string, Dictionary<string, string>> Sections =
            new Dictionary<string, Dictionary<string, string>>();
    }
    public sealed class Catalog {
        /// <summary>
        /// Dictionary mapping nodeid to a path and type.
        /// </summary>
        public Dictionary<string, CatalogEntry> Items = new Dictionary<string, CatalogEntry>();
        /// <summary>
        /// Data structure containing information about a node.
        /// </summary>
        public sealed class CatalogEntry {
            /// <summary>
            /// Path to the node.
            /// </summary>
            public string SourcePath;

            /// <summary>
            /// Type of the node.
            /// </summary>
            public string Key;

            public byte[] Data;
        }
    }
    #endregion //Nested Type Stuff
}

#pragma warning restore 0219, 1591
