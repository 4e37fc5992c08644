// Stand-in for the SharpFont library, which the registry does not serve: the members that the
// add-in calls, handing on to FreeType (libfreetype.so.6, Debian's libfreetype6) through P/Invoke.
// The record offsets below are those of FreeType 2 on 64-bit Linux (FT_Long and FT_Pos are 8 bytes).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SharpFont.TrueType;

namespace SharpFont
{
    /// <summary>A 26.6 fixed-point number.</summary>
    public struct Fixed26Dot6
    {
        public Fixed26Dot6(int value) { Value = value; }
        public int Value { get; }
        public double ToDouble() => Value / 64.0;
        public static explicit operator Fixed26Dot6(double d) => new Fixed26Dot6((int)Math.Round(d * 64.0));
        public static explicit operator double(Fixed26Dot6 f) => f.ToDouble();
        public static Fixed26Dot6 operator -(Fixed26Dot6 a, Fixed26Dot6 b) => new Fixed26Dot6(a.Value - b.Value);
        public override string ToString() => ToDouble().ToString();
    }

    /// <summary>A 16.16 fixed-point number.</summary>
    public struct Fixed16Dot16
    {
        public Fixed16Dot16(int value) { Value = value; }
        public int Value { get; }
        public double ToDouble() => Value / 65536.0;
    }

    public struct FTVector
    {
        public Fixed26Dot6 X { get; set; }
        public Fixed26Dot6 Y { get; set; }
    }

    /// <summary>A 2x2 transform in 16.16 fixed point: (xx xy; yx yy).</summary>
    public struct FTMatrix
    {
        public FTMatrix(int xx, int xy, int yx, int yy) { XX = xx; XY = xy; YX = yx; YY = yy; }
        public int XX { get; }
        public int XY { get; }
        public int YX { get; }
        public int YY { get; }
    }

    [Flags]
    public enum LoadFlags { Default = 0, NoScale = 1, NoHinting = 2, Render = 4, NoBitmap = 8 }

    public enum LoadTarget { Normal = 0, Light = 1 << 16, Mono = 2 << 16, Lcd = 3 << 16, VerticalLcd = 4 << 16 }

    public enum KerningMode { Default = 0, Unfitted = 1, Unscaled = 2 }

    [Flags]
    public enum StyleFlags { None = 0, Italic = 1, Bold = 2 }

    public enum Encoding : uint { None = 0, MicrosoftSymbol = 0x73796D62, Unicode = 0x756E6963 }

    public enum Error { Ok = 0, CannotOpenResource = 0x01, UnknownFileFormat = 0x02, InvalidFileFormat = 0x03, InvalidGlyphIndex = 0x10, InvalidCharacterCode = 0x11, InvalidArgument = 0x06, ExecutionTooLong = 0x53 }

    public class FreeTypeException : Exception
    {
        public FreeTypeException(Error error) : base("FreeType error " + error) { Error = error; }
        public Error Error { get; }
    }

    static class Native
    {
        const string Lib = "libfreetype.so.6";
        [DllImport(Lib)] internal static extern int FT_Init_FreeType(out IntPtr library);
        [DllImport(Lib)] internal static extern int FT_Done_FreeType(IntPtr library);
        [DllImport(Lib)] internal static extern int FT_Done_Face(IntPtr face);
        [DllImport(Lib)] internal static extern int FT_New_Memory_Face(IntPtr library, IntPtr data, long size, long faceIndex, out IntPtr face);
        [DllImport(Lib)] internal static extern int FT_Set_Char_Size(IntPtr face, long width, long height, uint hres, uint vres);
        [DllImport(Lib)] internal static extern void FT_Set_Transform(IntPtr face, ref NativeMatrix matrix, IntPtr delta);
        [DllImport(Lib)] internal static extern int FT_Load_Glyph(IntPtr face, uint glyphIndex, int flags);
        [DllImport(Lib)] internal static extern int FT_Load_Char(IntPtr face, ulong charCode, int flags);
        [DllImport(Lib)] internal static extern uint FT_Get_Char_Index(IntPtr face, ulong charCode);
        [DllImport(Lib)] internal static extern ulong FT_Get_First_Char(IntPtr face, out uint glyphIndex);
        [DllImport(Lib)] internal static extern int FT_Get_Kerning(IntPtr face, uint left, uint right, uint mode, out NativeVector kerning);
        [DllImport(Lib)] internal static extern int FT_Get_Advance(IntPtr face, uint glyphIndex, int flags, out long advance);
        [DllImport(Lib)] internal static extern int FT_Get_Glyph_Name(IntPtr face, uint glyphIndex, byte[] buffer, uint bufferMax);
        [DllImport(Lib)] internal static extern int FT_Get_CID_From_Glyph_Index(IntPtr face, uint glyphIndex, out uint cid);

        internal struct NativeMatrix { public long XX, XY, YX, YY; }
        internal struct NativeVector { public long X, Y; }

        internal static void Check(int error)
        {
            if (error != 0) throw new FreeTypeException((Error)error);
        }

        internal static long ReadLong(IntPtr p, int offset) => Marshal.ReadInt64(p, offset);
        internal static Fixed26Dot6 ReadPos(IntPtr p, int offset) => new Fixed26Dot6((int)Marshal.ReadInt64(p, offset));
    }

    public sealed class Library : IDisposable
    {
        public Library() { Native.Check(Native.FT_Init_FreeType(out var handle)); Reference = handle; }
        internal IntPtr Reference { get; private set; }
        public void Dispose()
        {
            if (Reference != IntPtr.Zero) Native.FT_Done_FreeType(Reference);
            Reference = IntPtr.Zero;
        }
    }

    public sealed class Face : IDisposable
    {
        // FT_FaceRec offsets.
        const int FaceIndexOffset = 8, FaceFlagsOffset = 16, StyleFlagsOffset = 24, NumCharmapsOffset = 72, CharmapsOffset = 80, GlyphOffset = 152, SizeOffset = 160;
        const long HasGlyphNamesFlag = 1 << 9;
        IntPtr data;

        /// <summary>Opens face <paramref name="faceIndex"/> of a font file held in memory; FreeType reads the copy made here for the face's lifetime.</summary>
        public Face(Library library, byte[] file, int faceIndex)
        {
            data = Marshal.AllocHGlobal(file.Length);
            Marshal.Copy(file, 0, data, file.Length);
            var error = Native.FT_New_Memory_Face(library.Reference, data, file.Length, faceIndex, out var face);
            if (error != 0) { Marshal.FreeHGlobal(data); throw new FreeTypeException((Error)error); }
            Reference = face;
        }

        internal IntPtr Reference { get; private set; }
        public int FaceIndex => (int)Native.ReadLong(Reference, FaceIndexOffset);
        public StyleFlags StyleFlags => (StyleFlags)Native.ReadLong(Reference, StyleFlagsOffset);
        public bool HasGlyphNames => (Native.ReadLong(Reference, FaceFlagsOffset) & HasGlyphNamesFlag) != 0;
        public GlyphSlot Glyph => new GlyphSlot(Marshal.ReadIntPtr(Reference, GlyphOffset));
        public FTSize Size => new FTSize(Marshal.ReadIntPtr(Reference, SizeOffset));

        public CharMap[] CharMaps
        {
            get
            {
                var count = Marshal.ReadInt32(Reference, NumCharmapsOffset);
                var array = Marshal.ReadIntPtr(Reference, CharmapsOffset);
                return Enumerable.Range(0, count).Select(i => new CharMap(Marshal.ReadIntPtr(array, i * IntPtr.Size))).ToArray();
            }
        }

        public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
            => Native.Check(Native.FT_Set_Char_Size(Reference, width.Value, height.Value, horizontalResolution, verticalResolution));

        public void SetTransform(FTMatrix matrix)
        {
            var m = new Native.NativeMatrix { XX = matrix.XX, XY = matrix.XY, YX = matrix.YX, YY = matrix.YY };
            Native.FT_Set_Transform(Reference, ref m, IntPtr.Zero);
        }

        public void LoadGlyph(uint glyphIndex, LoadFlags flags, LoadTarget target) => Native.Check(Native.FT_Load_Glyph(Reference, glyphIndex, (int)flags | (int)target));
        public void LoadChar(uint charCode, LoadFlags flags, LoadTarget target) => Native.Check(Native.FT_Load_Char(Reference, charCode, (int)flags | (int)target));
        public uint GetCharIndex(uint charCode) => Native.FT_Get_Char_Index(Reference, charCode);
        public uint GetFirstChar(out uint glyphIndex) => (uint)Native.FT_Get_First_Char(Reference, out glyphIndex);

        public FTVector GetKerning(uint left, uint right, KerningMode mode)
        {
            Native.Check(Native.FT_Get_Kerning(Reference, left, right, (uint)mode, out var v));
            return new FTVector { X = new Fixed26Dot6((int)v.X), Y = new Fixed26Dot6((int)v.Y) };
        }

        public Fixed16Dot16 GetAdvance(uint glyphIndex, LoadFlags flags)
        {
            Native.Check(Native.FT_Get_Advance(Reference, glyphIndex, (int)flags, out var advance));
            return new Fixed16Dot16((int)advance);
        }

        public string GetGlyphName(uint glyphIndex, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            Native.Check(Native.FT_Get_Glyph_Name(Reference, glyphIndex, buffer, (uint)bufferSize));
            var end = Array.IndexOf(buffer, (byte)0);
            return System.Text.Encoding.ASCII.GetString(buffer, 0, end < 0 ? buffer.Length : end);
        }

        public uint GetCidFromGlyphIndex(uint glyphIndex)
        {
            Native.Check(Native.FT_Get_CID_From_Glyph_Index(Reference, glyphIndex, out var cid));
            return cid;
        }

        /// <summary>Closes the face and frees the copy of the font file it was read from.</summary>
        public void Dispose()
        {
            if (Reference != IntPtr.Zero) Native.FT_Done_Face(Reference);
            Reference = IntPtr.Zero;
            if (data != IntPtr.Zero) Marshal.FreeHGlobal(data);
            data = IntPtr.Zero;
        }

        /// <summary>The family name that the font file gives (FT_FaceRec.family_name), or null.</summary>
        public string FamilyName
        {
            get
            {
                var name = Marshal.ReadIntPtr(Reference, FamilyNameOffset);
                return name == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(name);
            }
        }

        const int FamilyNameOffset = 40;
    }

    public sealed class CharMap
    {
        // FT_CharMapRec: face pointer, encoding (4 bytes), platform_id, encoding_id.
        internal CharMap(IntPtr p)
        {
            Encoding = (Encoding)(uint)Marshal.ReadInt32(p, 8);
            PlatformId = (PlatformId)(ushort)Marshal.ReadInt16(p, 12);
        }
        public Encoding Encoding { get; }
        public PlatformId PlatformId { get; }
    }

    public sealed class FTSize
    {
        internal FTSize(IntPtr p) { Metrics = new SizeMetrics(p); }
        public SizeMetrics Metrics { get; }
    }

    /// <summary>FT_Size_Metrics, at offset 24 of FT_SizeRec.</summary>
    public sealed class SizeMetrics
    {
        internal SizeMetrics(IntPtr size)
        {
            Ascender = Native.ReadPos(size, 48);
            Descender = Native.ReadPos(size, 56);
            Height = Native.ReadPos(size, 64);
        }
        public Fixed26Dot6 Ascender { get; }
        public Fixed26Dot6 Descender { get; }
        public Fixed26Dot6 Height { get; }
    }

    public sealed class GlyphSlot
    {
        readonly IntPtr slot;
        internal GlyphSlot(IntPtr slot) { this.slot = slot; }
        public GlyphMetrics Metrics => new GlyphMetrics(slot);
        public Outline Outline => new Outline(slot);
    }

    /// <summary>FT_Glyph_Metrics, at offset 48 of FT_GlyphSlotRec.</summary>
    public sealed class GlyphMetrics
    {
        internal GlyphMetrics(IntPtr slot)
        {
            Width = Native.ReadPos(slot, 48);
            Height = Native.ReadPos(slot, 56);
            HorizontalBearingX = Native.ReadPos(slot, 64);
            HorizontalBearingY = Native.ReadPos(slot, 72);
            HorizontalAdvance = Native.ReadPos(slot, 80);
        }
        public Fixed26Dot6 Width { get; }
        public Fixed26Dot6 Height { get; }
        public Fixed26Dot6 HorizontalBearingX { get; }
        public Fixed26Dot6 HorizontalBearingY { get; }
        public Fixed26Dot6 HorizontalAdvance { get; }
    }

    /// <summary>FT_Outline, at offset 200 of FT_GlyphSlotRec, copied out of the slot.</summary>
    public sealed class Outline
    {
        internal Outline(IntPtr slot)
        {
            int contours = Marshal.ReadInt16(slot, 200), points = Marshal.ReadInt16(slot, 202);
            if (points <= 0) return;
            var pointArray = Marshal.ReadIntPtr(slot, 208);
            Points = Enumerable.Range(0, points).Select(i => new FTVector { X = Native.ReadPos(pointArray, i * 16), Y = Native.ReadPos(pointArray, i * 16 + 8) }).ToArray();
            Tags = new byte[points];
            Marshal.Copy(Marshal.ReadIntPtr(slot, 216), Tags, 0, points);
            Contours = new short[contours];
            if (contours > 0) Marshal.Copy(Marshal.ReadIntPtr(slot, 224), Contours, 0, contours);
        }
        public FTVector[] Points { get; }
        public byte[] Tags { get; }
        public short[] Contours { get; }
    }
}

namespace SharpFont.TrueType
{
    public enum PlatformId : ushort { AppleUnicode = 0, Macintosh = 1, Iso = 2, Microsoft = 3 }
}
