/*
 * Keeps the editable state of one diagram shape: geometry objects, fill and stroke, a position
 * box, display flags, a tag map and a key/flag predicate. Setters for line, frame, fill, stroke,
 * transform and geometry also raise a matching internal changed flag, and LoadLine and MoveTo
 * raise originChanged, so other code can see which parts were edited. No member here clears those
 * flags. The position box is stored as an origin plus X and Y offsets, which ComputeLine turns
 * back into a Bounds2D.
 */
using System;
using System.Collections.Generic;

internal sealed class DiagramShape
{
    private Bounds2D line;
    private Frame frame;
    private Fill fill;
    private FitType stroke;
    private Vector3D transform;
    private AffineTransform geometry;
    /// <summary>
    /// LoadLine, MoveTo and MoveToWithSnap write origin and the offsets directly and flag
    /// originChanged. SetLine writes the separate line field and flags lineChanged instead.
    /// </summary>
    internal Double2 origin;
    internal double offsetY;
    internal double offsetX;
    internal bool lineChanged;
    internal bool fillChanged;
    internal bool strokeChanged;
    internal bool transformChanged;
    internal bool originChanged;
    internal bool geometryChanged;
    private string title;
    private Mode mode;
    private Double2 anchor;
    private Func<string, bool, bool> predicate;
    private bool enabled;
    private double scaleX;
    private double scaleY;
    private double rotation;
    private DetailLevel flag;
    private bool visible;
    private bool locked;
    private bool snapping;
    private bool hidden;
    private bool selectable;
    private bool editable;
    private double opacity;
    private double zoom;
    private Dictionary<string, string> tags = new Dictionary<string, string>();

    /// <summary>
    /// Defaults are scale Y 0.15, opacity 50, zoom 1, anchor zero and normal detail level. The
    /// shape starts visible and editable, but not locked, snapping, hidden, selectable or enabled,
    /// and its predicate returns its bool argument. Scale X, title and the geometry fields stay at
    /// their type defaults. None of these setters touches a changed flag, so a new shape starts
    /// with all flags false.
    /// </summary>
    public DiagramShape()
    {
        SetScaleY(0.15);
        SetRotation(0d);
        SetFlag(DetailLevel.Normal);
        SetVisible(true);
        SetLocked(false);
        SetSnapping(false);
        SetHidden(false);
        SetSelectable(false);
        SetPredicate((key, value) => value);
        SetMode(Mode.Default);
        SetEditable(true);
        SetOpacity(50d);
        SetAnchor(Double2.Zero());
        SetEnabled(false);
        SetZoom(1d);
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// Returns the live dictionary, so edits made through it change this shape's tags.
    /// </summary>
    public Dictionary<string, string> GetTags()
    {
        return tags;
    }

    public void SetTags(Dictionary<string, string> value)
    {
        tags = value;
    }

    public Bounds2D GetLine()
    {
        return line;
    }

    public void SetLine(Bounds2D value)
    {
        line = value;
        lineChanged = true;
    }

    public Frame GetFrame()
    {
        return frame;
    }

    /// <summary>
    /// Frame changes raise lineChanged; there is no separate flag for the frame.
    /// </summary>
    public void SetFrame(Frame value)
    {
        frame = value;
        lineChanged = true;
    }

    public Fill GetFill()
    {
        return fill;
    }

    public void SetFill(Fill value)
    {
        fill = value;
        fillChanged = true;
    }

    public FitType GetStroke()
    {
        return stroke;
    }

    public void SetStroke(FitType value)
    {
        stroke = value;
        strokeChanged = true;
    }

    public Mode GetMode()
    {
        return mode;
    }

    public void SetMode(Mode value)
    {
        mode = value;
    }

    public Double2 GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(Double2 value)
    {
        anchor = value;
    }

    public Func<string, bool, bool> GetPredicate()
    {
        return predicate;
    }

    public void SetPredicate(Func<string, bool, bool> value)
    {
        predicate = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// Returns the AffineTransform set by SetGeometry, not the Vector3D set by SetTransform.
    /// </summary>
    public AffineTransform GetTransform()
    {
        return geometry;
    }

    public void SetGeometry(AffineTransform value)
    {
        geometry = value;
        geometryChanged = true;
    }

    public double GetScaleX()
    {
        return scaleX;
    }

    public void SetScaleX(double value)
    {
        scaleX = value;
    }

    public double GetScaleY()
    {
        return scaleY;
    }

    public void SetScaleY(double value)
    {
        scaleY = value;
    }

    public double GetRotation()
    {
        return rotation;
    }

    public void SetRotation(double value)
    {
        rotation = value;
    }

    public DetailLevel GetFlag()
    {
        return flag;
    }

    public void SetFlag(DetailLevel value)
    {
        flag = value;
    }

    /// <summary>
    /// Only DetailLevel.High counts as flagged; SetFlagged(false) sets Normal, replacing any other
    /// level that was set.
    /// </summary>
    public bool IsFlagged()
    {
        return GetFlag() == DetailLevel.High;
    }

    public void SetFlagged(bool value)
    {
        SetFlag(value ? DetailLevel.High : DetailLevel.Normal);
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public bool IsSnapping()
    {
        return snapping;
    }

    public void SetSnapping(bool value)
    {
        snapping = value;
    }

    public bool IsHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }

    public bool IsSelectable()
    {
        return selectable;
    }

    public void SetSelectable(bool value)
    {
        selectable = value;
    }

    public bool IsEditable()
    {
        return editable;
    }

    public void SetEditable(bool value)
    {
        editable = value;
    }

    public double GetOpacity()
    {
        return opacity;
    }

    public void SetOpacity(double value)
    {
        opacity = value;
    }

    public double GetZoom()
    {
        return zoom;
    }

    public void SetZoom(double value)
    {
        zoom = value;
    }

    /// <summary>
    /// Returns the Vector3D set by SetTransform, not the origin point field.
    /// </summary>
    public Vector3D GetOrigin()
    {
        return transform;
    }

    public void SetTransform(Vector3D value)
    {
        transform = value;
        transformChanged = true;
    }

    /// <summary>
    /// Adds the offsets to the origin to get the far corner. For example, origin (2, 3) with
    /// offsetX 4 and offsetY 5 gives a box from (2, 3) to (6, 8).
    /// </summary>
    public Bounds2D ComputeLine()
    {
        return new Bounds2D(origin, new Double2(origin.X + offsetX, origin.Y + offsetY));
    }

    /// <summary>
    /// Locks the shape, then stores the box's Min as the origin and the two components of its Size
    /// as the offsets for ComputeLine to rebuild.
    /// </summary>
    public void LoadLine(Bounds2D box)
    {
        SetLocked(true);
        origin = box.Min;
        offsetX = box.Size().X;
        offsetY = box.Size().Y;
        originChanged = true;
    }

    public void SetGeometryFromArray(double[] values)
    {
        SetGeometry(new AffineTransform(values));
    }

    /// <summary>
    /// Takes the Y offset before the X offset, so swapping the arguments swaps width and height. It
    /// also locks the shape and turns snapping off.
    /// </summary>
    public void MoveTo(Double2 point, double newOffsetY, double newOffsetX)
    {
        SetLocked(true);
        origin = point;
        offsetY = newOffsetY;
        offsetX = newOffsetX;
        originChanged = true;
        SetSnapping(false);
    }

    /// <summary>
    /// Same as MoveTo except that snapping ends up on.
    /// </summary>
    public void MoveToWithSnap(Double2 point, double newOffsetY, double newOffsetX)
    {
        SetLocked(true);
        origin = point;
        offsetY = newOffsetY;
        offsetX = newOffsetX;
        originChanged = true;
        SetSnapping(true);
    }
}
