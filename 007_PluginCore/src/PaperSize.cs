using Autodesk.Revit.DB;
using System.Windows;
using System.Windows.Forms;

/// <summary>
/// Defines DIN A(x) page dimensions.
/// </summary>
internal sealed partial class PaperSize
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
    public float Padding;
    private int _rotationDegrees;

    /// <summary>
    /// Constructs an instance of PaperSize.
    /// </summary>
    /// <param name="left">Left edge of the paper.</param>
    /// <param name="top">Top edge of the paper.</param>
    /// <param name="right">Right edge of the paper.</param>
    /// <param name="bottom">Bottom edge of the paper.</param>
    public PaperSize(float left, float top, float right, float bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    /// <summary>
    /// Constructs an instance of PaperSize.
    /// </summary>
    /// <param name="left">Left edge of the paper.</param>
    /// <param name="top">Top edge of the paper.</param>
    /// <param name="right">Right edge of the paper.</param>
    /// <param name="bottom">Bottom edge of the paper.</param>
    /// <param name="rotationDegrees">Rotation in degrees.</param>
    public PaperSize(float left, float top, float right, float bottom, int rotationDegrees)
        : this(left, top, right, bottom)
    {
        _rotationDegrees = rotationDegrees;
    }

    /// <summary>
    /// A0
    /// </summary>
    public static readonly PaperSize A0Size = new PaperSize(2384f, 3370f);
    /// <summary>
    /// A1
    /// </summary>
    public static readonly PaperSize A1Size = new PaperSize(1684f, 2384f);
    /// <summary>
    /// A2
    /// </summary>
    public static readonly PaperSize A2Size = new PaperSize(1191f, 1684f);
    /// <summary>
    /// A3
    /// </summary>
    public static readonly PaperSize A3Size = new PaperSize(842f, 1191f);
    /// <summary>
    /// A4
    /// </summary>
    public static readonly PaperSize A4Size = new PaperSize(595f, 842f);
    /// <summary>
    /// A5
    /// </summary>
    public static readonly PaperSize A5Size = new PaperSize(420f, 595f);
    /// <summary>
    /// A6
    /// </summary>
    public static readonly PaperSize A6Size = new PaperSize(298f, 420f);
    /// <summary>
    /// A7
    /// </summary>
    public static readonly PaperSize A7Size = new PaperSize(210f, 298f);
    /// <summary>
    /// A8
    /// </summary>
    public static readonly PaperSize A8Size = new PaperSize(147f, 210f);
    /// <summary>
    /// A9
    /// </summary>
    public static readonly PaperSize A9Size = new PaperSize(105f, 147f);
    /// <summary>
    /// A10
    /// </summary>
    public static readonly PaperSize A10Size = new PaperSize(74f, 105f);

    /// <summary>
    /// Gets the page rotation in degrees.
    /// </summary>
    /// <returns></returns>
    public int GetRotation()
    {
        return _rotationDegrees;
    }


    /// <summary>
    /// Sets the page rotation in degrees.
    /// </summary>
    /// <param name="value">Rotation in degrees.</param>
    public void SetRotation(int value)
    {
        // The stored value is reduced modulo 360 first, but the check below tests the raw
        // argument, so only exactly 90, 180 or 270 survive; 360, 450 or -90 all end as 0.
        _rotationDegrees = value % 360;
        if (value == 90 || value == 180 || value == 270) return;
        _rotationDegrees = 0;
    }

    /// <summary>
    /// Gets the page width.
    /// </summary>
    public float Width => Right - Left;

    /// <summary>
    /// Gets the page height.
    /// </summary>
    public float Height => Bottom - Top;

    /// <summary>
    /// Rotates the page by 90 degrees.
    /// </summary>
    /// <returns></returns>
    public PaperSize Rotate()
    {
        // Swapping axes gives the landscape form, e.g. A4 (595 x 842) becomes 842 x 595.
        PaperSize result = new PaperSize(Top, Left, Bottom, Right);
        // Rotating from 270 passes 360, which resets to 0, so four rotations return to the start.
        result.SetRotation(_rotationDegrees + 90);
        return result;
    }
}
