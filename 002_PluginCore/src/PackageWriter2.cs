/*
 * Builds a zip package from a loaded model: an indented UTF-8 XML manifest, binary data blocks and
 * image files. SavePackage drives the main path: parts (which also pick and number images), then
 * materials, then containers, then the block table and texture list, and finally WriteZipArchive
 * packs the XML stream, blocks and images. Material and image numbering can continue from
 * dictionaries passed to the constructor, and entries numbered below the size of those
 * dictionaries are referenced but not written again. Each static Write*Array helper allocates one
 * block, emits a reference element and streams its values into that block.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

internal sealed class PackageWriter2
{
	/// <summary>
	/// Source of descriptors, node lists and entries; it is read but never changed here.
	/// </summary>
	private ModelLoader model;
	/// <summary>
	/// May be null, in which case PickImage keeps only images that are already JPEG or PNG.
	/// </summary>
	private IImageEncoder imageEncoder;

	/// <summary>
	/// Material name to index map shared with other writers; its Count is where new material
	/// indices start.
	/// </summary>
	private Dictionary<string, int> existingMaterials;

	/// <summary>
	/// Images numbered by other writers. ImageData defines no equality of its own, so under a
	/// default comparer a lookup matches only the same instance.
	/// </summary>
	private Dictionary<PackageWriter2.ImageData, int> existingImages;

	/// <summary>
	/// Keyed by byte array; with a default comparer only the same array instance hits, not equal
	/// contents.
	/// </summary>
	private Dictionary<byte[], PackageWriter2.ImageData> imageCache;
	/// <summary>
	/// Set when a lookup hits the shared material or image maps, and read by SavePackage to add a
	/// pipeline element to the stats file.
	/// </summary>
	private bool materialsReused = false;
	private bool imagesReused = false;

	internal string Generator = "7f03995b-0162-443d-9a76-50c9b020f138_CADDS_Scripts";

	public PackageWriter2(ModelLoader loader, IImageEncoder encoder = null, Dictionary<string, int> materialIndices = null, Dictionary<PackageWriter2.ImageData, int> images = null, Dictionary<byte[], PackageWriter2.ImageData> cache = null)
	{
		// The generator text differs for the compatible loader kind and is written both to the
		// manifest and to the stats file.
		if (loader.handler == ModelLoader.LoaderKind.Compatible)
		{
			this.Generator = StringResolver.Decode(344108346);
		}
		this.model = loader;
		this.imageEncoder = encoder;
		// Null arguments become empty maps, so new material and image indices then start at 0.
		this.existingMaterials = materialIndices ?? new Dictionary<string, int>();
		this.existingImages = images ?? new Dictionary<PackageWriter2.ImageData, int>();
		this.imageCache = cache ?? new Dictionary<byte[], PackageWriter2.ImageData>();
	}

	/// <summary>
	/// Returns the image to store for raw bytes, or null when the bytes are neither JPEG nor PNG
	/// and no encoder produced output.
	/// </summary>
	public static PackageWriter2.ImageData PickImage(byte[] data, IImageEncoder encoder)
	{
		PackageWriter2.ImageData image = null;
		ImageFormat format = SignatureDetector.DetectFileType(data);
		// Original bytes are kept as a candidate only for JPEG and PNG; anything else relies on
		// the encoder.
		if (format == ImageFormat.Jpg || format == ImageFormat.Png)
		{
			image = new PackageWriter2.ImageData(data, format);
		}
		if (encoder != null)
		{
			ImageFormat targetFormat = ImageFormat.Png;
			bool forced;
			byte[] encoded = encoder.Encode(data, targetFormat, out forced);
			// The encoded PNG replaces the original when there is no usable original, when it is
			// smaller, or when the encoder reports forced. For example, a 5000-byte JPEG whose PNG
			// comes out at 4000 bytes is stored as PNG.
			if (encoded != null && ((image == null || encoded.Length < image.Data.Length) || forced))
			{
				image = new PackageWriter2.ImageData(encoded, targetFormat);
			}
		}
		return image;
	}

	/// <summary>
	/// Estimates decoded memory as width times height times 4 bytes; a 100 by 50 image gives 20000.
	/// Formats other than PNG and JPEG leave both sides at 0, giving 0.
	/// </summary>
	private long EstimateImageSize(PackageWriter2.ImageData image)
	{
		long width = 0L;
		long height = 0L;
		switch (image.Format)
		{
			case ImageFormat.Png:
				// Bytes 16 to 19 and 20 to 23 of a PNG hold the big-endian width and height;
				// reversing them gives the byte order BitConverter reads on little-endian hosts.
				width = BitConverter.ToInt32(image.Data.Skip(16).Take(4).ToArray().Reverse().ToArray(), 0);
				height = BitConverter.ToInt32(image.Data.Skip(20).Take(4).ToArray().Reverse().ToArray(), 0);
				break;
			case ImageFormat.Jpg:
				using (MemoryStream memoryStream = new MemoryStream(image.Data))
				{
					using (SKManagedStream sKManagedStream = new SKManagedStream(memoryStream, false))
					{
						using (SKData sKData = SKData.Create(sKManagedStream))
						{
							// DecodeBounds reads only the header dimensions, without decoding
							// pixels.
							SKImageInfo sKImageInfo = SKBitmap.DecodeBounds(sKData);
							width = (long)sKImageInfo.Width;
							height = (long)sKImageInfo.Height;
						}
					}
				}
				break;
		}
		return width * height * 4L;
	}

	/// <summary>
	/// Block size is two bytes per value, so 10 values reserve 20 bytes; the reference element is
	/// written before the data so the XML points at the block the values then fill.
	/// </summary>
	public static void WriteUInt16Array(XmlWriter writer, BinaryBlocks.BlockSet blocks, ushort[] values)
	{
		string name = "indices64";
		int count = values.Length;
		int block = blocks.Allocate(count * 2, BinaryBlocks.BlockType.UInt16);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i]);
			i++;
		}
	}

	public static void WriteUInt32Array(XmlWriter writer, BinaryBlocks.BlockSet blocks, uint[] values)
	{
		string name = "indices32";
		int count = values.Length;
		int block = blocks.Allocate(count * 4, BinaryBlocks.BlockType.UInt32);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i]);
			i++;
		}
	}

	public static void WriteShortPairArray(XmlWriter writer, BinaryBlocks.BlockSet blocks, LayerItem[] values)
	{
		string name = "jointIndex";
		int count = values.Length;
		// Each item takes two writes of its First and Second fields, counted as 4 bytes per item.
		int block = blocks.Allocate(count * 4, BinaryBlocks.BlockType.ShortPair);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i].First);
			blocks.GetBlock(block).Writer.Write(values[i].Second);
			i++;
		}
	}

	/// <summary>
	/// The block type is chosen by the caller; every call here passes KeyPair. Eight bytes are
	/// reserved per key, for KeyHigh then KeyLow.
	/// </summary>
	public static void WriteFloatPairArray(XmlWriter writer, BinaryBlocks.BlockSet blocks, GridKey[] values, BinaryBlocks.BlockType type)
	{
		string name = "texCoord";
		int count = values.Length;
		int block = blocks.Allocate(count * 8, type);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i].KeyHigh);
			blocks.GetBlock(block).Writer.Write(values[i].KeyLow);
			i++;
		}
	}

	public static void WriteFloatArray(XmlWriter writer, BinaryBlocks.BlockSet blocks, float[] values)
	{
		string name = "weight";
		int count = values.Length;
		int block = blocks.Allocate(count * 4, BinaryBlocks.BlockType.Single);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i]);
			i++;
		}
	}

	public static void WriteVector2Array(XmlWriter writer, BinaryBlocks.BlockSet blocks, Float2[] values)
	{
		string name = "color";
		int count = values.Length;
		int block = blocks.Allocate(count * 8, BinaryBlocks.BlockType.Float2);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i].X);
			blocks.GetBlock(block).Writer.Write(values[i].Y);
			i++;
		}
	}

	public static void WriteVector3Array(XmlWriter writer, BinaryBlocks.BlockSet blocks, FloatVector3[] values)
	{
		string name = "normal";
		int count = values.Length;
		// Twelve bytes per vector, written as X, Y, Z in that order.
		int block = blocks.Allocate(count * 12, BinaryBlocks.BlockType.Float3);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, name, block);
		int i = 0;
		while (i < values.Length)
		{
			blocks.GetBlock(block).Writer.Write(values[i].X);
			blocks.GetBlock(block).Writer.Write(values[i].Y);
			blocks.GetBlock(block).Writer.Write(values[i].Z);
			i++;
		}
	}

	/// <summary>
	/// Writes 16-bit indices when shortIndices is set, else 32-bit. Callers set it only when the
	/// array is empty or its maximum is below 65536, so the ushort cast loses nothing; a maximum of
	/// 70000 forces the 32-bit path.
	/// </summary>
	private void WriteIndexArray(XmlWriter writer, BinaryBlocks.BlockSet blocks, bool shortIndices, uint[] values)
	{
		string text = "indices" + (shortIndices ? "16" : "32");
		int count = values.Length;
		int block = blocks.Allocate((shortIndices ? (count * 2) : (count * 4)), shortIndices ? BinaryBlocks.BlockType.UInt16 : BinaryBlocks.BlockType.UInt32);
		BinaryBlocks.WriteArrayReference(writer, blocks, count, text, block);
		if (shortIndices)
		{
			int i = 0;
			while (i < values.Length)
			{
				blocks.GetBlock(block).Writer.Write((ushort)values[i]);
				i++;
			}
		}
		else
		{
			int i = 0;
			while (i < values.Length)
			{
				blocks.GetBlock(block).Writer.Write(values[i]);
				i++;
			}
		}
	}

	private void WriteTransform(XmlWriter writer, Bounds2D bounds, double? angle)
	{
		// Bounds Min goes to xMirror and Max to yMirror; the angle attribute appears only when a
		// value is given.
		BinaryBlocks.WriteBoundsAttribute(writer, "xMirror", bounds.Min);
		BinaryBlocks.WriteBoundsAttribute(writer, "yMirror", bounds.Max);
		if (angle != null)
		{
			XmlWriter xmlWriter = writer;
			string localName = "angleDegrees";
			xmlWriter.WriteAttributeString(localName, angle.Value.ToString());
		}
	}

	/// <summary>
	/// Writes one material element per descriptor that has a new index and either has indices or is
	/// visible; descriptors numbered below the shared material count are skipped.
	/// </summary>
	private void WriteNames(XmlWriter writer, BinaryBlocks.BlockSet blocks, Dictionary<string, int> nameIndices)
	{
		XmlHelper.WriteElement(writer, "materials", delegate
		{
			int existingCount = this.existingMaterials.Count;
			foreach (KeyValuePair<string, DrawingSnapshot> keyValuePair in this.model.descriptors)
			{
				if (nameIndices[keyValuePair.Key] <= existingCount - 1)
				{
					continue;
				}
				DrawingSnapshot value = keyValuePair.Value;
				// A descriptor with null or empty indices is still written when it is visible.
				if (value.Indices != null && value.Indices.Length != 0 || value.IsVisible)
				{
					XmlHelper.WriteElement(writer, "material", delegate
					{
						// A symbol that is not a legal XML character is written as an empty string
						// so the attribute stays valid XML.
						writer.WriteAttributeString("colorDiffuse", XmlConvert.IsXmlChar(value.Symbol) ? value.Symbol.ToString() : string.Empty);
						writer.WriteAttributeString("index", nameIndices[keyValuePair.Key].ToString());
						writer.WriteAttributeString("transparency", value.AspectRatio.ToString());
						writer.WriteAttributeString("colorAlpha", value.MaxExtent.ToString());
						writer.WriteAttributeString("shininess", value.Scale.ToString());
						XmlHelper.WriteElement(writer, "indices32", delegate
						{
							PackageWriter2.WriteVector3Array(writer, blocks, value.Layers);
						});
						XmlHelper.WriteElement(writer, "meshes", delegate
						{
							// Index width follows the vertex count: fewer than 65536 layer entries
							// selects short indices.
							BinaryBlocks.WriteIndexBlock(writer, blocks, value.Layers.Length < 65536, value.Indices, false, true);
						});
					});
				}
			}
		});
	}

	/// <summary>
	/// Writes one container per scene node with its face indices, positions, normals and bone
	/// resources.
	/// </summary>
	private void WriteSections(XmlWriter writer, BinaryBlocks.BlockSet blocks, Dictionary<string, int> nameIndices)
	{
		XmlHelper.WriteElement(writer, "containers", delegate
		{
			foreach (SceneNode node in this.model.nodeList)
			{
				XmlHelper.WriteElement(writer, StringResolver.Decode(344108981), delegate
				{
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108961), delegate
					{
						// Per node, empty face indices or a maximum below 65536 selects 16-bit
						// storage.
						this.WriteIndexArray(writer, blocks, Enumerable.Count<uint>(node.FaceIndices) == 0 || Enumerable.Max<uint>(node.FaceIndices) < 65536U, node.FaceIndices);
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344109008), delegate
					{
						PackageWriter2.WriteVector3Array(writer, blocks, node.Positions);
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108999), delegate
					{
						PackageWriter2.WriteVector3Array(writer, blocks, node.Normals);
					});
					XmlHelper.WriteElement(writer, "resources", delegate
					{
						ElementBinder[] bones = node.Bones;
						for (int i = 0; i < bones.Length; i++)
						{
							ElementBinder binder = bones[i];
							XmlHelper.WriteElement(writer, "resource", delegate
							{
								// Each binder owner's label must be a descriptor key, because
								// nameIndices holds exactly the descriptor keys; any other label
								// throws.
								writer.WriteAttributeString("index", nameIndices[binder.owner.Label].ToString());
								writer.WriteAttributeString("opacity", binder.Scale.ToString());
								writer.WriteAttributeString("xOffset", binder.Extents.Min.ToString());
								XmlHelper.WriteElement(writer, "indices16", delegate
								{
									PackageWriter2.WriteFloatPairArray(writer, blocks, binder.items, BinaryBlocks.BlockType.KeyPair);
								});
							});
						}
					});
				});
			}
		});
	}

	/// <summary>
	/// Writes each entry's indices, values, components, groups and image records, and returns
	/// through images the index assigned to every image the records used.
	/// </summary>
	private void WriteParts(XmlWriter writer, BinaryBlocks.BlockSet blocks, out Dictionary<PackageWriter2.ImageData, int> images)
	{
		Dictionary<PackageWriter2.ImageData, int> imageIndices = new Dictionary<PackageWriter2.ImageData, int>();
		images = imageIndices;
		// New image numbers continue after the shared images, so with 3 shared images the first
		// new one gets 3 and the next 4.
		int nextIndex = this.existingImages.Count;
		XmlHelper.WriteElement(writer, "resources", delegate
		{
			foreach (ParallelTableBuilder entry in this.model.entries)
			{
				XmlHelper.WriteElement(writer, StringResolver.Decode(344108981), delegate
				{
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108961), delegate
					{
						this.WriteIndexArray(writer, blocks, Enumerable.Count<uint>(entry.NameHashes) == 0 || Enumerable.Max<uint>(entry.NameHashes) < 65536U, entry.NameHashes);
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344109008), delegate
					{
						PackageWriter2.WriteVector3Array(writer, blocks, entry.ValueHashes);
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108663), delegate
					{
						SegmentedChunk[] components = entry.Components;
						for (int i = 0; i < components.Length; i++)
						{
							SegmentedChunk chunk = components[i];
							XmlHelper.WriteElement(writer, "usemats", delegate
							{
								this.WriteTransform(writer, chunk.Extents, chunk.Scale);
								XmlHelper.WriteElement(writer, StringResolver.Decode(344108726), delegate
								{
									PackageWriter2.WriteFloatPairArray(writer, blocks, chunk.Segments, BinaryBlocks.BlockType.KeyPair);
								});
							});
						}
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108646), delegate
					{
						ShapeCollection[] groups = entry.Groups;
						for (int i = 0; i < groups.Length; i++)
						{
							ShapeCollection shape = groups[i];
							XmlHelper.WriteElement(writer, "usemats", delegate
							{
								this.WriteTransform(writer, shape.Extents, shape.Scale);
								writer.WriteAttributeString(StringResolver.Decode(344108717), shape.layer.ToString());
								XmlHelper.WriteElement(writer, StringResolver.Decode(344108726), delegate
								{
									PackageWriter2.WriteFloatPairArray(writer, blocks, shape.shapes, BinaryBlocks.BlockType.KeyPair);
								});
								XmlHelper.WriteElement(writer, "meshes", delegate
								{
									BinaryBlocks.WriteIndexBlock(writer, blocks, true, shape.indices, false, true);
								});
							});
						}
					});
					XmlHelper.WriteElement(writer, StringResolver.Decode(344108693), delegate
					{
						foreach (PatchItem record in entry.Records)
						{
							PackageWriter2.ImageData image;
							// The cache also stores null results, so bytes that yield no image are
							// not passed to the encoder twice.
							if (this.imageCache.ContainsKey(record.Data))
							{
								image = this.imageCache[record.Data];
							}
							else
							{
								image = PackageWriter2.PickImage(record.Data, this.imageEncoder);
								this.imageCache[record.Data] = image;
							}
							// Records whose bytes produced no image are left out of the manifest
							// entirely.
							if (image != null)
							{
								int imageIndex;
								// An image already numbered in this call keeps its number; a
								// shared one reuses the shared number and marks reuse; otherwise
								// it takes the next free number.
								if (imageIndices.ContainsKey(image))
								{
									imageIndex = imageIndices[image];
								}
								else if (this.existingImages.ContainsKey(image))
								{
									imageIndex = this.existingImages[image];
									imageIndices.Add(image, imageIndex);
									this.imagesReused = true;
								}
								else
								{
									imageIndex = nextIndex;
									imageIndices[image] = imageIndex;
									nextIndex++;
								}
								XmlHelper.WriteElement(writer, "usemats", delegate
								{
									this.WriteTransform(writer, record.Extents, null);
									// The attribute value matches the archive entry name built in
									// WriteZipArchive, the decoded prefix plus index, underscore
									// and lowercase format, such as a name ending in 7_png.
									writer.WriteAttributeString(StringResolver.Decode(344108743), string.Concat(new string[]
									{
										StringResolver.Decode(344108743),
										imageIndex.ToString(),
										"_",
										image.Format.ToString().ToLower()
									}));
									// Highlighted records count as visible too; the value is
									// written as bool text, True or False.
									writer.WriteAttributeString("visible", (record.Material == EdgeKind.Visible || record.Material == EdgeKind.Highlighted).ToString());
									XmlHelper.WriteElement(writer, "indices32", delegate
									{
										PackageWriter2.WriteVector3Array(writer, blocks, record.LocalVertices);
									});
									XmlHelper.WriteElement(writer, StringResolver.Decode(344108797), delegate
									{
										PackageWriter2.WriteVector2Array(writer, blocks, record.Channels);
									});
									XmlHelper.WriteElement(writer, "meshes", delegate
									{
										BinaryBlocks.WriteIndexBlock(writer, blocks, true, record.Indices, false, true);
									});
								});
							}
						}
					});
				});
			}
		});
	}

	/// <summary>
	/// Sums the estimated decoded size of every image in the map, shared ones included, but writes
	/// texture elements only for indices at or above the shared image count.
	/// </summary>
	private void WriteImages(XmlWriter writer, Dictionary<PackageWriter2.ImageData, int> images, out long totalBytes)
	{
		totalBytes = 0L;
		int existingCount = this.existingImages.Count;
		foreach (KeyValuePair<PackageWriter2.ImageData, int> keyValuePair in images)
		{
			totalBytes += this.EstimateImageSize(keyValuePair.Key);
			if (keyValuePair.Value > existingCount - 1)
			{
				XmlHelper.WriteElement(writer, "texture", delegate
				{
					int index = keyValuePair.Value;
					writer.WriteAttributeString("path", StringResolver.Decode(344108743) + index.ToString() + "_" + keyValuePair.Key.Format.ToString().ToLower());
				});
			}
		}
	}

	/// <summary>
	/// Writes a reduced manifest with only materials, textures and the block table, using only
	/// UInt16 and ShortPair blocks, zips it to path, and returns the material indices it assigned.
	/// </summary>
	public Dictionary<string, int> WriteManifest(string path, Dictionary<PackageWriter2.ImageData, int> images)
	{
		// Only these two block types are offered here; the full save in SavePackage offers six.
		List<BinaryBlocks.BlockType> list = new List<BinaryBlocks.BlockType>();
		list.Add(BinaryBlocks.BlockType.UInt16);
		list.Add(BinaryBlocks.BlockType.ShortPair);
		using (XmlTextWriter xmlTextWriter = new XmlTextWriter(new MemoryStream(), Encoding.UTF8))
		{
			using (BinaryBlocks.BlockSet blocks = new BinaryBlocks.BlockSet(list))
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.Indentation = 1;
				xmlTextWriter.IndentChar = '\t';
				xmlTextWriter.WriteStartDocument();
				XmlHelper.WriteElement(xmlTextWriter, "asset", delegate
				{
					// Indices are merged inside the asset element, before materials are written,
					// since WriteNames looks every descriptor key up in this map.
					dictionary = this.MergeNameIndices();
					this.WriteNames(xmlTextWriter, blocks, dictionary);
					long totalBytes;
					this.WriteImages(xmlTextWriter, images, out totalBytes);
					BinaryBlocks.WriteBlockTable(xmlTextWriter, blocks);
				});
				xmlTextWriter.WriteEndDocument();
				// Flushing before the zip step ensures the memory stream holds the whole document
				// when AddZipEntry rewinds and copies it.
				xmlTextWriter.Flush();
				this.WriteZipArchive(path, blocks, xmlTextWriter.BaseStream, images);
				return dictionary;
			}
		}
	}

	/// <summary>
	/// Writes the full package to path and, when statsPath is not empty, appends statistics to the
	/// existing XML file at statsPath.
	/// </summary>
	public void SavePackage(bool useBlocks, string path, string statsPath)
	{
		// Statistics are taken from the model before writing. Each segment entry is one point, and
		// triangles divide index lengths by 3 with integer division. For example, 7 indices
		// count as 2 triangles.
		int byteHalfLengths = this.model.entries.Sum((ParallelTableBuilder pp) => Enumerable.Sum<SegmentedChunk>(pp.Components, (SegmentedChunk gm) => gm.Segments.Length));
		// Counts points: group shapes, record vertices and descriptor layers across all entries
		// and descriptors.
		int msg = this.model.entries.Sum((ParallelTableBuilder pp) => pp.Groups.Sum((ShapeCollection gm) => gm.shapes.Length) + pp.Records.Sum((PatchItem gm) => gm.LocalVertices.Length)) + this.model.descriptors.Sum((KeyValuePair<string, DrawingSnapshot> pp) => pp.Value.Layers.Length);
		int triangleCount = this.model.entries.Sum((ParallelTableBuilder pp) => pp.Groups.Sum((ShapeCollection gm) => gm.indices.Length / 3) + pp.Records.Sum((PatchItem gm) => gm.Indices.Length / 3)) + this.model.descriptors.Sum((KeyValuePair<string, DrawingSnapshot> pp) => (pp.Value.Indices != null ? pp.Value.Indices.Length : 0) / 3);
		long totalBytes = 0L;
		List<BinaryBlocks.BlockType> types = new List<BinaryBlocks.BlockType>
		{
			BinaryBlocks.BlockType.UInt16,
			BinaryBlocks.BlockType.UInt32,
			BinaryBlocks.BlockType.ShortPair,
			BinaryBlocks.BlockType.KeyPair,
			BinaryBlocks.BlockType.Float2,
			BinaryBlocks.BlockType.Float3
		};
		using (XmlTextWriter xmlTextWriter = new XmlTextWriter(new MemoryStream(), Encoding.UTF8))
		{
			// Without useBlocks the block set is built from a flag instead of the type list.
			using (BinaryBlocks.BlockSet blocks = useBlocks ? new BinaryBlocks.BlockSet(types) : new BinaryBlocks.BlockSet(false))
			{
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.Indentation = 1;
				xmlTextWriter.IndentChar = '\t';
				Dictionary<PackageWriter2.ImageData, int> imageIndices = new Dictionary<PackageWriter2.ImageData, int>();
				xmlTextWriter.WriteStartDocument();
				XmlHelper.WriteElement(xmlTextWriter, "asset", delegate
				{
					// compatibleVersion is added only for the compatible loader kind.
					xmlTextWriter.WriteAttributeString("version", "1.0");
					if (this.model.handler == ModelLoader.LoaderKind.Compatible)
					{
						xmlTextWriter.WriteAttributeString("compatibleVersion", "1.0");
					}
					xmlTextWriter.WriteAttributeString("generator", this.Generator);
					// Parts come first because they fill imageIndices, which WriteImages and the
					// zip step need later.
					this.WriteParts(xmlTextWriter, blocks, out imageIndices);
					// Merged once and shared by materials and containers, so both refer to the
					// same material numbers.
					Dictionary<string, int> dictionary = this.MergeNameIndices();
					this.WriteNames(xmlTextWriter, blocks, dictionary);
					this.WriteSections(xmlTextWriter, blocks, dictionary);
					// The block table is written after every writer has allocated its blocks, so
					// it lists all of them.
					BinaryBlocks.WriteBlockTable(xmlTextWriter, blocks);
					this.WriteImages(xmlTextWriter, imageIndices, out totalBytes);
				});
				xmlTextWriter.WriteEndDocument();
				xmlTextWriter.Flush();
				this.WriteZipArchive(path, blocks, xmlTextWriter.BaseStream, imageIndices);
				// The stats file is updated only after the zip is closed, so the package file
				// length read below is final.
				if (statsPath != string.Empty)
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With no resolver, loading the stats file does not fetch external entities or
					// DTDs.
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(statsPath);
					XmlElement documentElement = xmlDocument.DocumentElement;
					XmlElement xmlElement = xmlDocument.CreateElement("asset");
					xmlElement.SetAttribute("generator", this.Generator);
					xmlElement.SetAttribute("stats_model_gcsize", msg.ToString());
					xmlElement.SetAttribute("stats_model_ctcsize", triangleCount.ToString());
					xmlElement.SetAttribute("stats_model_cssize", byteHalfLengths.ToString());
					xmlElement.SetAttribute(StringResolver.Decode(344108067), totalBytes.ToString());
					xmlElement.SetAttribute("stats_model_utcsize", new FileInfo(path).Length.ToString());
					documentElement.AppendChild(xmlElement);
					// The pipeline element is added when any material or image index was reused
					// from the shared maps.
					if (this.materialsReused || this.imagesReused)
					{
						xmlElement = xmlDocument.CreateElement("pipeline");
						xmlElement.SetAttribute("step", "png compression");
						documentElement.AppendChild(xmlElement);
					}
					xmlDocument.Save(statsPath);
				}
			}
		}
	}

	/// <summary>
	/// Gives each descriptor key an index: keys present in the shared map keep that index and set
	/// materialsReused, others are numbered upward from the shared map's count. With 2 shared
	/// entries, two new keys get 2 and 3.
	/// </summary>
	protected Dictionary<string, int> MergeNameIndices()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		int nextIndex = this.existingMaterials.Count;
		foreach (KeyValuePair<string, DrawingSnapshot> keyValuePair in this.model.descriptors)
		{
			if (this.existingMaterials.ContainsKey(keyValuePair.Key))
			{
				dictionary[keyValuePair.Key] = this.existingMaterials[keyValuePair.Key];
				this.materialsReused = true;
			}
			else
			{
				dictionary.Add(keyValuePair.Key, nextIndex);
				nextIndex++;
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Creates the archive with content.xml first, then one entry per data block, then the images
	/// numbered at or above the shared image count; ZipFile.Open in Create mode fails if a file
	/// already exists at path.
	/// </summary>
	protected void WriteZipArchive(string path, BinaryBlocks.BlockSet blocks, Stream content, Dictionary<PackageWriter2.ImageData, int> images)
	{
		// A null map means no image entries are written.
		images = (images ?? new Dictionary<PackageWriter2.ImageData, int>());
		int existingCount = this.existingImages.Count;
		using (ZipArchive zipArchive = ZipFile.Open(path, ZipArchiveMode.Create))
		{
			PackageWriter2.AddZipEntry(zipArchive, content, "content.xml", true);
			for (int i = 0; i < blocks.Blocks.Count; i++)
			{
				BinaryWriter binaryWriter = blocks.Blocks[i].Writer;
				// Each block writer is flushed so its underlying stream holds all written bytes
				// before copying.
				binaryWriter.Flush();
				// Block entries are named by position with four digits, so block 3 becomes
				// data/data0003.
				PackageWriter2.AddZipEntry(zipArchive, binaryWriter.BaseStream, "data/data" + i.ToString("0000"), true);
			}
			foreach (KeyValuePair<PackageWriter2.ImageData, int> keyValuePair in images)
			{
				if (keyValuePair.Value > existingCount - 1)
				{
					using (MemoryStream memoryStream = new MemoryStream(keyValuePair.Key.Data))
					{
						PackageWriter2.AddZipEntry(zipArchive, memoryStream, StringResolver.Decode(344108743) + keyValuePair.Value.ToString() + "_" + keyValuePair.Key.Format.ToString().ToLower(), true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewinds source first, because the writers leave their streams at the end; source must
	/// therefore be seekable.
	/// </summary>
	protected static void AddZipEntry(ZipArchive archive, Stream source, string entryName, bool compress)
	{
		source.Seek(0L, SeekOrigin.Begin);
		using (Stream stream = archive.CreateEntry(entryName, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open())
		{
			source.CopyTo(stream);
			stream.Flush();
		}
	}

	/// <summary>
	/// Pairs image bytes with their format; instances act as keys in the image index maps.
	/// </summary>
	public sealed class ImageData
	{
		internal byte[] Data;

		internal ImageFormat Format;

		internal ImageData(byte[] data, ImageFormat format)
		{
			this.Data = data;
			this.Format = format;
		}
	}
}
