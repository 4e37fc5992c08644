/*
 * Buffers binary sample data into one or more in-memory chunks and describes those chunks in XML.
 * WriteSampleArray picks a chunk through ChunkCollection.GetOrAddChunk and calls WriteChunkHeader
 * to put offset, count and type attributes on the caller's open element. It then appends the
 * values through that chunk's BinaryWriter. After the last write, WriteChunks emits one element
 * per chunk and rewrites each chunk's stream buffer in place, depending on its kind: it splits
 * multi-byte values into planes and replaces values with differences. The other helpers format
 * points and read typed attribute values back from XML nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

/// <summary>
/// Writing helper functions
/// </summary>
internal sealed partial class DataChunkEncoder
{
    /// <summary>
    /// Number format used when writing points
    /// </summary>
    public static System.Globalization.NumberFormatInfo InvariantNumberFormat = new System.Globalization.CultureInfo(StringResolver.Decode(344091124), false).NumberFormat;

    /// <summary>
    /// Describes every chunk in XML and delta-encodes its buffer in place
    /// </summary>
    public static void WriteChunks(XmlWriter fd, ChunkCollection store)
    {
        // For each chunk
        for (int page = 0; page < store.Chunks.Count; page++)
        {
            // Opens one element per chunk. Its attribute holds a resolved prefix followed by the
            // chunk's position in the list.
            fd.WriteStartElement(StringResolver.Decode(344094422));
            fd.WriteAttributeString(StringResolver.Decode(344094401), StringResolver.Decode(344094414) + page.ToString(StringResolver.Decode(344094457)));

            // Flush the data onto the memory stream buffer
            store.GetChunk(page).Writer.Flush();

            // The flush above puts every written byte into the stream before its buffer is read
            // directly below. Chunks of any kind not handled here get only the element, and their
            // data stays as written.
            if (store.GetChunk(page).Kind == ChunkKind.DeltaCompVertex)
            {
                // Get stream length and the stream as bytes from memory stream buffer
                int size = store.GetChunk(page).GetLength();
                // GetBuffer returns the stream's own array, which can be longer than size. Every
                // change below is made in that array, so the chunk's stored bytes become encoded,
                // and WriteChunks must run only once, after the last write.
                byte[] buffer = ((MemoryStream)store.GetChunk(page).Writer.BaseStream).GetBuffer();

                // Records that the plane split below was applied. Each encoding step gets its own
                // attribute, all with the same resolved value.
                fd.WriteAttributeString(StringResolver.Decode(344107574), StringResolver.Decode(344075166));

                // Split each group of eight bytes into eight planes
                byte[] orig = new byte[size];
                // The copy is needed because the loop overwrites positions that later groups still
                // have to read from.
                Buffer.BlockCopy(buffer, 0, orig, 0, size);
                // Byte k of each eight-byte group goes to plane k, which starts at k * (size / 8).
                // With size 16, orig[0] and orig[8] land at 0 and 1, orig[1] and orig[9] at 2 and
                // 3, and orig[7] and orig[15] at 14 and 15. Each step reads eight bytes, so size
                // is expected to be a multiple of eight.
                for (int i = 0; i < size; i += 8)
                {
                    buffer[i / 8 + (0)] = orig[i];
                    buffer[i / 8 + (size / 8)] = orig[i + 1];
                    buffer[i / 8 + (size / 8 * 2)] = orig[i + 2];
                    buffer[i / 8 + (size / 8 * 3)] = orig[i + 3];
                    buffer[i / 8 + (size / 8 * 4)] = orig[i + 4];
                    buffer[i / 8 + (size / 8 * 5)] = orig[i + 5];
                    buffer[i / 8 + (size / 8 * 6)] = orig[i + 6];
                    buffer[i / 8 + (size / 8 * 7)] = orig[i + 7];
                }

                // Records the delta step. Differences are taken from the end backward so that each
                // subtraction still sees the unchanged previous byte: 5, 7, 12 becomes 5, 2, 5.
                // Byte results wrap modulo 256 in the default unchecked context.
                fd.WriteAttributeString(StringResolver.Decode(344107562), StringResolver.Decode(344075166));

                // Store differences to the previous value
                for (int i = size - 1; i > 0; i--)
                    buffer[i] -= buffer[i - 1];
            }
            else if (store.GetChunk(page).Kind == ChunkKind.Index || store.GetChunk(page).Kind == ChunkKind.DeltaCompShort)
            {
                // Both kinds hold 16-bit values, so the value count is half the byte length. Index
                // chunks get only the delta step, while DeltaCompShort chunks get the four-way
                // split first.
                int Length = store.GetChunk(page).GetLength() / 2;
                // The SampleBuffer overlay stores the stream's byte array and reads the same array
                // back through its short[] field. The edits below therefore go straight into the
                // stream's bytes without a copy, and only the first Length entries are touched.
                short[] buffer = new SampleBuffer { Bytes = ((MemoryStream)store.GetChunk(page).Writer.BaseStream).GetBuffer() }.Shorts;

                if (store.GetChunk(page).Kind == ChunkKind.DeltaCompShort)
                {
                    fd.WriteAttributeString(StringResolver.Decode(344094432), StringResolver.Decode(344075166));

                    // Split each group of four values into four planes
                    var buffer16 = new short[Length];
                    // BlockCopy counts bytes, hence Length * 2. The copy keeps the original order
                    // while buffer is overwritten.
                    Buffer.BlockCopy(buffer, 0, buffer16, 0, Length * 2);
                    // Value k of each four-value group goes to plane k at k * (Length / 4). With
                    // Length 8, values 0 and 4 go to 0 and 1, and values 3 and 7 go to 6 and 7.
                    // Length is expected to be a multiple of four.
                    for (int i = 0; i < Length; i += 4)
                    {
                        buffer[i / 4 + (0)] = buffer16[i];
                        buffer[i / 4 + (Length / 4)] = buffer16[i + 1];
                        buffer[i / 4 + (Length / 4 * 2)] = buffer16[i + 2];
                        buffer[i / 4 + (Length / 4 * 3)] = buffer16[i + 3];
                    }
                }

                // Same backward differencing as in the byte case, on 16-bit values: 100, 103, 101
                // becomes 100, 3, -2.
                fd.WriteAttributeString(StringResolver.Decode(344093979), StringResolver.Decode(344075166));
                for (int i = Length - 1; i > 0; i--)
                    buffer[i] -= buffer[i - 1];
            }
            else if (store.GetChunk(page).Kind == ChunkKind.DeltaCompInt)
            {
                // 32-bit values are four bytes each and are read through the overlay's int[]
                // field. They are only differenced, with no plane split.
                int Length = store.GetChunk(page).GetLength() / 4;
                int[] buffer = new SampleBuffer { Bytes = ((MemoryStream)store.GetChunk(page).Writer.BaseStream).GetBuffer() }.Ints;

                fd.WriteAttributeString(StringResolver.Decode(344093957), StringResolver.Decode(344075166));

                for (int i = Length - 1; i > 0; i--)
                    buffer[i] -= buffer[i - 1];
            }

            fd.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the offset, size and type of a block of values about to be written to a chunk
    /// </summary>
    public static void WriteChunkHeader(XmlWriter fd, ChunkCollection store, int requestsize, string type, int index)
    {
        // Declare a memory stream
        System.IO.MemoryStream StreamToBeWrittenTo = null;

        // Get the current position
        long CurrentStreamLength = store.GetChunk(index).GetPosition();
        // Capacity is managed only for a memory-backed chunk whose position is already past
        // 700,000,000 bytes. Below that, the stream grows by itself as values are written.
        if (CurrentStreamLength > 700000000L && store.GetChunk(index).Writer.BaseStream is System.IO.MemoryStream)
        {
            StreamToBeWrittenTo = store.GetChunk(index).Writer.BaseStream as System.IO.MemoryStream;
            // 12 * requestsize is the byte room reserved for the coming values, allowing up to
            // twelve bytes per value.
            if (StreamToBeWrittenTo.Length + 12 * requestsize > StreamToBeWrittenTo.Capacity)
            {
                // Grows the stream to 110 percent of the needed size, capped at 2,147,483,591 and
                // never below the current capacity. Example: Length 700,000,000 with requestsize
                // 1,000,000 needs 712,000,000 bytes, so capacity becomes 783,200,000.
                Int32 SizeTest = System.Math.Max(StreamToBeWrittenTo.Capacity, (int)System.Math.Min(2147483591L, (StreamToBeWrittenTo.Length + 12 * requestsize) * 11L / 10L)); // 10th increase
                StreamToBeWrittenTo.Capacity = SizeTest;
            }
        }

        // Write attributes
        if (index > 0)
        {
            // For chunks after the first, the offset attribute also names the chunk: the index, a
            // resolved separator, then the stream position. Chunk 0 gets the position alone. The
            // position is read before the values are written, so this must be called right before
            // writing them and inside the caller's open element.
            fd.WriteAttributeString(StringResolver.Decode(344067099), index.ToString() + StringResolver.Decode(344094366) + CurrentStreamLength.ToString());
        }
        else
        {
            fd.WriteAttributeString(StringResolver.Decode(344067099), CurrentStreamLength.ToString());
        }

        // The size attribute holds the number of values, not bytes.
        fd.WriteAttributeString(StringResolver.Decode(344094342), requestsize.ToString());
        fd.WriteAttributeString(StringResolver.Decode(344065111), type);
    }

    /// <summary>
    /// Writes an array of values as 16 or 32 bit numbers into a chunk
    /// </summary>
    public static void WriteSampleArray(XmlWriter fd, ChunkCollection store, bool is16bit, int[] buffer, bool isIndexBuffer, bool isUnsigned)
    {
        // Get type and count
        string type = StringResolver.Decode(344066074) + (isUnsigned ? StringResolver.Decode(344094392) : StringResolver.Decode(344094384)) + (is16bit ? StringResolver.Decode(344094383) : StringResolver.Decode(344094368));
        // Index buffers drop every fourth entry, so only three of each four are counted: 8 entries
        // give 6 written values. This count sizes both the chunk request and the header. 16-bit
        // data goes to an Index chunk at 2 bytes per value, and 32-bit data to a DeltaCompInt
        // chunk at 4.
        int fixedval = isIndexBuffer ? buffer.Length / 4 * 3 : buffer.Length;

        // Get the chunk index
        int index = store.GetOrAddChunk(fixedval * ((is16bit) ? 2 : 4), (is16bit) ? ChunkKind.Index : ChunkKind.DeltaCompInt);

        // Write header
        WriteChunkHeader(fd, store, fixedval, type, index);

        // Every fourth value of an index buffer is skipped
        for (int i = 0; i < buffer.Length; i++)
        {
            // (i & 3) == 3 matches positions 3, 7, 11 and so on.
            if (isIndexBuffer && (i & 3) == 3)
            {
                continue;
            }

            // Values are narrowed by cast. In the default unchecked context a 16-bit cast keeps
            // the low 16 bits, so 70000 is written as 4464. BinaryWriter stores all values
            // little-endian.
            if (isUnsigned)
            {
                if (is16bit) store.GetChunk(index).Writer.Write((ushort)buffer[i]);
                else store.GetChunk(index).Writer.Write((uint)buffer[i]);
            }
            else
            {
                if (is16bit) store.GetChunk(index).Writer.Write((short)buffer[i]);
                else store.GetChunk(index).Writer.Write(buffer[i]);
            }
        }
    }

    /// <summary>
    /// Convert point to string
    /// </summary>
    public static String FormatPoint(Double2 a)
    {
        // Joins X and Y with a resolved separator, both formatted with InvariantNumberFormat.
        return a.X.ToString(InvariantNumberFormat) + StringResolver.Decode(344073742) + a.Y.ToString(InvariantNumberFormat);
    }

    /// <summary>
    /// Writes a point as one attribute in FormatPoint's form.
    /// </summary>
    public static void WriteAttributeValue(System.Xml.XmlWriter fd, string key, Double2 value)
    {
        fd.WriteAttributeString(key, FormatPoint(value));
    }

    /// <summary>
    /// Gets attribute value/string
    /// </summary>
    public static string GetAttributeValue(System.Xml.XmlNode node, string key)
    {
        // A missing attribute yields the empty string, so callers never get null for a missing
        // key.
        if (node.Attributes[key] != null) return node.Attributes[key].Value;
        return string.Empty;
    }

    /// <summary>
    /// Gets attribute value/int
    /// </summary>
    public static int GetIntAttribute(System.Xml.XmlNode node, string key)
    {
        int result;
        // Missing, empty or non-integer text all give 0, so a returned 0 cannot be told apart from
        // a missing attribute. Parsing uses NumberFormats.EnUsCulture.
        if (Int32.TryParse(GetAttributeValue(node, key), System.Globalization.NumberStyles.Integer, NumberFormats.EnUsCulture, out result)) return result;
        return 0;
    }

    /// <summary>
    /// Gets attribute value/bool
    /// </summary>
    public static bool GetBoolAttribute(System.Xml.XmlNode node, string key)
    {
        bool result;
        // Boolean.TryParse accepts True or False in any letter case, with surrounding white space.
        // Anything else, including a missing attribute, gives false.
        if (Boolean.TryParse(GetAttributeValue(node, key), out result)) return result;
        return false;
    }

    /// <summary>
    /// Gets attribute value/string
    /// </summary>
    public static string GetAttributeOrEmpty(System.Xml.XmlNode node, string key)
    {
        // The result matches GetAttributeValue: the attribute text, or the empty string when it is
        // missing.
        string setting = GetAttributeValue(node, key);

        string result = string.Empty;
        try
        {
            result = setting;
        }
        catch (Exception)
        {
        }

        return result;
    }

    /// <summary>
    /// A single chunk and the writer on its memory stream
    /// </summary>
    public sealed class ChunkWriter
    {
        /// <summary>
        /// Each chunk owns its writer and, through it, its MemoryStream.
        /// </summary>
        public BinaryWriter Writer;
        public ChunkKind Kind;

        public int GetPosition()
        {
            // Position and length are cast to int. GetOrAddChunk's 700,000,000-byte limit keeps
            // chunks filled through it well within int range.
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength()
        {
            return (int)Writer.BaseStream.Length;
        }

        public void CloseStream()
        {
            // Closing the BinaryWriter also closes its MemoryStream, so WriteChunks has to run
            // before the collection is disposed.
            Writer.Close();
            Writer.Dispose();
        }
    }

    /// <summary>
    /// The chunks written for one store
    /// </summary>
    public sealed class ChunkCollection : IDisposable
    {
        public List<ChunkWriter> Chunks = new List<ChunkWriter>();

        /// <summary>
        /// Creates one chunk per listed kind, in list order. An empty list leaves no chunks, and
        /// GetOrAddChunk then throws, since it indexes with -1.
        /// </summary>
        public ChunkCollection(List<ChunkKind> kinds)
        {
            foreach (ChunkKind kind in kinds)
            {
                ChunkWriter chunk = new ChunkWriter();
                chunk.Kind = kind;
                chunk.Writer = new BinaryWriter(new MemoryStream());
                Chunks.Add(chunk);
            }
        }

        public ChunkCollection(bool split)
        {
            // With split set, three chunks are created in a fixed order: Index at 0, DeltaCompInt
            // at 1 and DeltaCompShort at 2. This gives 16-bit data, 32-bit data and plane-split
            // shorts separate streams.
            if (split)
            {
                ChunkWriter shortChunk = new ChunkWriter();
                shortChunk.Kind = ChunkKind.Index;
                shortChunk.Writer = new BinaryWriter(new MemoryStream());
                Chunks.Add(shortChunk);

                ChunkWriter intChunk = new ChunkWriter();
                intChunk.Kind = ChunkKind.DeltaCompInt;
                intChunk.Writer = new BinaryWriter(new MemoryStream());
                Chunks.Add(intChunk);

                ChunkWriter interleavedChunk = new ChunkWriter();
                interleavedChunk.Kind = ChunkKind.DeltaCompShort;
                interleavedChunk.Writer = new BinaryWriter(new MemoryStream());
                Chunks.Add(interleavedChunk);
                return;
            }

            // Otherwise a single chunk is created, with Kind left at the enum's default value.
            // With only one chunk, FindLastIndexOfKind returns 0 for every kind, so all arrays
            // share it.
            ChunkWriter chunk = new ChunkWriter();
            chunk.Writer = new BinaryWriter(new MemoryStream());
            Chunks.Add(chunk);
        }

        public ChunkWriter GetChunk(int index)
        {
            return Chunks[index];
        }

        public void Dispose()
        {
            // Closes every writer and its stream, then empties the list, so the collection holds
            // no chunks afterwards.
            foreach (ChunkWriter chunk in Chunks)
            {
                chunk.CloseStream();
            }
            Chunks.Clear();
        }

        /// <summary>
        /// Last chunk of the kind, else the last default chunk, else the last chunk
        /// </summary>
        public int FindLastIndexOfKind(ChunkKind kind)
        {
            // Searches from the end so that the newest chunk of a kind, the one GetOrAddChunk
            // added last, is used. Example: for Index, DeltaCompInt, DeltaCompShort, a
            // DeltaCompVertex request matches nothing, finds no Default chunk and gets 2. An empty
            // list gives -1.
            for (int i = Chunks.Count - 1; i >= 0; i--)
            {
                if (Chunks[i].Kind == kind)
                {
                    return i;
                }
            }
            for (int i = Chunks.Count - 1; i >= 0; i--)
            {
                if (Chunks[i].Kind == ChunkKind.Default)
                {
                    return i;
                }
            }
            return Chunks.Count - 1;
        }

        /// <summary>
        /// Returns a chunk with room for the given number of bytes, adding a new one when full
        /// </summary>
        public int GetOrAddChunk(int size, ChunkKind kind)
        {
            int index = FindLastIndexOfKind(kind);
            // Starts a new chunk when the request would take this one past 700,000,000 bytes. The
            // new chunk copies the found chunk's kind, which is the fallback kind if no chunk of
            // the requested kind existed. Example: a 400,000,000-byte request on a
            // 500,000,000-byte chunk appends a new chunk at the end of the list.
            if (Chunks[index].GetLength() + size > 700000000)
            {
                ChunkWriter chunk = new ChunkWriter();
                chunk.Writer = new BinaryWriter(new MemoryStream());
                chunk.Kind = Chunks[index].Kind;
                Chunks.Add(chunk);
                return Chunks.Count - 1;
            }
            return index;
        }
    }

    /// <summary>
    /// Views one buffer as bytes, shorts or ints
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2)]
    public sealed class SampleBuffer
    {
        /// <summary>
        /// All three fields sit at offset 0, so they share one reference. An array stored in Bytes
        /// is read back through Shorts or Ints as the same object, which lets WriteChunks edit a
        /// MemoryStream's bytes in place as 16-bit or 32-bit values.
        /// </summary>
        [FieldOffset(0)]
        public byte[] Bytes;

        [FieldOffset(0)]
        public short[] Shorts;

        [FieldOffset(0)]
        public int[] Ints;
    }
}
