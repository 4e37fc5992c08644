/*
 * Wraps a native CAD-file library so managed code can load DWG and DGN geometry, room data,
 * external-reference text and thumbnails, and write lines or meshes back out. Each loader marshals
 * the path to an ANSI string, calls one native entry point, copies every returned text block into
 * managed memory and then hands each native buffer back to FreeTextBuffer. Loading and thumbnail
 * calls hold the shared SyncRoot lock, so only one of them runs in the native library at a time.
 * Thumbnails in the palette format are rebuilt pixel by pixel with SkiaSharp and re-encoded as
 * JPEG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed class DwgLoader
{
    /// <summary>
    /// Paths and filters go in as caller-allocated ANSI pointers; the loaders return a pointer to a
    /// table of 50 string pointers, which this class releases, table and entries alike, through
    /// FreeTextBuffer.
    /// </summary>
    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadADTRooms")]
    private static extern nint NativeLoadAdtRooms(nint path, nint filter, int flagA, int flagB);

    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadGeometry")]
    private static extern nint NativeLoadGeometry(nint path, int option);

    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadVectorizedGeometry")]
    private static extern nint NativeLoadVectorizedGeometry(nint path, int flagA, int flagB, int flagC, int flagD);

    [DllImport("dwgloader_x64.dll", EntryPoint = "Load3DGeometry")]
    private static extern nint NativeLoad3DGeometry(nint path, int flagA, int flagB, int flagC, double value);

    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadDGNGeometry")]
    private static extern nint NativeLoadDgnGeometry(nint path, int flag);

    [DllImport("dwgloader_x64.dll", EntryPoint = "Load3DDGNGeometry")]
    private static extern nint NativeLoad3DDgnGeometry(nint path, int flagA, int flagB, int flagC, double value);

    [DllImport("dwgloader_x64.dll", EntryPoint = "FreeTextBuffer")]
    private static extern void NativeFreeTextBuffer(nint buffer);

    [DllImport("dwgloader_x64.dll", EntryPoint = "CombineDWGs")]
    private static extern nint NativeCombineDwgs(nint first, nint second, nint third, int count, nint fourth);

    [DllImport("dwgloader_x64.dll", EntryPoint = "StartSaveFile")]
    private static extern int NativeStartSaveFile();

    [DllImport("dwgloader_x64.dll", EntryPoint = "FinishSaveFile")]
    private static extern int NativeFinishSaveFile(nint path, double value);

    [DllImport("dwgloader_x64.dll", EntryPoint = "SaveMesh")]
    private static extern int NativeSaveMesh(nint vertices, int vertexCount, nint faces, int faceCount);

    [DllImport("dwgloader_x64.dll", EntryPoint = "SaveLines")]
    private static extern int NativeSaveLines(nint points, int count);

    [DllImport("dwgloader_x64.dll", EntryPoint = "GetXrefs")]
    private static extern nint NativeGetXrefs(nint path);

    /// <summary>
    /// The native side reports the buffer size through length and sets isBitmap when the data is in
    /// the palette layout decoded by ReadThumbnailBytes rather than ready-made image bytes.
    /// </summary>
    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadThumbnail")]
    private static extern nint NativeLoadThumbnail(nint path, ref int length, ref bool isBitmap);

    [DllImport("dwgloader_x64.dll", EntryPoint = "LoadDgnThumbnail")]
    private static extern nint NativeLoadDgnThumbnail(nint path, ref int length);

    /// <summary>
    /// Shared by the loaders, the xref reader and the thumbnail reader so that none of them overlap
    /// inside the native library.
    /// </summary>
    private static object SyncRoot = new object();

    /// <summary>
    /// Used both for each string entry and for the 50-slot table that held them.
    /// </summary>
    public static void FreeNativeBuffer(nint buffer) { NativeFreeTextBuffer(buffer); }

    public static byte[] GetDgnThumbnailBytes(string path)
    {
        return ReadThumbnailBytes(path, true);
    }

    public static byte[] GetDwgThumbnailBytes(string path)
    {
        return ReadThumbnailBytes(path, false);
    }

    /// <summary>
    /// A zero buffer or a non-positive length throws, so callers get either bytes or an exception,
    /// never null. DGN thumbnails always take the palette path; DWG thumbnails take it only when
    /// the native call sets isBitmap, and otherwise the raw bytes are copied out unchanged.
    /// </summary>
    public static byte[] ReadThumbnailBytes(string path, bool isDgn)
    {
        nint pathPtr = default, buffer = default;
        int length = 0;
        bool isBitmap = false;
        byte[] result;
        lock (SyncRoot)
        {
            pathPtr = Marshal.StringToHGlobalAnsi(path);
            buffer = IntPtr.Zero;
            try
            {
                if (isDgn)
                {
                    buffer = NativeLoadDgnThumbnail(pathPtr, ref length);
                }
                else
                {
                    buffer = NativeLoadThumbnail(pathPtr, ref length, ref isBitmap);
                }
                if (buffer == IntPtr.Zero || length <= 0)
                {
                    throw new Exception();
                }
                if (isBitmap | isDgn)
                {
                    // The buffer is read as a 40-byte header, with width at offset 4 and height at
                    // offset 8, then 256 four-byte palette entries, then one palette index byte
                    // per pixel.
                    long basePtr = ((IntPtr)buffer).ToInt64();
                    int width = Marshal.ReadInt32(new IntPtr(basePtr + 4L));
                    int height = Marshal.ReadInt32(new IntPtr(basePtr + 8L));
                    int paletteSize = 256;
                    // Rejects sizes the buffer cannot hold before any pixel is read. For width 10
                    // and height 5 each row is padded to 12 bytes, so 40 + 1024 + 12 * 5 = 1124
                    // bytes are needed.
                    if (width <= 0 || height <= 0 || 40L + paletteSize * 4L + 4L * ((width + 3L) / 4L) * height > length)
                    {
                        throw new Exception();
                    }
                    SKImageInfo info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Opaque);
                    SKColor[] palette = new SKColor[paletteSize];
                    for (int i = 0; i < paletteSize; i++)
                    {
                        // Each palette entry is stored blue, green, red with a fourth byte that is
                        // ignored; alpha is forced to 255 to match the opaque image info.
                        byte blue = Marshal.ReadByte(new IntPtr(basePtr + 40L + i * 4));
                        byte green = Marshal.ReadByte(new IntPtr(basePtr + 40L + i * 4 + 1L));
                        byte red = Marshal.ReadByte(new IntPtr(basePtr + 40L + i * 4 + 2L));
                        palette[i] = new SKColor(red, green, blue, (byte)255);
                    }
                    // Rows are padded to a multiple of four bytes, so width 10 gives stride 12 and
                    // the two padding bytes per row are skipped.
                    int stride = 4 * ((width + 3) / 4);
                    int columns = width;
                    SKColor[] pixels = new SKColor[columns * height];
                    int index = 0;
                    // Rows are stored bottom-up, so the last stored row becomes the first row of
                    // the output array.
                    for (int row = height - 1; row >= 0; row--)
                    {
                        for (int column = 0; column < columns; column++)
                        {
                            // Pixel data starts after the header and palette at byte 1064; for
                            // example row 2, column 3 with stride 12 reads byte 1064 + 24 + 3 =
                            // 1091.
                            int offset = row * stride + column + (40 + paletteSize * 4);
                            pixels[index] = palette[(int)Marshal.ReadByte(new IntPtr(basePtr + offset))];
                            index++;
                        }
                    }
                    // The rebuilt bitmap is encoded as JPEG at quality 100, so callers receive
                    // JPEG bytes for palette thumbnails rather than the native layout.
                    result = new SKBitmap(info) { Pixels = pixels }.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
                }
                else
                {
                    byte[] raw = new byte[length];
                    Marshal.Copy(buffer, raw, 0, length);
                    result = raw;
                }
            }
            finally
            {
                // Runs whether decoding succeeded or threw, so the path string and the native
                // buffer are released on both paths.
                Marshal.FreeHGlobal(pathPtr);
                FreeNativeBuffer(buffer);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a 50-slot array whose indices match the native table; slots the native side left
    /// empty stay null. A null filter is passed as a zero pointer rather than an empty string. If
    /// the native call returns no table, the result is null.
    /// </summary>
    public static StreamReader[] LoadRooms(string path, string filter, bool flagA, bool flagB)
    {
        lock (SyncRoot)
        {
            StreamReader[] readers = new StreamReader[50];
            nint pathPtr = Marshal.StringToHGlobalAnsi(path);
            nint filterPtr;
            if (filter == null)
            {
                filterPtr = IntPtr.Zero;
            }
            else
            {
                filterPtr = Marshal.StringToHGlobalAnsi(filter);
            }
            nint buffers = NativeLoadAdtRooms(pathPtr, filterPtr, flagA ? 1 : 0, flagB ? 1 : 0);
            if (buffers == IntPtr.Zero)
            {
                return null;
            }
            nint[] entries = new nint[50];
            // The table has a fixed size of 50 pointers; only non-zero entries are read.
            Marshal.Copy(buffers, entries, 0, 50);
            for (int i = 0; i < 50; i++)
            {
                if (!(entries[i] == IntPtr.Zero))
                {
                    // Each string is copied into a managed reader before its native buffer is
                    // freed, so the reader stays valid after the free.
                    readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                    FreeNativeBuffer(entries[i]);
                }
            }
            Marshal.FreeHGlobal(pathPtr);
            if (filter != null)
            {
                Marshal.FreeHGlobal(filterPtr);
            }
            FreeNativeBuffer(buffers);
            return readers;
        }
    }

    /// <summary>
    /// Same table handling as LoadRooms; option is passed to the native loader unchanged, and a
    /// zero table pointer yields null.
    /// </summary>
    public static StreamReader[] LoadGeometryReaders(string path, int option)
    {
        lock (SyncRoot)
        {
            StreamReader[] readers = new StreamReader[50];
            nint pathPtr = Marshal.StringToHGlobalAnsi(path);
            nint buffers = NativeLoadGeometry(pathPtr, option);
            if (buffers == IntPtr.Zero)
            {
                return null;
            }
            nint[] entries = new nint[50];
            Marshal.Copy(buffers, entries, 0, 50);
            for (int i = 0; i < 50; i++)
            {
                if (!(entries[i] == IntPtr.Zero))
                {
                    readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                    FreeNativeBuffer(entries[i]);
                }
            }
            FreeNativeBuffer(buffers);
            Marshal.FreeHGlobal(pathPtr);
            return readers;
        }
    }

    /// <summary>
    /// The flag becomes 1 or 0 for the native call. An out-of-memory failure while copying the text
    /// blocks is turned into a null result, the same value returned when the native loader finds
    /// nothing.
    /// </summary>
    public static StreamReader[] LoadDgnGeometryReaders(string path, bool flag)
    {
        lock (SyncRoot)
        {
            try
            {
                StreamReader[] readers = new StreamReader[50];
                nint pathPtr = Marshal.StringToHGlobalAnsi(path);
                nint buffers = NativeLoadDgnGeometry(pathPtr, flag ? 1 : 0);
                if (buffers == IntPtr.Zero)
                {
                    return null;
                }
                nint[] entries = new nint[50];
                Marshal.Copy(buffers, entries, 0, 50);
                for (int i = 0; i < 50; i++)
                {
                    if (!(entries[i] == IntPtr.Zero))
                    {
                        readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                        FreeNativeBuffer(entries[i]);
                    }
                }
                FreeNativeBuffer(buffers);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The three flags become 1 or 0 and value is passed through unchanged; results and failure
    /// handling match LoadDgnGeometryReaders.
    /// </summary>
    public static StreamReader[] Load3DDgnReaders(string path, bool flagA, bool flagB, bool flagC, double value)
    {
        lock (SyncRoot)
        {
            try
            {
                StreamReader[] readers = new StreamReader[50];
                nint pathPtr = Marshal.StringToHGlobalAnsi(path);
                nint buffers = NativeLoad3DDgnGeometry(pathPtr, flagA ? 1 : 0, flagB ? 1 : 0, flagC ? 1 : 0, value);
                if (buffers == IntPtr.Zero)
                {
                    return null;
                }
                nint[] entries = new nint[50];
                Marshal.Copy(buffers, entries, 0, 50);
                for (int i = 0; i < 50; i++)
                {
                    if (!(entries[i] == IntPtr.Zero))
                    {
                        readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                        FreeNativeBuffer(entries[i]);
                    }
                }
                FreeNativeBuffer(buffers);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// DWG counterpart of Load3DDgnReaders, with the same argument conversion, slot layout and null
    /// results on an empty table or out-of-memory failure.
    /// </summary>
    public static StreamReader[] Load3DReaders(string path, bool flagA, bool flagB, bool flagC, double value)
    {
        lock (SyncRoot)
        {
            try
            {
                StreamReader[] readers = new StreamReader[50];
                nint pathPtr = Marshal.StringToHGlobalAnsi(path);
                nint buffers = NativeLoad3DGeometry(pathPtr, flagA ? 1 : 0, flagB ? 1 : 0, flagC ? 1 : 0, value);
                if (buffers == IntPtr.Zero)
                {
                    return null;
                }
                nint[] entries = new nint[50];
                Marshal.Copy(buffers, entries, 0, 50);
                for (int i = 0; i < 50; i++)
                {
                    if (!(entries[i] == IntPtr.Zero))
                    {
                        readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                        FreeNativeBuffer(entries[i]);
                    }
                }
                FreeNativeBuffer(buffers);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// All four flags become 1 or 0 for the native call; slot layout and null results match the
    /// other geometry loaders.
    /// </summary>
    public static StreamReader[] LoadVectorizedReaders(string path, bool flagA, bool flagB, bool flagC, bool flagD)
    {
        lock (SyncRoot)
        {
            try
            {
                StreamReader[] readers = new StreamReader[50];
                nint pathPtr = Marshal.StringToHGlobalAnsi(path);
                nint buffers = NativeLoadVectorizedGeometry(pathPtr, flagA ? 1 : 0, flagB ? 1 : 0, flagC ? 1 : 0, flagD ? 1 : 0);
                if (buffers == IntPtr.Zero)
                {
                    return null;
                }
                nint[] entries = new nint[50];
                Marshal.Copy(buffers, entries, 0, 50);
                for (int i = 0; i < 50; i++)
                {
                    if (!(entries[i] == IntPtr.Zero))
                    {
                        readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(entries[i]));
                        FreeNativeBuffer(entries[i]);
                    }
                }
                FreeNativeBuffer(buffers);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Writes the text with the writer's default encoding into a memory stream and rewinds it so
    /// the returned reader starts at the first character.
    /// </summary>
    public static StreamReader ToStreamReader(string text)
    {
        MemoryStream stream = new MemoryStream();
        // The writer is left undisposed on purpose, because disposing it would also close the
        // memory stream the returned reader depends on.
        StreamWriter writer = new StreamWriter((Stream)stream);
        writer.Write(text);
        writer.Flush();
        stream.Position = 0L;
        return new StreamReader((Stream)stream);
    }

    /// <summary>
    /// Passes the pointers straight through without taking SyncRoot; the caller owns and releases
    /// any memory they point to.
    /// </summary>
    public static nint CombineDwgs(nint first, nint second, nint third, int count, nint fourth)
    {
        return NativeCombineDwgs(first, second, third, count, fourth);
    }

    /// <summary>
    /// Runs the start, write-lines and finish steps as one call. A negative start status is
    /// returned as is; otherwise the finish status wins unless it is zero, in which case the
    /// line-writing status is returned. For example, start 0, lines -2 and finish 0 return -2,
    /// while finish 3 returns 3.
    /// </summary>
    public static int SaveLinesToFile(string path, double[] points, int count, double value)
    {
        nint pathPtr = Marshal.StringToHGlobalAnsi(path);
        // The first element sizes the allocation, so points must contain at least one value.
        nint pointsPtr = Marshal.AllocHGlobal(points.Length * Marshal.SizeOf<double>(points[0]));
        Marshal.Copy(points, 0, pointsPtr, points.Length);
        try
        {
            int status = NativeStartSaveFile();
            if (status >= 0)
            {
                int saveStatus = NativeSaveLines(pointsPtr, count);
                // Finish runs even when writing the lines reported an error, so the native save
                // sequence is always closed once it has started.
                status = NativeFinishSaveFile(pathPtr, value);
                if (status == 0) { status = saveStatus; }
            }
            return status;
        }
        finally
        {
            Marshal.FreeHGlobal(pathPtr);
            Marshal.FreeHGlobal(pointsPtr);
        }
    }

    /// <summary>
    /// Exposes only the start step; SaveMeshData sends mesh data and does not start or finish a
    /// save itself.
    /// </summary>
    public static int StartSave()
    {
        return NativeStartSaveFile();
    }

    /// <summary>
    /// Vertices are taken as x, y, z triples and faces as triples of short indices, so 12 doubles
    /// give 4 vertices and 6 shorts give 2 faces. Both arrays must be non-empty, because their
    /// first elements size the allocations.
    /// </summary>
    public static int SaveMeshData(double[] vertices, short[] faces)
    {
        nint verticesPtr = Marshal.AllocHGlobal(vertices.Length * Marshal.SizeOf<double>(vertices[0]));
        Marshal.Copy(vertices, 0, verticesPtr, vertices.Length);
        nint facesPtr = Marshal.AllocHGlobal(faces.Length * Marshal.SizeOf<short>(faces[0]));
        Marshal.Copy(faces, 0, facesPtr, faces.Length);
        try
        {
            return NativeSaveMesh(verticesPtr, vertices.Length / 3, facesPtr, faces.Length / 3);
        }
        finally
        {
            // Both unmanaged copies are released after the native call returns, whether it
            // succeeded or threw.
            Marshal.FreeHGlobal(facesPtr);
            Marshal.FreeHGlobal(verticesPtr);
        }
    }

    /// <summary>
    /// Concatenates every non-empty entry of the 50-slot table in slot order with no separator
    /// between them. If every slot is empty the reader yields an empty string; if the native call
    /// returns no table the result is null.
    /// </summary>
    public static StringReader LoadXrefText(string path)
    {
        lock (SyncRoot)
        {
            nint pathPtr = Marshal.StringToHGlobalAnsi(path);
            nint buffers = NativeGetXrefs(pathPtr);
            string text = string.Empty;
            if (buffers == IntPtr.Zero)
            {
                return null;
            }
            nint[] entries = new nint[50];
            Marshal.Copy(buffers, entries, 0, 50);
            for (int i = 0; i < 50; i++)
            {
                if (!(entries[i] == IntPtr.Zero))
                {
                    text += Marshal.PtrToStringAnsi(entries[i]);
                    FreeNativeBuffer(entries[i]);
                }
            }
            FreeNativeBuffer(buffers);
            Marshal.FreeHGlobal(pathPtr);
            return new StringReader(text);
        }
    }
}
