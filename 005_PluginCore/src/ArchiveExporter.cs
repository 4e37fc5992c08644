/*
 * Packs a source document into a zip archive that holds an indented UTF-8 XML description, one
 * entry per binary buffer and one file per new image. Export walks the document's layers
 * (polygons, strokes and image faces), then its styles and meshes. Each array is sent to a
 * BufferSet, and the XML only records an accessor for it. Style and image ids continue after the
 * counts of the localFonts and localImages dictionaries, so known items keep their ids and only
 * new ones are written. Export can also add statistics to an existing report file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using SkiaSharp;

internal sealed class ArchiveExporter
{
    /// <summary>
    /// Document being exported. Its bor, bot and bos collections supply the layers, the named
    /// styles and the meshes.
    /// </summary>
    SourceDocument _model;
    /// <summary>
    /// Optional re-encoder passed to PickSmallestImage. It may be null.
    /// </summary>
    IImageRecompressor _imageRecompressor;
    /// <summary>
    /// Style ids already assigned outside this exporter, keyed by style name. BuildStyleIndex
    /// reuses them, and new ids start at its Count.
    /// </summary>
    Dictionary<string, int> localFonts;
    /// <summary>
    /// Image ids already assigned outside this exporter. Images found here keep their id and are
    /// not written again.
    /// </summary>
    Dictionary<ImageBlob, int> localImages;
    /// <summary>
    /// Cache from raw image bytes to the chosen blob. It can be shared with the caller through the
    /// constructor. Arrays compare by reference, so only the same array instance hits the cache.
    /// </summary>
    Dictionary<byte[], ImageBlob> _sentDownImages;
    /// <summary>
    /// Set when BuildStyleIndex finds a style in localFonts. Export reads it after writing to
    /// decide whether to add an extra report element.
    /// </summary>
    bool reusedStyles;
    /// <summary>
    /// Set by WriteLayers when an image matches an entry in localImages. Export reads it in the
    /// same way as reusedStyles.
    /// </summary>
    bool reusedImages;
    /// <summary>
    /// Written as a root attribute and into the report. The constructor replaces it for Revit
    /// documents.
    /// </summary>
    internal string generatorName = StringTable.cxg(-417505835);

    /// <summary>
    /// Null dictionaries are replaced with empty ones. This lets the Count-based id offsets start
    /// at zero for a fresh export.
    /// </summary>
    public ArchiveExporter(SourceDocument model, IImageRecompressor imageRecompressor = null, Dictionary<string, int> localFonts = null, Dictionary<ImageBlob, int> localImages = null, Dictionary<byte[], ImageBlob> sentDownImages = null)
    {
        if (model.bou == SourceDocument.FormatVersion.Revit)
        {
            generatorName = StringTable.cxg(-417465724);
        }
        _model = model;
        _imageRecompressor = imageRecompressor;
        this.localFonts = localFonts ?? new Dictionary<string, int>();
        this.localImages = localImages ?? new Dictionary<ImageBlob, int>();
        this._sentDownImages = sentDownImages ?? new Dictionary<byte[], ImageBlob>();
    }

    /// <summary>
    /// Picks the blob for a face's raw bytes. The original is kept only when it is JPEG or PNG. A
    /// PNG re-encode wins if there is no usable original, if it is smaller, or if the recompressor
    /// sets losesInformation. The method returns null when the format is neither JPEG nor PNG and
    /// no re-encode comes back. For example, a 50 KB JPEG whose PNG re-encode is 80 KB stays JPEG
    /// unless losesInformation is true.
    /// </summary>
    public static ImageBlob PickSmallestImage(byte[] imgData, IImageRecompressor imgResizer)
    {
        ImageBlob img = null;
        ImageFormat fileType = ImageFormatDetector.kmf(imgData);

        if (fileType == ImageFormat.Jpg || fileType == ImageFormat.Png)
        {
            img = new ImageBlob(imgData, fileType);
        }

        if (imgResizer != null)
        {
            ImageFormat resizeWith = ImageFormat.Png;
            bool losesInformation;
            byte[] resizedImage = imgResizer.__nda94863710225009827f92c3(imgData, resizeWith, out losesInformation);

            if (resizedImage != null)
            {
                if (img == null || resizedImage.Length < img.Data.Length || losesInformation)
                {
                    img = new ImageBlob(resizedImage, resizeWith);
                }
            }
        }
        return img;
    }

    long buffLength(ImageBlob img)
    {
        long width = 0;
        long height = 0;
        if (img.Format == ImageFormat.Png)
        {
            // In a PNG file the IHDR width is at bytes 16 to 19 and the height at bytes 20 to 23,
            // both big-endian. The bytes are reversed so BitConverter reads them correctly on a
            // little-endian host.
            width = BitConverter.ToInt32(img.Data.Skip(16).Take(4).Reverse().ToArray(), 0);
            height = BitConverter.ToInt32(img.Data.Skip(20).Take(4).Reverse().ToArray(), 0);
        }
        else if (img.Format == ImageFormat.Jpg)
        {
            // JPEG size is read by decoding only the bounds, so no pixels are decompressed.
            using (MemoryStream sourceStream = new MemoryStream(img.Data)) //create new stream
            using (SKManagedStream managedStream = new SKManagedStream(sourceStream, false)) //make skia aware
            using (SKData codec = SKData.Create(managedStream)) //create codec stream
            {
                SKImageInfo imageInfo = SKBitmap.DecodeBounds(codec);

                width = imageInfo.Width;
                height = imageInfo.Height;
            }
        }

        // Estimated decoded size at four bytes per pixel. For example, a 100×50 image gives
        // 20,000. Formats other than PNG and JPEG give 0.
        return width * height * 4L;
    }

    /// <summary>
    /// Each WriteArray overload reserves count × element size bytes with fnp. It records an
    /// accessor in the XML with fnb, then writes the values in order to the BinaryWriter of the
    /// buffer index that fnp returned. This overload uses 2 bytes per ushort.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, ushort[] shortIndices)
    {
        string accessorName = StringTable.cxg(-417465698);
        int count = shortIndices.Length;
        int num = buff.fnp(count * 2, Buffers.BufferUsage.UShortIndices);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < shortIndices.Length; i++)
        {
            buff.fnn(num).fnq.Write(shortIndices[i]);
        }
    }

    /// <summary>
    /// Same pattern at 4 bytes per uint index.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, uint[] uintIndices)
    {
        string accessorName = StringTable.cxg(-417465709);
        int count = uintIndices.Length;
        int num = buff.fnp(count * 4, Buffers.BufferUsage.UIntIndices);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < uintIndices.Length; i++)
        {
            buff.fnn(num).fnq.Write(uintIndices[i]);
        }
    }

    /// <summary>
    /// Reserves 4 bytes per point. The X and Y of each point are written one after the other into
    /// that space.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, ScaledPoint[] points)
    {
        string accessorName = StringTable.cxg(-417465628);
        int count = points.Length;
        int num = buff.fnp(count * 4, Buffers.BufferUsage.ScaledPoints);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < points.Length; i++)
        {
            buff.fnn(num).fnq.Write(points[i].X);
            buff.fnn(num).fnq.Write(points[i].Y);
        }
    }

    /// <summary>
    /// 8 bytes per point. The caller picks the buffer usage, and every call here passes IntPoints.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, IntPoint2[] points, Buffers.BufferUsage usage)
    {
        string accessorName = StringTable.cxg(-417465607);
        int count = points.Length;
        int num = buff.fnp(count * 8, usage);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < points.Length; i++)
        {
            buff.fnn(num).fnq.Write(points[i].jal);
            buff.fnn(num).fnq.Write(points[i].jam);
        }
    }

    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, float[] values)
    {
        string accessorName = StringTable.cxg(-417465614);
        int count = values.Length;
        int num = buff.fnp(count * 4, Buffers.BufferUsage.Floats);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < values.Length; i++)
        {
            buff.fnn(num).fnq.Write(values[i]);
        }
    }

    /// <summary>
    /// 8 bytes per UV, written as X then Y.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, Float2[] uvs)
    {
        string accessorName = StringTable.cxg(-417465657);
        int count = uvs.Length;
        int num = buff.fnp(count * 8, Buffers.BufferUsage.Float2Points);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < uvs.Length; i++)
        {
            buff.fnn(num).fnq.Write(uvs[i].X);
            buff.fnn(num).fnq.Write(uvs[i].Y);
        }
    }

    /// <summary>
    /// 12 bytes per point, written in the component order jhe, jhf, jhg.
    /// </summary>
    public static void WriteArray(XmlWriter stream, Buffers.BufferSet buff, Float3[] points)
    {
        string accessorName = StringTable.cxg(-417521460);
        int count = points.Length;
        int num = buff.fnp(count * 12, Buffers.BufferUsage.Float3Points);
        Buffers.fnb(stream, buff, count, accessorName, num);
        for (int i = 0; i < points.Length; i++)
        {
            buff.fnn(num).fnq.Write(points[i].jhe);
            buff.fnn(num).fnq.Write(points[i].jhf);
            buff.fnn(num).fnq.Write(points[i].jhg);
        }
    }

    /// <summary>
    /// Index writer whose width is chosen by the caller, and the width also changes the accessor
    /// name. In 16-bit mode each index is cast to ushort, so callers pass true only when every
    /// index is below 65536. For example, a maximum index of 70000 must use the 32-bit path.
    /// </summary>
    void WriteArray(XmlWriter stream, Buffers.BufferSet buff, bool is16bit, uint[] indices)
    {
        string accessorName = StringTable.cxg(-417465640) + (is16bit ? StringTable.cxg(-417521391) : StringTable.cxg(-417521378));
        int count = indices.Length;
        int byteLength = is16bit ? count * 2 : count * 4;
        int num = buff.fnp(byteLength, is16bit ? Buffers.BufferUsage.UShortIndices : Buffers.BufferUsage.UIntIndices);
        Buffers.fnb(stream, buff, count, accessorName, num);
        if (is16bit)
        {
            for (int i = 0; i < indices.Length; i++)
            {
                buff.fnn(num).fnq.Write((ushort)indices[i]);
            }
            return;
        }
        for (int i = 0; i < indices.Length; i++)
        {
            buff.fnn(num).fnq.Write(indices[i]);
        }
    }

    /// <summary>
    /// Writes the two bound components as attributes of the current element. The scale attribute is
    /// added only when a value is given, and image channels pass null.
    /// </summary>
    void WriteBounds(XmlWriter stream, BoundingBox2 bounds, double? scale)
    {
        Buffers.fne(stream, StringTable.cxg(-417465645), bounds.ggx);
        Buffers.fne(stream, StringTable.cxg(-417465817), bounds.ggy);
        if (scale.HasValue)
        {
            stream.WriteAttributeString(StringTable.cxg(-417465797), scale.Value.ToString());
        }
    }

    /// <summary>
    /// Writes only styles with a new id. Ids below localFonts.Count are skipped, and
    /// BuildStyleIndex numbers new styles from that count. For example, with 3 known fonts the new
    /// styles get 3, 4 and so on, while ids 0 to 2 are left out. A style is also written only if
    /// lqz has entries or lrc is true.
    /// </summary>
    void WriteStyles(XmlWriter stream, Buffers.BufferSet buff, Dictionary<string, int> styleIds)
    {
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465841), () =>
        {
            int existing = localFonts.Count;
            foreach (KeyValuePair<string, ConnectionInfo> entry in _model.bot)
            {
                string styleName = entry.Key;
                if (styleIds[styleName] <= existing - 1)
                {
                    continue;
                }
                ConnectionInfo style = entry.Value;
                if (style.lqz != null && style.lqz.Length != 0 || style.lrc)
                {
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466210), () => WriteStyleEntry(stream, buff, styleIds, styleName, style));
                }
            }
        });
    }

    void WriteStyleEntry(XmlWriter stream, Buffers.BufferSet buff, Dictionary<string, int> styleIds, string styleName, ConnectionInfo style)
    {
        // Characters that XML cannot hold are written as an empty string, so the attribute always
        // stays valid XML.
        stream.WriteAttributeString(StringTable.cxg(-417466222), XmlConvert.IsXmlChar(style.lqv) ? style.lqv.ToString() : string.Empty);
        stream.WriteAttributeString(StringTable.cxg(-417506023), styleIds[styleName].ToString());
        stream.WriteAttributeString(StringTable.cxg(-417466142), style.lqw.ToString());
        stream.WriteAttributeString(StringTable.cxg(-417466127), style.lra.ToString());
        stream.WriteAttributeString(StringTable.cxg(-417466151), style.lrb.ToString());
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466331), () => WriteArray(stream, buff, style.lqy));
        // 16-bit indices are used when the vertex count lqy.Length is below 65536, because then
        // every index into it fits a ushort.
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466315), () => Buffers.fnc(stream, buff, style.lqy.Length < 65536, style.lqz, false, true));
    }

    void WriteMeshes(XmlWriter stream, Buffers.BufferSet buff, Dictionary<string, int> styleIds)
    {
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465854), () =>
        {
            foreach (SessionBuilder mesh in _model.bos)
            {
                XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466357), () => WriteMeshBody(stream, buff, styleIds, mesh));
            }
        });
    }

    void WriteMeshBody(XmlWriter stream, Buffers.BufferSet buff, Dictionary<string, int> styleIds, SessionBuilder mesh)
    {
        // Count is checked first because Max throws on an empty sequence. An empty handle list
        // therefore gets the 16-bit path.
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466337), () => WriteArray(stream, buff, mesh.Handles.Count() == 0 || mesh.Handles.Max() < 65536u, mesh.Handles));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466258), () => WriteArray(stream, buff, mesh.Revisions));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466247), () => WriteArray(stream, buff, mesh.Owners));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466301), () =>
        {
            foreach (Glyph glyph in mesh.Sessions)
            {
                XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465938), () => WriteGlyph(stream, buff, styleIds, glyph));
            }
        });
    }

    /// <summary>
    /// The glyph's style id is looked up by name. If the name is missing from styleIds the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    void WriteGlyph(XmlWriter stream, Buffers.BufferSet buff, Dictionary<string, int> styleIds, Glyph glyph)
    {
        stream.WriteAttributeString(StringTable.cxg(-417465925), styleIds[glyph.fla.lqx].ToString());
        stream.WriteAttributeString(StringTable.cxg(-417465975), glyph.lpi.ToString());
        stream.WriteAttributeString(StringTable.cxg(-417465963), glyph.lph.ggx.ToString());
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465888), () => WriteArray(stream, buff, glyph.flb, Buffers.BufferUsage.IntPoints));
    }

    /// <summary>
    /// Writes every layer and assigns ids to the images that its faces use. The out parameter is
    /// set through the local ids, because a lambda cannot capture an out parameter. New ids start
    /// at localImages.Count and rise by one per distinct blob. ImageBlob has no Equals override, so
    /// blobs match by instance, and the shared byte-array cache keeps one instance per array.
    /// </summary>
    void WriteLayers(XmlWriter stream, Buffers.BufferSet buff, out Dictionary<ImageBlob, int> imageIds)
    {
        Dictionary<byte[], ImageBlob> blobCache = _sentDownImages;
        Dictionary<ImageBlob, int> ids = new Dictionary<ImageBlob, int>();
        imageIds = ids;
        int nextImageId = localImages.Count;
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465756), () =>
        {
            foreach (ParallelSceneBuilder layer in _model.bor)
            {
                XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466357), () =>
                {
                    // Same empty check and 16-bit choice as for mesh handles.
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466337), () => WriteArray(stream, buff, layer.StartKeys.Count() == 0 || layer.StartKeys.Max() < 65536u, layer.StartKeys));
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466258), () => WriteArray(stream, buff, layer.EndKeys));
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465911), () =>
                    {
                        foreach (NodeView node in layer.Nodes)
                        {
                            XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466057), () => WritePolygon(stream, buff, node));
                        }
                    });
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465896), () =>
                    {
                        foreach (EdgeView edge in layer.Edges)
                        {
                            XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466057), () => WriteStroke(stream, buff, edge));
                        }
                    });
                    XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466069), () =>
                    {
                        foreach (Channel face in layer.Faces)
                        {
                            ImageBlob image;
                            // A null result is cached as well, so bytes that gave no usable image
                            // are not re-encoded for later faces.
                            if (blobCache.ContainsKey(face.jvq))
                            {
                                image = blobCache[face.jvq];
                            }
                            else
                            {
                                image = PickSmallestImage(face.jvq, _imageRecompressor);
                                blobCache[face.jvq] = image;
                            }
                            // A face without a usable image gets no element at all.
                            if (image != null)
                            {
                                int imageId;
                                // Order of lookup: an id given earlier in this export, then an id
                                // known from localImages (which marks reuse), then a fresh id.
                                if (ids.ContainsKey(image))
                                {
                                    imageId = ids[image];
                                }
                                else if (localImages.ContainsKey(image))
                                {
                                    imageId = localImages[image];
                                    ids.Add(image, imageId);
                                    reusedImages = true;
                                }
                                else
                                {
                                    imageId = nextImageId;
                                    ids[image] = imageId;
                                    nextImageId++;
                                }
                                XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466057), () => WriteImageChannel(stream, buff, face, image, imageId));
                            }
                        }
                    });
                });
            }
        });
    }

    /// <summary>
    /// A polygon's bounds carry lpi as the scale attribute, and its points are written as
    /// IntPoints.
    /// </summary>
    void WritePolygon(XmlWriter stream, Buffers.BufferSet buff, NodeView node)
    {
        WriteBounds(stream, node.lph, node.lpi);
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466104), () => WriteArray(stream, buff, node.ehv, Buffers.BufferUsage.IntPoints));
    }

    /// <summary>
    /// A stroke carries its bounds, the log attribute, its points and 16-bit indices into those
    /// points.
    /// </summary>
    void WriteStroke(XmlWriter stream, Buffers.BufferSet buff, EdgeView edge)
    {
        WriteBounds(stream, edge.lph, edge.lpi);
        stream.WriteAttributeString(StringTable.cxg(-417466093), edge.log.ToString());
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466104), () => WriteArray(stream, buff, edge.loe, Buffers.BufferUsage.IntPoints));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466315), () => Buffers.fnc(stream, buff, true, edge.lof, false, true));
    }

    /// <summary>
    /// The image reference is built as prefix + id + separator + lowercase format. WriteImageList
    /// and WriteArchive build the same string, so the XML reference matches the zip entry name.
    /// Both Tile and TileFlip count as tiled.
    /// </summary>
    void WriteImageChannel(XmlWriter stream, Buffers.BufferSet buff, Channel face, ImageBlob image, int imageId)
    {
        WriteBounds(stream, face.lph, null);
        stream.WriteAttributeString(StringTable.cxg(-417465991), StringTable.cxg(-417465991) + imageId.ToString() + StringTable.cxg(-417517119) + image.Format.ToString().ToLower());
        bool tiled = face.jvu == FillMode.Tile || face.jvu == FillMode.TileFlip;
        stream.WriteAttributeString(StringTable.cxg(-417466033), tiled.ToString());
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466331), () => WriteArray(stream, buff, face.jvr));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466045), () => WriteArray(stream, buff, face.jvt));
        XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417466315), () => Buffers.fnc(stream, buff, true, face.jvs, false, true));
    }

    /// <summary>
    /// totalSize adds up buffLength for every image used, reused ones included. Only images with an
    /// id at or above localImages.Count get a list element. For example, with 2 known images, ids 0
    /// and 1 are counted but not listed.
    /// </summary>
    void WriteImageList(XmlWriter stream, Dictionary<ImageBlob, int> imageIds, out long totalSize)
    {
        totalSize = 0L;
        int existing = localImages.Count;
        foreach (KeyValuePair<ImageBlob, int> entry in imageIds)
        {
            totalSize += buffLength(entry.Key);
            if (entry.Value > existing - 1)
            {
                XmlWriterExtensions.WriteElement(stream, StringTable.cxg(-417465737), () =>
                    stream.WriteAttributeString(StringTable.cxg(-417521281), StringTable.cxg(-417465991) + entry.Value.ToString() + StringTable.cxg(-417517119) + entry.Key.Format.ToString().ToLower()));
            }
        }
    }

    /// <summary>
    /// Writes a smaller archive with only the styles and the image list, using the ids the caller
    /// supplies. The buffer set is created only for UShortIndices and ScaledPoints. It returns the
    /// style index built during the write.
    /// </summary>
    public Dictionary<string, int> WriteManifest(string archivePath, Dictionary<ImageBlob, int> imageIds)
    {
        List<Buffers.BufferUsage> list = new List<Buffers.BufferUsage>();
        list.Add(Buffers.BufferUsage.UShortIndices);
        list.Add(Buffers.BufferUsage.ScaledPoints);
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(new MemoryStream(), Encoding.UTF8))
        using (Buffers.BufferSet buffers = new Buffers.BufferSet(list))
        {
            Dictionary<string, int> styleIndex = new Dictionary<string, int>();
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 1;
            xmlTextWriter.IndentChar = '\t';
            xmlTextWriter.WriteStartDocument();
            XmlWriterExtensions.WriteElement(xmlTextWriter, StringTable.cxg(-417465787), () =>
            {
                // Assigned inside the lambda, so the value returned after writing is the one used
                // for the styles.
                styleIndex = BuildStyleIndex();
                WriteStyles(xmlTextWriter, buffers, styleIndex);
                long totalSize;
                // The computed image size is not used here.
                WriteImageList(xmlTextWriter, imageIds, out totalSize);
                Buffers.fna(xmlTextWriter, buffers);
            });
            xmlTextWriter.WriteEndDocument();
            // Flushing puts all XML in the MemoryStream before WriteArchive rewinds it and copies
            // it into the zip.
            xmlTextWriter.Flush();
            WriteArchive(archivePath, buffers, xmlTextWriter.BaseStream, imageIds);
            return styleIndex;
        }
    }

    public void Export(bool useBuffers, string archivePath, string reportPath)
    {
        // Each entry in ehv is one point, so its length is the point count. For example, 10 entries
        // make 10 points.
        int polygonPoints = _model.bor.Sum(layer => layer.Nodes.Sum(node => node.ehv.Length));
        // Counts vertices from stroke points, face UVs and style vertex arrays. Polygon points are
        // counted apart in polygonPoints.
        int pointCount = _model.bor.Sum(layer => layer.Edges.Sum(edge => edge.loe.Length) + layer.Faces.Sum(face => face.jvr.Length))
            + _model.bot.Sum(style => style.Value.lqy.Length);
        // Triangles are index counts divided by 3 with integer division, so 10 indices give 3.
        // Styles with a null lqz add 0.
        int triangleCount = _model.bor.Sum(layer => layer.Edges.Sum(edge => edge.lof.Length / 3) + layer.Faces.Sum(face => face.jvs.Length / 3))
            + _model.bot.Sum(style => (style.Value.lqz != null ? style.Value.lqz.Length : 0) / 3);
        long imageBytes = 0L;
        List<Buffers.BufferUsage> list = new List<Buffers.BufferUsage>();
        list.Add(Buffers.BufferUsage.UShortIndices);
        list.Add(Buffers.BufferUsage.UIntIndices);
        list.Add(Buffers.BufferUsage.ScaledPoints);
        list.Add(Buffers.BufferUsage.IntPoints);
        list.Add(Buffers.BufferUsage.Float2Points);
        list.Add(Buffers.BufferUsage.Float3Points);
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(new MemoryStream(), Encoding.UTF8))
        using (Buffers.BufferSet buffers = useBuffers ? new Buffers.BufferSet(list) : new Buffers.BufferSet(false))
        {
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 1;
            xmlTextWriter.IndentChar = '\t';
            Dictionary<ImageBlob, int> dictionary = new Dictionary<ImageBlob, int>();
            xmlTextWriter.WriteStartDocument();
            XmlWriterExtensions.WriteElement(xmlTextWriter, StringTable.cxg(-417465787), () =>
            {
                xmlTextWriter.WriteAttributeString(StringTable.cxg(-417466029), StringTable.cxg(-417520219));
                if (_model.bou == SourceDocument.FormatVersion.Revit)
                {
                    xmlTextWriter.WriteAttributeString(StringTable.cxg(-417465670), StringTable.cxg(-417520219));
                }
                xmlTextWriter.WriteAttributeString(StringTable.cxg(-417516397), generatorName);
                // Layers are written first. The image ids they return feed both the image list and
                // the archive's image entries.
                WriteLayers(xmlTextWriter, buffers, out dictionary);
                // Style ids are built once and shared by WriteStyles and WriteMeshes, so glyphs
                // refer to the same ids the style list declares.
                Dictionary<string, int> styleIds = BuildStyleIndex();
                WriteStyles(xmlTextWriter, buffers, styleIds);
                WriteMeshes(xmlTextWriter, buffers, styleIds);
                Buffers.fna(xmlTextWriter, buffers);
                // Written after the buffers so it can also return the decoded-size total for the
                // report.
                WriteImageList(xmlTextWriter, dictionary, out imageBytes);
            });
            xmlTextWriter.WriteEndDocument();
            xmlTextWriter.Flush();
            WriteArchive(archivePath, buffers, xmlTextWriter.BaseStream, dictionary);
            // The report file must already exist and hold XML, because Load reads it before the
            // new element is added.
            if (reportPath != string.Empty)
            {
                XmlDocument report = new XmlDocument();
                report.Load(reportPath);
                XmlElement root = report.DocumentElement;
                XmlElement element = report.CreateElement(StringTable.cxg(-417465787));
                element.SetAttribute(StringTable.cxg(-417516397), generatorName);
                element.SetAttribute(StringTable.cxg(-417465761), pointCount.ToString());
                element.SetAttribute(StringTable.cxg(-417465439), triangleCount.ToString());
                element.SetAttribute(StringTable.cxg(-417465459), polygonPoints.ToString());
                element.SetAttribute(StringTable.cxg(-417465443), imageBytes.ToString());
                // The archive size is read only after WriteArchive has disposed the ZipArchive, so
                // it is the final file length.
                element.SetAttribute(StringTable.cxg(-417506181), new FileInfo(archivePath).Length.ToString());
                root.AppendChild(element);
                // Both flags are set while writing, so this check has to follow the export.
                if (reusedStyles || reusedImages)
                {
                    element = report.CreateElement(StringTable.cxg(-417465372));
                    element.SetAttribute(StringTable.cxg(-417508356), StringTable.cxg(-417465356));
                    root.AppendChild(element);
                }
                report.Save(reportPath);
            }
        }
    }

    /// <summary>
    /// Gives every style name in the document an id. Names found in localFonts keep their stored id
    /// and set reusedStyles. Other names get consecutive ids from localFonts.Count. For example,
    /// with localFonts {A:0, B:1} and styles B, C, D, the result is B:1, C:2, D:3. Each call starts
    /// counting again, so repeated calls give the same result.
    /// </summary>
    protected Dictionary<string, int> BuildStyleIndex()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        int num = localFonts.Count;
        foreach (KeyValuePair<string, ConnectionInfo> vvs in _model.bot)
        {
            if (localFonts.ContainsKey(vvs.Key))
            {
                dictionary[vvs.Key] = localFonts[vvs.Key];
                reusedStyles = true;
            }
            else
            {
                dictionary.Add(vvs.Key, num);
                num++;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds the zip with the XML document first, then one entry per buffer named by index with a
    /// format string, then the files of new images. Images with an id below localImages.Count are
    /// not stored. ZipArchiveMode.Create opens the file with FileMode.CreateNew, so an existing
    /// file at archivePath makes this throw.
    /// </summary>
    protected void WriteArchive(string archivePath, Buffers.BufferSet buffers, Stream document, Dictionary<ImageBlob, int> imageIds)
    {
        imageIds = imageIds ?? new Dictionary<ImageBlob, int>();
        int existing = localImages.Count;
        using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Create))
        {
            AddArchiveEntry(archive, document, StringTable.cxg(-417465405), true);
            for (int i = 0; i < buffers.fnm.Count; i++)
            {
                BinaryWriter bufferWriter = buffers.fnm[i].fnq;
                // Each BinaryWriter is flushed so its whole content is in the base stream before
                // AddArchiveEntry copies it.
                bufferWriter.Flush();
                AddArchiveEntry(archive, bufferWriter.BaseStream, StringTable.cxg(-417521296) + i.ToString(StringTable.cxg(-417521337)), true);
            }
            foreach (KeyValuePair<ImageBlob, int> entry in imageIds)
            {
                if (entry.Value > existing - 1)
                {
                    using (MemoryStream imageStream = new MemoryStream(entry.Key.Data))
                    {
                        AddArchiveEntry(archive, imageStream, StringTable.cxg(-417465991) + entry.Value.ToString() + StringTable.cxg(-417517119) + entry.Key.Format.ToString().ToLower(), true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The source is rewound first because its writer left the position at the end, so the stream
    /// must be seekable. The copy runs from that point to the end of the stream.
    /// </summary>
    protected static void AddArchiveEntry(ZipArchive archive, Stream source, string entryName, bool compress)
    {
        source.Seek(0L, SeekOrigin.Begin);
        using (Stream entryStream = archive.CreateEntry(entryName, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
        {
            source.CopyTo(entryStream);
            entryStream.Flush();
        }
    }

    /// <summary>
    /// Image bytes together with their detected or re-encoded format. It does not override Equals
    /// or GetHashCode, so dictionary keys of this type match by instance.
    /// </summary>
    public sealed class ImageBlob
    {
        internal byte[] Data;
        internal ImageFormat Format;

        internal ImageBlob(byte[] data, ImageFormat format)
        {
            Data = data;
            Format = format;
        }
    }
}
