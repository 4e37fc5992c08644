/*
 * Wraps a native DWG/DGN loader library: it turns managed strings into ANSI buffers, calls a
 * native entry point, and copies what comes back into managed objects. Each loader returns a table
 * of text pointers, which ReadResultSlots turns into StreamReaders before releasing the native
 * memory. Thumbnails come back either as raw image bytes or as an 8-bit palette bitmap, which is
 * re-encoded as JPEG. The load, thumbnail and xref calls run inside a lock on SyncRoot. The save
 * calls write lines or meshes through a start/save/finish sequence in the native library.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed class DwgLoaderInterop
{
    private const string LoaderLibrary = "dwgloader_x64.dll";

    /// <summary>
    /// Every load result is read as exactly this many pointers, so the native side must hand back a
    /// table at least this long; unused entries are zero.
    /// </summary>
    private const int ResultSlots = 50;

    [DllImport(LoaderLibrary, EntryPoint = "LoadADTRooms")]
    private static extern IntPtr NativeLoadAdtRooms(IntPtr path, IntPtr extraPath, int firstOption, int secondOption);

    [DllImport(LoaderLibrary, EntryPoint = "LoadGeometry")]
    private static extern IntPtr NativeLoadGeometry(IntPtr path, int mode);

    [DllImport(LoaderLibrary, EntryPoint = "LoadVectorizedGeometry")]
    private static extern IntPtr NativeLoadVectorizedGeometry(IntPtr path, int firstOption, int secondOption, int thirdOption, int fourthOption);

    [DllImport(LoaderLibrary, EntryPoint = "Load3DGeometry")]
    private static extern IntPtr NativeLoad3DGeometry(IntPtr path, int firstOption, int secondOption, int thirdOption, double precision);

    [DllImport(LoaderLibrary, EntryPoint = "LoadDGNGeometry")]
    private static extern IntPtr NativeLoadDgnGeometry(IntPtr path, int option);

    [DllImport(LoaderLibrary, EntryPoint = "Load3DDGNGeometry")]
    private static extern IntPtr NativeLoad3DDgnGeometry(IntPtr path, int firstOption, int secondOption, int thirdOption, double precision);

    [DllImport(LoaderLibrary, EntryPoint = "FreeTextBuffer")]
    private static extern void NativeFreeTextBuffer(IntPtr buffer);

    [DllImport(LoaderLibrary, EntryPoint = "CombineDWGs")]
    private static extern IntPtr NativeCombineDwgs(IntPtr first, IntPtr second, IntPtr third, int flags, IntPtr extra);

    [DllImport(LoaderLibrary, EntryPoint = "StartSaveFile")]
    private static extern int NativeStartSaveFile();

    [DllImport(LoaderLibrary, EntryPoint = "FinishSaveFile")]
    private static extern int NativeFinishSaveFile(IntPtr path, double scale);

    [DllImport(LoaderLibrary, EntryPoint = "SaveMesh")]
    private static extern int NativeSaveMesh(IntPtr vertices, int vertexCount, IntPtr indices, int triangleCount);

    [DllImport(LoaderLibrary, EntryPoint = "SaveLines")]
    private static extern int NativeSaveLines(IntPtr coordinates, int lineCount);

    [DllImport(LoaderLibrary, EntryPoint = "GetXrefs")]
    private static extern IntPtr NativeGetXrefs(IntPtr path);

    [DllImport(LoaderLibrary, EntryPoint = "LoadThumbnail")]
    private static extern IntPtr NativeLoadThumbnail(IntPtr path, ref int size, ref bool isBitmap);

    [DllImport(LoaderLibrary, EntryPoint = "LoadDgnThumbnail")]
    private static extern IntPtr NativeLoadDgnThumbnail(IntPtr path, ref int size);

    /// <summary>
    /// Shared by the thumbnail, load and xref methods so that only one of them is inside the native
    /// library at a time.
    /// </summary>
    private static object SyncRoot = new object();

    public static void FreeBuffer(IntPtr buffer)
    {
        NativeFreeTextBuffer(buffer);
    }

    public static byte[] ReadDgnThumbnail(string path)
    {
        return ReadThumbnailBytes(path, true);
    }

    public static byte[] ReadDwgThumbnail(string path)
    {
        return ReadThumbnailBytes(path, false);
    }

    /// <summary>
    /// DGN thumbnails are always decoded as palette bitmaps; DWG thumbnails are only decoded that
    /// way when the native call sets isBitmap, and otherwise the first size bytes are returned as
    /// they are.
    /// </summary>
    public static byte[] ReadThumbnailBytes(string path, bool isDgn)
    {
        int size = 0;
        bool isBitmap = false;
        lock (SyncRoot)
        {
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
            IntPtr buffer = IntPtr.Zero;
            try
            {
                if (isDgn)
                {
                    buffer = NativeLoadDgnThumbnail(pathPtr, ref size);
                }
                else
                {
                    buffer = NativeLoadThumbnail(pathPtr, ref size, ref isBitmap);
                }
                // A null buffer or a non-positive size is treated as failure; the generic
                // exception still runs the finally block, so the path string and buffer are
                // released.
                if (buffer == IntPtr.Zero || size <= 0)
                {
                    throw new Exception();
                }
                // Non-short-circuit OR: both flags are plain locals here, so this acts the same as
                // ||.
                if (isBitmap | isDgn)
                {
                    return EncodeIndexedBitmap(buffer);
                }
                byte[] data = new byte[size];
                Marshal.Copy(buffer, data, 0, size);
                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(pathPtr);
                FreeBuffer(buffer);
            }
        }
    }

    /// <summary>
    /// Reads the buffer as a 40-byte header (width at offset 4, height at offset 8), then a
    /// 256-entry palette of 4-byte blue/green/red/unused entries, then one palette index byte per
    /// pixel.
    /// </summary>
    private static byte[] EncodeIndexedBitmap(IntPtr bitmap)
    {
        int width = Marshal.ReadInt32(bitmap, 4);
        int height = Marshal.ReadInt32(bitmap, 8);
        int paletteSize = 256;
        SKImageInfo info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Opaque);
        SKColor[] palette = new SKColor[paletteSize];
        for (int i = 0; i < paletteSize; i++)
        {
            // Palette entry i starts at 40 + 4*i; its fourth byte is ignored and every colour is
            // made fully opaque.
            byte blue = Marshal.ReadByte(bitmap, 40 + i * 4);
            byte green = Marshal.ReadByte(bitmap, 40 + i * 4 + 1);
            byte red = Marshal.ReadByte(bitmap, 40 + i * 4 + 2);
            palette[i] = new SKColor(red, green, blue, 255);
        }
        // Each row is padded to a multiple of 4 bytes, e.g. width 10 gives a stride of 4 * (13 /
        // 4) = 12.
        int stride = 4 * ((width + 3) / 4);
        SKColor[] pixels = new SKColor[width * height];
        int index = 0;
        // Rows are stored bottom-up, so reading from the last row first gives a top-down pixel
        // array.
        for (int row = height - 1; row >= 0; row--)
        {
            for (int column = 0; column < width; column++)
            {
                // Pixel data starts after the 40-byte header and the 1024-byte palette; with width
                // 10, row 2, column 3 gives 2*12 + 3 + 1064 = 1091.
                int offset = row * stride + column + (40 + paletteSize * 4);
                pixels[index] = palette[Marshal.ReadByte(bitmap, offset)];
                index++;
            }
        }
        // JPEG at quality 100; the opaque alpha type matches the fully opaque palette.
        return new SKBitmap(info) { Pixels = pixels }.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
    }

    /// <summary>
    /// Copies the pointer table, converts each non-null entry to a reader and frees it, then frees
    /// the table itself, so the native result must not be touched after this returns. A zero slot
    /// leaves a null reader at the same index.
    /// </summary>
    private static StreamReader[] ReadResultSlots(IntPtr result)
    {
        StreamReader[] readers = new StreamReader[ResultSlots];
        IntPtr[] slots = new IntPtr[ResultSlots];
        Marshal.Copy(result, slots, 0, ResultSlots);
        for (int i = 0; i < ResultSlots; i++)
        {
            if (slots[i] != IntPtr.Zero)
            {
                readers[i] = ToStreamReader(Marshal.PtrToStringAnsi(slots[i]));
                FreeBuffer(slots[i]);
            }
        }
        FreeBuffer(result);
        return readers;
    }

    /// <summary>
    /// Options are passed to the native side as 1 for true and 0 for false; a null result from the
    /// library comes back as null.
    /// </summary>
    public static StreamReader[] LoadAdtRoomReaders(string path, string extraPath, bool firstOption, bool secondOption)
    {
        lock (SyncRoot)
        {
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
            // A missing extra path is sent as a null pointer, and only a path that was actually
            // allocated is freed below.
            IntPtr extraPtr = extraPath != null ? Marshal.StringToHGlobalAnsi(extraPath) : IntPtr.Zero;
            IntPtr result = NativeLoadAdtRooms(pathPtr, extraPtr, firstOption ? 1 : 0, secondOption ? 1 : 0);
            if (result == IntPtr.Zero)
            {
                return null;
            }
            StreamReader[] readers = ReadResultSlots(result);
            Marshal.FreeHGlobal(pathPtr);
            if (extraPath != null)
            {
                Marshal.FreeHGlobal(extraPtr);
            }
            return readers;
        }
    }

    public static StreamReader[] LoadGeometryReaders(string path, int mode)
    {
        lock (SyncRoot)
        {
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
            IntPtr result = NativeLoadGeometry(pathPtr, mode);
            if (result == IntPtr.Zero)
            {
                return null;
            }
            StreamReader[] readers = ReadResultSlots(result);
            Marshal.FreeHGlobal(pathPtr);
            return readers;
        }
    }

    /// <summary>
    /// Apart from catching OutOfMemoryException and returning null, this follows the same steps as
    /// the other loaders.
    /// </summary>
    public static StreamReader[] LoadDgnGeometryReaders(string path, bool option)
    {
        lock (SyncRoot)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
                IntPtr result = NativeLoadDgnGeometry(pathPtr, option ? 1 : 0);
                if (result == IntPtr.Zero)
                {
                    return null;
                }
                StreamReader[] readers = ReadResultSlots(result);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                // An out-of-memory failure is reported the same way as a native failure, so
                // callers only need to check for null.
                return null;
            }
        }
    }

    public static StreamReader[] Load3DDgnReaders(string path, bool firstOption, bool secondOption, bool thirdOption, double precision)
    {
        lock (SyncRoot)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
                IntPtr result = NativeLoad3DDgnGeometry(pathPtr, firstOption ? 1 : 0, secondOption ? 1 : 0, thirdOption ? 1 : 0, precision);
                if (result == IntPtr.Zero)
                {
                    return null;
                }
                StreamReader[] readers = ReadResultSlots(result);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    public static StreamReader[] Load3DGeometryReaders(string path, bool firstOption, bool secondOption, bool thirdOption, double precision)
    {
        lock (SyncRoot)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
                IntPtr result = NativeLoad3DGeometry(pathPtr, firstOption ? 1 : 0, secondOption ? 1 : 0, thirdOption ? 1 : 0, precision);
                if (result == IntPtr.Zero)
                {
                    return null;
                }
                StreamReader[] readers = ReadResultSlots(result);
                Marshal.FreeHGlobal(pathPtr);
                return readers;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }

    public static StreamReader[] LoadVectorizedReaders(string path, bool firstOption, bool secondOption, bool thirdOption, bool fourthOption)
    {
        lock (SyncRoot)
        {
            try
            {
                IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
                IntPtr result = NativeLoadVectorizedGeometry(pathPtr, firstOption ? 1 : 0, secondOption ? 1 : 0, thirdOption ? 1 : 0, fourthOption ? 1 : 0);
                if (result == IntPtr.Zero)
                {
                    return null;
                }
                StreamReader[] readers = ReadResultSlots(result);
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
    /// Loads the text into a MemoryStream through a StreamWriter using its default UTF-8 encoding.
    /// The writer is not disposed, because disposing it would close the stream the reader needs.
    /// </summary>
    public static StreamReader ToStreamReader(string text)
    {
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(text);
        writer.Flush();
        // Without rewinding, the reader would start at the end of the stream and read nothing.
        stream.Position = 0L;
        return new StreamReader(stream);
    }

    public static IntPtr CombineDwgs(IntPtr first, IntPtr second, IntPtr third, int flags, IntPtr extra)
    {
        return NativeCombineDwgs(first, second, third, flags, extra);
    }

    /// <summary>
    /// Sends coordinates (a non-empty array, since element 0 is used to size the buffer) to the
    /// native side in one start/save/finish session and returns a single status code.
    /// </summary>
    public static int SaveLinesToFile(string path, double[] coordinates, int lineCount, double scale)
    {
        IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
        IntPtr data = Marshal.AllocHGlobal(coordinates.Length * Marshal.SizeOf<double>(coordinates[0]));
        Marshal.Copy(coordinates, 0, data, coordinates.Length);
        try
        {
            int result = NativeStartSaveFile();
            // A negative start result is returned as it is, and no lines are sent.
            if (result >= 0)
            {
                int saveResult = NativeSaveLines(data, lineCount);
                result = NativeFinishSaveFile(pathPtr, scale);
                // A nonzero finish result replaces the save result; e.g. start 0, save 5, finish 0
                // gives 5, while finish -2 gives -2.
                if (result == 0)
                {
                    result = saveResult;
                }
            }
            return result;
        }
        finally
        {
            Marshal.FreeHGlobal(pathPtr);
            Marshal.FreeHGlobal(data);
        }
    }

    public static int StartSave()
    {
        return NativeStartSaveFile();
    }

    /// <summary>
    /// Vertices are read as x,y,z triples and indices as triangles of three, e.g. 12 doubles and 6
    /// shorts give 4 vertices and 2 triangles. Unlike SaveLinesToFile, it neither starts nor
    /// finishes a save; both arrays must be non-empty.
    /// </summary>
    public static int SaveMeshToFile(double[] vertices, short[] indices)
    {
        IntPtr vertexData = Marshal.AllocHGlobal(vertices.Length * Marshal.SizeOf<double>(vertices[0]));
        Marshal.Copy(vertices, 0, vertexData, vertices.Length);
        IntPtr indexData = Marshal.AllocHGlobal(indices.Length * Marshal.SizeOf<short>(indices[0]));
        Marshal.Copy(indices, 0, indexData, indices.Length);
        try
        {
            return NativeSaveMesh(vertexData, vertices.Length / 3, indexData, indices.Length / 3);
        }
        finally
        {
            Marshal.FreeHGlobal(indexData);
            Marshal.FreeHGlobal(vertexData);
        }
    }

    /// <summary>
    /// Uses the same pointer table as the loaders, but joins every non-null entry, in slot order
    /// and with no separator, into one string.
    /// </summary>
    public static StringReader GetXrefsReader(string path)
    {
        lock (SyncRoot)
        {
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(path);
            IntPtr result = NativeGetXrefs(pathPtr);
            string text = string.Empty;
            if (result == IntPtr.Zero)
            {
                return null;
            }
            IntPtr[] slots = new IntPtr[ResultSlots];
            Marshal.Copy(result, slots, 0, ResultSlots);
            for (int i = 0; i < ResultSlots; i++)
            {
                if (slots[i] != IntPtr.Zero)
                {
                    text += Marshal.PtrToStringAnsi(slots[i]);
                    FreeBuffer(slots[i]);
                }
            }
            FreeBuffer(result);
            Marshal.FreeHGlobal(pathPtr);
            return new StringReader(text);
        }
    }
}
