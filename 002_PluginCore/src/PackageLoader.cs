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
            if (workPath != sourcePath)
                DeletePath(workPath);
        }
           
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
        foreach (SheetElement dd in elements) {
            MapRegion d = dd as MapRegion;
            if (d?.ImageData == null)
                continue; //jump over regions without image data
            if (d.Points?.Count > 0){ //textured by uv
                CollectOversizedTexture(d, 1000, oversized, imgNameToRevitObjs);
            }
        }
        if (oversized.Count > 0) { //there are textures that are too big
            //load all image files
            string[] fileNames = System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories).Where(
                    p => ext.IndexOf(System.IO.Path.GetExtension(p)) >= 0).ToArray();
            for (int n = 0; n < fileNames.Count(); n++) {
                string hash = HashUtility.ComputeMd5Base64(System.IO.File.ReadAllBytes(fileNames[n]));
                if (groups.ContainsKey(hash))
                    groups[hash].Duplicates.Add(n);
                else
                {
                    ImageGroup dis = new ImageGroup(n);
                    groups.Add(hash, dis);
                }
            }
            //compress too big images   
            foreach (var obj in oversized)                
            {
                try
                {
                    CompressTexture(obj, 600, groups, fileNames, imgNameToRevitObjs, elements);
                }
                catch (ImageCompressionException)
                {
                    // image could not be compressed
                }
            }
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

        if (arr.Length < 10)
            return; //image not compressed even when resized
        //store image back        
        if (groups.TryGetValue(image.Key, out ImageGroup comprImage)) //if compressed image was detected
        {
            using (FileStream fs = new FileStream(fileNames[comprImage.Index],
                FileMode.Create, System.IO.FileAccess.Write)) {
                fs.Write(arr, 0, arr.Length);
            }       
            
            foreach (int befsave in comprImage.Duplicates) //save image also to places where original was
            {
                System.IO.File.Copy(fileNames[comprImage.Index],
                fileNames[befsave], true);
            }

            List<MapRegion> tmpLs = regionsByImage[image.Key];                
            foreach (MapRegion obj in tmpLs) {                    
                int ind =
                elements.FindIndex(p => obj == p); //both object and reference to object must be changed
                obj.ImageData = arr;
                elements[ind] = obj;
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
        double red = Math.Sqrt(height * height + width * width);
        double redarea = Math.Sqrt(spanY * spanY + spanX * spanX) / 0.0254;
        return red / redarea;
    }
    /// <summary>
    /// Gets the folder to read the package from, extracting an archive when needed.
    /// </summary>
    /// <param name="sourcePath">The input path of the package.</param>
    /// <returns>The path of the folder.</returns>
    /// <exception cref="FileNotFoundException">Thrown when the path is not found.</exception>
    protected static string ResolveSourcePath(string sourcePath) {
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
        string inxpath = profile.ToLower();
        if (inxpath == StringResolver.Decode(344107755)) return ResourceKind.Catalog;
        if (inxpath == StringResolver.Decode(344107270)) return ResourceKind.Metadata;
        if (inxpath == StringResolver.Decode(344107298)) return ResourceKind.Geometry;
        if (inxpath == StringResolver.Decode(344107358)) return ResourceKind.Geometry;
        if (inxpath == StringResolver.Decode(344107383)) return ResourceKind.Settings;
        if (inxpath == StringResolver.Decode(344107373)) return ResourceKind.Images;
        if (inxpath == StringResolver.Decode(344107420)) return ResourceKind.Sections;
        if (inxpath == StringResolver.Decode(344107444)) return ResourceKind.Links;
        if (inxpath == StringResolver.Decode(344107428)) return ResourceKind.Layers;
        if (inxpath == StringResolver.Decode(344107456)) return ResourceKind.Views;
        if (inxpath == StringResolver.Decode(344107519)) return ResourceKind.Thumbnails;
        if (inxpath == StringResolver.Decode(344107028)) return ResourceKind.Styles;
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
        System.Xml.XmlTextReader xmli;
        List<SheetElement> elements = new List<SheetElement>();

        string docm = System.IO.Path.Combine(folder, "document.xml");
        if (!System.IO.File.Exists(docm))
        {
            System.Xml.XmlTextReader thr = new System.Xml.XmlTextReader(System.IO.Path.Combine(folder,
                "Documents/index.xml")) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
            xmli = thr;

            //get versioned project name                
            xmli.ReadToFollowing("projectversion");                
            xmli.MoveToAttribute("lid");
            string f1 = System.IO.Path.Combine(folder, xmli.Value.Trim(new char[] { '/', '\\' }));
            xmli.Close();

            //get versioned path                    
            System.Xml.XmlTextReader thi =
                new System.Xml.XmlTextReader(f1) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
            xmli = thi;
            xmli.ReadToFollowing("model");
            xmli.MoveToAttribute("docroot"); //get base path       
            string f2 = System.IO.Path.Combine(folder, xmli.Value.Trim(new char[] { '/', '\\' }));
            xmli.Close();

            //Old versions support
            List<SheetElement> result = ReadGeometry(f2, new DrawingMetadata(),
                null, null, null, engine, options, folder);
            links = new List<DrawingLoader.PageLink>(1);
            links.Add(new DrawingLoader.PageLink());
            links[0].PageIndex = 0;
            links[0].IsEnabled = false;
            links[0].Destination = System.IO.Path.GetFileName(folder);
            return result;
        }
        xmli = new System.Xml.XmlTextReader(docm)
            {DtdProcessing = System.Xml.DtdProcessing.Ignore}; //new version of document xml document structure
        xmli.ReadToFollowing("Document");
        xmli.MoveToAttribute("href");
        string f;
        //The result of reading href from document.xml can return pathes where is backslah at first character; Need to be removed, otherwice combining
        //folder with href would skip the current folder from the path!
        var href = xmli.Value.Replace('/', '\\');
        if (href[0]=='\\')
            f = href.Substring(1);
        else
            f = href;
                xmli.Close(); //close first info document
        string dox = System.IO.Path.Combine(folder, f);
        System.Xml.XmlTextReader dox2 =
            new System.Xml.XmlTextReader(dox) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(dox);
        dox2.Close();
        string matlib = null;
        SectionDocument lightsets = null;
        DrawingMetadata geobob = new DrawingMetadata();
        Catalog getSource = null;
        Dictionary<string, ImageEntry> images = new Dictionary<string, ImageEntry>();
        System.Xml.Linq.XNamespace ns = doc.Root.Name.Namespace;
        foreach (System.Xml.Linq.XElement el in
            doc.Descendants(ns + "extra")
            .Where(k => k.Attribute("name").Value == "autodesk.revit.asset")
            .FirstOrDefault()
            .Descendants(ns + "technique")
            .FirstOrDefault()
            .Descendants()) {                
            ResourceKind reft = GetResourceKind(el.Attribute("profile").Value);
            string fel = System.IO.Path.Combine(folder,
                el.Attribute("href").Value.Replace('/', '\\')
                .Substring(1));
            switch (reft) {
                case ResourceKind.Metadata: {
                        ReadMetadata(fel, geobob);
                    }
                    break;
                case ResourceKind.Sections: {
                        lightsets = ReadSections(fel);
                    }
                    break;
                case ResourceKind.Geometry: {
                        matlib = fel;
                    }
                    break;
                case ResourceKind.Catalog: {
                        getSource = ReadCatalog(fel);
                    }
                    break;
                case ResourceKind.Settings: {
                        ReadSettings(fel, geobob);
                    }
                    break;
                case ResourceKind.Images: {
                        foreach (KeyValuePair<string, ImageEntry> img in ReadImages(fel, folder, geobob)) {
                            images.Add(img.Key,
                                img.Value); //currnetly load all image (also not used) in import definition
                        }
                    }
                    break;
            }
        }
        //create elements from images
        foreach (ImageEntry good in images.Values) {
            elements.Add(new FileAttachment(good.Path, good.Bytes) { Extra = good.Name });
        }
        if (matlib != null) {
            elements.AddRange(ReadGeometry(matlib, geobob,
                lightsets, getSource, images, engine, options, folder));
        }
        links = new List<DrawingLoader.PageLink>(1);
        links.Add(new DrawingLoader.PageLink());
        links[0].PageIndex = 0;
        links[0].IsEnabled = false;
        links[0].Destination = geobob.Name;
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
        foreach (XElement astnode in StripNamespaces(doc.Root).Elements("asset")) {
            Catalog.CatalogEntry thimage = new Catalog.CatalogEntry();
            ret.Items[(from attr in astnode.Attributes()
                     where (attr.Name.LocalName == "nodeid")
                     select attr).FirstOrDefault().Value] = thimage;
            thimage.SourcePath =
                Path.Combine(Path.GetDirectoryName(path),
                    astnode.Attribute("path").Value);
            thimage.Key = astnode.Attribute("type").Value;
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
            string[] li = System.IO.File.ReadAllLines(path);
            foreach (string row in li) {
                int smpos = row.IndexOf('=');
                if (smpos <= 0)
                    continue;
                string id = row.Substring(0, smpos);
                string val = row.Substring(smpos + 1);
                switch (id) {
                    case "unit": {
                            metadata.Name = val;
                        }
                        break;
                    case "scale": {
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
        string hid;
        Dictionary<string, ImageEntry> images = new Dictionary<string, ImageEntry>();
        System.Xml.Linq.XDocument doc = LoadWithNamespaces(path, new[] { "ext" });
        foreach (System.Xml.Linq.XElement matrix in StripNamespaces(doc.Root).Element("ext_resources").Elements("image")) {
            name = String.Empty;
            if (matrix.Attribute("display_name") != null) {
                name = matrix.Attribute("display_name").Value;
            }
            else if (matrix.Attribute("href") != null) {
                name = Path.GetFileName(matrix.Attribute("href").Value);
            }
            else {
                continue;
            }
            hid = name;
            if (matrix.Attribute("original_file_path") != null) {
                hid = matrix.Attribute("original_file_path").Value;
            }
            else if (matrix.Attribute("original_href") != null) {
                hid = matrix.Attribute("original_href").Value;
            }

            string dmkep = matrix.Attribute("href").Value;
            string imagePath = Path.Combine(folder, dmkep.Substring(1));
            if (!IsInsideFolder(imagePath, folder))
                continue;
            byte[] arr = System.IO.File.ReadAllBytes(imagePath);
            #region PlainShit                
            if (Path.GetExtension(matrix.Attribute("href").Value) == ".plainShit") {
                string id = string.Empty;
                if (matrix.Attribute("href") != null) {
                    id = Path.GetFileNameWithoutExtension(matrix.Attribute("href").Value);
                }
                Guid id12 = new Guid(id);
                string hstr = id12.ToString("N");
                byte[] abyte = new byte[16];
                for (int rp = 0; rp < abyte.Length; rp++) {
                    abyte[rp] = Convert.ToByte(hstr.Substring(rp * 2, 2), 16);
                }
                for (int prlen = 0; prlen < 32; prlen++) {
                    int parp = abyte.Length - prlen % abyte.Length - 1;
                    arr[prlen] ^= abyte[parp];
                }
            }
            #endregion //PlainShit
            Uri koekjes = new Uri(folder + Path.GetDirectoryName(matrix.Attribute("href").Value)
                + "/" + Path.GetFileNameWithoutExtension(matrix.Attribute("href").Value) + ".jpg");
            if (!IsInsideFolder(koekjes.LocalPath, folder))
                continue;
            //save image
            using (BinaryWriter bw =
                    new BinaryWriter(System.IO.File.OpenWrite(koekjes.LocalPath))) {
                bw.Write(arr);
                bw.Close();
            }
            images[name] =
                new ImageEntry() {
                    Name = name,
                    Path = hid,
                    Bytes = arr,
                    Source = dmkep
                };
        }
        el = StripNamespaces(doc.Root).Element("effect_profiles");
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
        Dictionary<string, object> swmichte = new Dictionary<string, object>(); //shared layers by geometry id
        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(path);
        metadata.Version = doc.Root.Attribute("dataPath").Value;
        string cureff = string.Empty;
        string valuename = string.Empty;
        bool bb = false;
        bool aa = false;
        bool aa2 = false;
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
                        System.Xml.Linq.XElement glbs =
                            e.Element("materialCInitionGlobals");
                        if (glbs != null && glbs.Attribute("skipColorAdjustment") != null) {
                            metadata.Description = glbs.Attribute("skipColorAdjustment").Value;
                        }
                        cureff = e.Attribute("id").Value;
                        string curdel = null;
                        foreach (System.Xml.Linq.XElement fa11
                                in e.Elements("materialCInitionElement")) {
                            curdel = fa11.Attribute("name").Value;
                        }
                        System.Xml.Linq.XElement geomtreemode = e.Element("geometryMode");
                        if (geomtreemode != null) {
                            var doo = geomtreemode.Attribute("facedFront");
                            bb = doo != null && doo.Value == "true";
                            doo = geomtreemode.Attribute("facedBack");
                            aa = doo != null && doo.Value == "true";
                            doo = geomtreemode.Attribute("facedBack");
                            aa2 = doo != null && doo.Value == "true";
                        }

                        if ((curdel == null) && bb == false && aa == false && aa2 == false)
                            continue;
                        metadata.Entries[cureff] = new DrawingMetadata.ShapeInfo {
                            Text = curdel,
                            IsBold = bb,
                            IsItalic = aa,
                            IsUnderlined = aa2
                        };
                    }
                    break;
                case "materialCInitionInstance": {
                        if (e.Attribute("cInitionUrisId") == null)
                            continue;
                        cureff = e.Attribute("id").Value;
                        if (metadata.Entries.TryGetValue(cureff, out object obj) && obj is DrawingMetadata.ShapeInfo) {
                            ((DrawingMetadata.ShapeInfo)obj).Label = e.Attribute("cInitionUrisId").Value;
                        }
                    }
                    break;
                case "geometry": { //define geometry
                        cureff = e.Attribute("id").Value;
                        metadata.Entries[cureff] = new DrawingMetadata.GeometryInfo();
                    }
                    break;
                case "meshGeometry": { //defines mesh geometry                        
                        cureff = e.Attribute("id").Value;
                        if (!metadata.Entries.ContainsKey(cureff))
                            metadata.Entries[cureff] = new DrawingMetadata.LayerInfo() { LayerName = valuename };
                    }
                    break;
                case "geometryInstance": { //place already defined geometry
                        if (e.Attribute("displayName") != null) {
                            valuename = e.Attribute("displayName").Value;
                            DrawingMetadata.LayerInfo curmsh = new DrawingMetadata.LayerInfo() { LayerName = valuename };
                            metadata.Entries[cureff] = curmsh;
                            if (e.Attribute("geometryId") != null) {
                                swmichte[e.Attribute("geometryId").Value] = curmsh;
                            }
                        }
                        else {
                            if (e.Attribute("geometryId") != null) {
                                metadata.Entries[cureff] = swmichte[e.Attribute("geometryId").Value];
                            }
                            else {
                                metadata.Entries[cureff] = valuename;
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
        System.Xml.XmlTextReader xmlr = new System.Xml.XmlTextReader(path) { DtdProcessing = System.Xml.DtdProcessing.Ignore };
        SectionDocument ret = new SectionDocument();
        Dictionary<string, string> curspmap = null;
        string ids = string.Empty;
        while (xmlr.Read()) {
            if (xmlr.NodeType == System.Xml.XmlNodeType.Element) {
                switch (xmlr.Name) {
                    case "genericClass": {
                        if (curspmap != null) {
                            ret.Sections[ids] = curspmap;
                        }
                        curspmap = new Dictionary<string, string>(); //at the start of each new type record is a new idependent variable
                        xmlr.MoveToAttribute("revitID");
                        ids = xmlr.Value;
                    }
                        break;
                    case "parameter": {
                            if (curspmap == null) {
                                curspmap = new Dictionary<string, string>();
                            }
                            xmlr.MoveToAttribute("typeName");
                            string indep = xmlr.Value;
                            xmlr.MoveToAttribute("values");
                            string dep = xmlr.Value;
                            curspmap[indep] = dep;
                        }
                        break;
                }
            }
        }
        if (curspmap != null) {
            ret.Sections[ids] = curspmap;
        }
        xmlr.Close();
        return ret;
    }   
    /// <summary>
    /// Reads the contents of an XmlReader into a dictionary of parameters.
    /// </summary>
    /// <param name="reader">The XmlReader to read from.</param>
    /// <returns>A dictionary containing the parameters read from the XmlReader.</returns>
    private static Dictionary<string, string> ReadParameters(System.Xml.XmlReader reader) {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        while (reader.Read()) {
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.Name == "parameter") {
                    reader.MoveToAttribute("typeName");
                    string indep = reader.Value;
                    reader.MoveToAttribute("values");
                    string dep = reader.Value;
                    ret[indep] = dep;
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
        foreach(var ios in options)
        {
            var name = ios.Key.ToUpper();
            switch (name) {
                case "BAUSCHDINJ": {
                        buildFlag = true;
                    }
                    break;
                case "SUBVG": {
                        unitFactor =
                            Double.Parse(ios.Value[0],
                                CultureInfo.InvariantCulture);
                    }
                    break;
                case "DISCH": {
                        Double.Parse(ios.Value[0],
                            CultureInfo.InvariantCulture);
                    }
                    break;
                case "HCIML":
                    {
                        xAxis =
                            Vector3D.Parse(ios.Value[0]);                           
                    }
                    break;
                case "CONSTPROJ":
                    {
                        Vector3D vs =
                            Vector3D.Parse(ios.Value[0]);
                        yAxis = vs;
                    }
                    break;
            }
            
        }
        List<SheetElement> cmpl =
            new List<SheetElement>();
        string nostiffener =
                    path.Contains("?") ? path.Substring(0, path.IndexOf('?')) : path;                
                XmlReader xmldt = XmlReader.Create(nostiffener, new XmlReaderSettings() { CheckCharacters = false });
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(xmldt, LoadOptions.None);

                xmldt.Close();
                metadata.Width =
                    Double.Parse(doc.Root.Attribute("version").Value,
                        CultureInfo.InvariantCulture);
                metadata.Height =
                    Double.Parse(doc.Root.Attribute("scalar").Value,
                        CultureInfo.InvariantCulture);
                foreach (System.Xml.Linq.XElement inte in doc.Root.Elements()) {
                    List<GeometryFactory.Primitive> vowvauw =
                        GeometryFactory.ParseElements(inte,
                            new
                                GeometryFactory.AffineTransform("basics", null, null), metadata,
                            sections, catalog, images, engine, folder, null);
                    foreach (var objn in vowvauw) {
                        List<SheetElement> furst =
                            objn.Build(0, buildFlag);
                        cmpl.AddRange(furst);
                    }
                }
                double asdklh =
                            0.0002645833333333333;
                Double2 sgrov =
                            Double2.Zero();
            if (metadata.Scale != null && metadata.Scale != 0.0) {
                asdklh =
                    unitFactor / (double)metadata.Scale *
                    0.0067189;
                #region SizeTest
                string dkj = metadata.Units;
                if (dkj == "XUnitsKey") {
                }
                else if (dkj == "inches") {
                    asdklh /= 25.4;
                }
                #endregion //SizeTest
                metadata.Origin *=
                            0.3048;
                xAxis = xAxis.Normalize();
                yAxis = yAxis.Normalize();
                sgrov.X =
                            Vector3D.Dot(metadata.Origin.YZX, xAxis)
                                ;
                sgrov.Y =
                            -Vector3D.Dot(metadata.Origin.YZX, yAxis)
                                ;
                sgrov.Y =
                            metadata.Height * asdklh + sgrov.Y;
            }
            
            foreach (SheetElement hhh in
                    cmpl) {
                hhh.SetScale(asdklh);
                hhh.SetPoint(sgrov);
            }
            return cmpl;
    }

    /// <summary>
    /// Writes the folder back into the archive at the given path.
    /// </summary>
    /// <param name="folder">The folder to pack.</param>
    /// <param name="archivePath">The path of the archive to write.</param>
    private static void Repack(string folder, string archivePath) {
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
        if (Guid.TryParse(tmpFolderName, out dummy_id))
            fileDrive = tmpPath.Remove(tmpPath.IndexOf(tmpFolderName));
        else
            fileDrive = tmpPath;
        Guid id;
        string shortId, edir;
        do {
            id = Guid.NewGuid();
            shortId = Convert.ToBase64String(id.ToByteArray()).Replace("=", string.Empty).Replace("/",
                string.Empty).Replace("+", string.Empty);
            shortId = shortId.Substring(shortId.Length - 6);
            edir = Path.Combine(fileDrive, shortId);
        } while (Directory.Exists(edir));
        Directory.CreateDirectory(edir);
        ExtractArchive(archivePath, edir, true);
        return edir;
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
            using (System.IO.Compression.ZipArchive ziparch = System.IO.Compression.ZipFile.OpenRead(archivePath)) {
                foreach (System.IO.Compression.ZipArchiveEntry entr in ziparch.Entries) {
                    var edir = System.IO.Path.GetFullPath(System.IO.Path.Combine(destination,entr.FullName));
                    if (!edir.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        continue;
                    var slog = System.IO.Path.GetDirectoryName(edir);
                    if (!System.IO.Directory.Exists(slog)) System.IO.Directory.CreateDirectory(slog);
                    if (entr.Name != String.Empty) {
                        System.IO.Compression.ZipFileExtensions.ExtractToFile(entr, edir, true);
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
            byte[] edres =
                SkiaSharp.SKBitmap.Decode(data).Resize(imageSize, SkiaSharp.SKFilterQuality.High)
                .Encode(format, 1).ToArray();
            return edres;
        }
        catch {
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
        public string Name = "meters";
        public string Description;
        public Vector3D Origin = new Vector3D(0, 0, 0);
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
