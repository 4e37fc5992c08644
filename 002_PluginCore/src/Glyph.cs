/*
 * Defines a generic doubly linked list around a head node, and a text glyph element on a sheet.
 * The glyph has a position, rotation, size, kind and label, and it can move, scale and estimate
 * its own bounds. A glyph is built from a delimited text record or from XML, and ToXml writes it
 * back out. The list's nodes come from and go back to an EntityFactory, which Clear and Remove
 * call through Refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;

internal sealed partial class NodeList<T0> where T0 : class
    {
    /// <summary>
    /// Keeps the factory and matcher before Initialize runs, so that Initialize can use both.
    /// </summary>
    public NodeList(EntityFactory store, Matcher matcher)
        {
        this.store = store;
        this.matcher = matcher;
        Initialize();
        }

    public delegate bool Matcher(T0 a, T0 b);

    EntityFactory store;
    Matcher matcher;

    Node head;

    /// <summary>
    /// Both Attach and Detach clear the value and both links, so a node enters the factory's care
    /// empty and leaves it empty.
    /// </summary>
    public sealed class Node : IEntity<Node>
        {
        internal T0 Value;
        internal Node Previous;
        internal Node Next;

        public T0 GetValue()
            {
            return Value;
            }

        public void Attach(EntityFactory store)
            {
            Value = null;
            Previous = null;
            Next = null;
            }

        public void Detach(EntityFactory store)
            {
            Value = null;
            Previous = null;
            Next = null;
            }

        public Node GetPrevious()
            {
            return Previous;
            }

        public Node GetNext()
            {
            return Next;
            }
        }

    /// <summary>
    /// The list is empty when the head links forward to itself, so the head works as a sentinel in
    /// a circular chain.
    /// </summary>
    public bool IsEmpty()
        {
        return head.Next == head;
        }

    /// <summary>
    /// Hands the head back to the factory by reference, so Refresh may replace the head variable
    /// itself.
    /// </summary>
    public void Clear()
        {
        store.Refresh<Node>(ref head);
        }

    public Node Lookup(T0 value)
        {
        return Search(head, value);
        }

    /// <summary>
    /// Walks forward from the head and stops at the first node the matcher accepts, or at the first
    /// node whose Value is null. A node with a null Value is returned as it is, so callers must
    /// check Value to tell a miss from a hit.
    /// </summary>
    public Node FindNext(T0 value)
        {
        Node node = head;
        do
            {
            node = node.Next;
            if (node.Value == null) break;
            } while (!matcher(value, node.Value));

        return node;
        }

    public Node First()
        {
        return head.Next;
        }

    /// <summary>
    /// Links the neighbours to each other before the node goes to the factory, because Refresh may
    /// clear the node's own links.
    /// </summary>
    public void Remove(Node node)
        {
        node.Next.Previous = node.Previous;
        node.Previous.Next = node.Next;
        store.Refresh<Node>(ref node);
        }
    }

public sealed partial class Glyph : SheetElement
    {
    /// <summary>
    /// One compiled instance is shared by every DecodeEscapes call.
    /// </summary>
    private static Regex EscapePattern = new Regex(@"_", RegexOptions.Compiled);

    public string Note;

    public Double2 Position;
    public float Rotation;
    public float Size;
    public float Scale;
    public float Offset;
    public float Spacing;
    public string Label;
    public List<int> ChannelIds;
    public bool IsHidden;
    public bool IsLocked;
    public bool IsMirrored;

    public GlyphKind Kind = GlyphKind.baseline;

    public bool IsGrouped, IsReversed;
    public List<List<Double2>> Paths;

    /// <summary>
    /// Writes position X and Y, rotation, size, kind as an integer and label, each after the
    /// separator, using the current culture's number format.
    /// </summary>
    public override string ToString()
        {
        return @"_" + Position.X.ToString() + @"_" + Position.Y.ToString() + @"_" + Rotation.ToString() + @"_" + Size.ToString() + @"_" + ((int)Kind).ToString() + @"_" + Label;
        }

    public Glyph(Double2 position, float rotation, float size, GlyphKind kind, int
        order, string label, int depth, string note = null, bool
        isHidden = false, bool isLocked = false, bool isGrouped = false, bool
        isReversed = false, float scale = 1, float offset = 0, float spacing =
        0, List<int> channelIds = null, List<List<Double2>> paths = null)
        {
        Position = position;
        Rotation = rotation;
        Label = label;
        Size = size;
        Kind = kind;
        Order = order;
        Depth = depth;
        Note = note;
        IsHidden = isHidden;
        IsLocked = isLocked;
        IsGrouped = isGrouped;
        ChannelIds = channelIds;
        IsReversed = isReversed;
        Scale = scale;
        Offset = offset;
        Spacing = spacing;
        Paths = paths;
        }

    /// <summary>
    /// Moves the anchor and every path point by the same delta. ConvertAll builds new lists, and
    /// null Paths stays null.
    /// </summary>
    public override void SetPoint(Double2 delta)
        {
        Position += delta;
        Paths = Paths?.ConvertAll(path => path.ConvertAll(point => point + delta));
        }

    /// <summary>
    /// Scales about the origin, not the glyph's anchor, so Position moves as well. Size scales too,
    /// while Rotation, Offset and Spacing stay the same.
    /// </summary>
    public override void SetScale(double factor)
        {
        Position *= factor;
        Paths = Paths?.ConvertAll(path => path.ConvertAll(point => point * factor));
        Size *= (float)factor;
        }

    /// <summary>
    /// Adds no points, so glyphs give nothing to the shared geometry lists.
    /// </summary>
    public override void CollectGeometry(ref List<Double2> points, ref List<int> pts, Bounds2D bounds)
        {
        }

    /// <summary>
    /// If Min.X is still float.MaxValue after batching, nothing widened the box, so Bounds is set
    /// to null.
    /// </summary>
    public void Locate(ScanEngineBase engine, NameIndex names)
        {
        GlyphBatcher.BuildGlyphPositions(this, engine.ResultCache, names, out Bounds);
        if (Bounds.Min.X == float.MaxValue) Bounds = null;
        }

    /// <summary>
    /// Treats each character as 0.6 of Size wide. For example, Size 10 and Label "abc" give width
    /// 18 and a start offset of (-18,-1). Baseline moves X to 0, giving (0,-1); hiddenvertical
    /// halves it to (-9,-1); any other kind keeps -18. The offset and the (width, Size) span are
    /// rotated, and only those two corners are added to the bounds.
    /// </summary>
    public override void FillBounds(Bounds2D bounds)
        {
        double width = Size * Label.Length * 0.6;

        Double2 offset = new Double2(-width, -Size * 0.1);

        if (Kind == GlyphKind.baseline)
            {
            offset.X = 0;
            }
        else if (Kind == GlyphKind.hiddenvertical)
            {
            offset.X *= 0.5f;
            }

        offset.Rotate(Rotation);
        Double2 p = new Double2(width, Size);
        p.Rotate(Rotation);

        bounds.ExpandToInclude(Position + offset);
        bounds.ExpandToInclude(Position + offset + p);
        }


    /// <summary>
    /// The label is everything after the first separator in the raw line. If there is no separator,
    /// start is 0 and the whole line becomes the label. Paths are never set here, so they stay
    /// null.
    /// </summary>
    public static Glyph FromRecord(string[] fields, string line, string note, bool extended)
        {
        Double2 coord = new Double2(double.Parse(fields[1], NumberFormats.Invariant), double.Parse(fields[2], NumberFormats.Invariant));
        float rotation = float.Parse(fields[3], NumberFormats.Invariant);
        float size = float.Parse(fields[4], NumberFormats.Invariant);

        int start = line.IndexOf(@"_") + 1;
        string label;

        // A nonzero fields[5] gives kind 0, and zero gives kind -1.
        int kind = int.Parse(fields[5]) != 0 ? 0 : -1;
        int firstChannel;
        bool isGrouped = false, isReversed = false;
        List<int> channelIds = new List<int>();

        float scale = 1, offset = 0, letterSpacing = 0;
        // Extended records have fields 11–15 in fixed places, and the channel ids follow from
        // index 16. The count comes from fields[15].
        if (extended)
            {
            isReversed = Convert.ToBoolean(int.Parse(fields[11]));
            scale = float.Parse(fields[12], NumberFormats.Invariant);
            offset = float.Parse(fields[13], NumberFormats.Invariant);
            letterSpacing = float.Parse(fields[14], NumberFormats.Invariant);
            int channelCount = int.Parse(fields[15]);
            isGrouped = true;
            firstChannel = 16;
            label = DecodeEscapes(line.Substring(start), @"%");

            // With channelCount 3, this reads fields 16, 17 and 18. Even a count of 0 still marks
            // the glyph as grouped.
            for (int i = firstChannel; i < channelCount + firstChannel; i++)
                {
                channelIds.Add(int.Parse(fields[i]));
                }
            }
        else
            {
            // Plain records pass the label through the full Sanitize chain with a different marker
            // from the one extended records use.
            label = Sanitize(line.Substring(start), @"#");
            }

        // These integer fields count as true for any value other than zero.
        bool isHidden = Convert.ToBoolean(int.Parse(fields[9]));
        bool isLocked = Convert.ToBoolean(int.Parse(fields[10]));

        // The arguments go in by position; fields[6] is the order and fields[7] the depth.
        return new Glyph(coord, rotation, size, (GlyphKind)kind, int.Parse(fields[6]), label, int.Parse(fields[7]), note, isHidden, isLocked, isGrouped, isReversed, scale, offset, letterSpacing, channelIds);
        }

    /// <summary>
    /// Cuts out the text from the matched code up to just past the next delimiter found from that
    /// point. If the code is absent, the input comes back unchanged.
    /// </summary>
    static string RemoveCode(string input, string searchString)
        {
        int first = input.IndexOf(@"_" + searchString);
        if (first >= 0)
            {
            int end = input.IndexOf(@"_", first);
            if (end >= 0)
                {
                return input.Substring(0, first) + input.Substring(input.IndexOf(@"_", first) + 1);
                }
            }

        return input;
        }

    /// <summary>
    /// Only strings that hold the separator followed by the marker are changed. The marker is
    /// removed everywhere first, and then each regex match becomes the character given by its hex
    /// digits.
    /// </summary>
    static string DecodeEscapes(string ch, string marker)
        {
        if (ch.Contains(@"_" + marker))
            {
            ch = ch.Replace(marker, null);
            return EscapePattern.Replace(ch, delegate (Match m)
            {
                return ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString();
            });
            }

        return ch;
        }

    /// <summary>
    /// Escape decoding runs last, so the characters it produces are not touched again by the
    /// earlier replacements and code removals.
    /// </summary>
    public static string Sanitize(string ch, string marker)
        {
        ch = ch.Replace(@"_", @"""");
        ch = ch.Replace(@"_", @"&");
        ch = ch.Replace(@"_", "\n");

        ch = ch.Replace(@"_", string.Empty).Replace(@"_", string.Empty);
        ch = ch.Replace(@"_", string.Empty);
        ch = ch.Replace(@"_", string.Empty);
        ch = ch.Replace(@"_", string.Empty);

        ch = ch.Replace(@"_", "\\");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = RemoveCode(ch, "_");
        ch = DecodeEscapes(ch, marker);

        return ch;
        }

        #region XML IO

    /// <summary>
    /// Attributes at their default values (Offset 0, Spacing 0, Scale 1, not grouped, no depth) are
    /// passed as null, which XElement leaves out. FromXml then gets the same defaults back from the
    /// constructor. Kind is written both as an integer and as a flag.
    /// </summary>
    public override XElement ToXml(bool withDepth)
        {
        XName name = @"_";
        return new XElement(name,
            new XAttribute(@"_", Position.ToString()),
            new XAttribute(@"_", Rotation.ToString(NumberFormats.Invariant)),
            new XAttribute(@"_", Size.ToString(NumberFormats.Invariant)),
            new XAttribute(@"_", ((int)Kind).ToString()),
            new XAttribute(@"_", (Kind == GlyphKind.hiddenvertical).ToString()),
            new XAttribute(@"_", Note == null ? string.Empty : DrawingLoader.ReplacePattern(Note, "_")),
            new XAttribute(@"_", IsHidden.ToString()),
            new XAttribute(@"_", IsLocked.ToString()),
            new XAttribute(@"_", IsMirrored.ToString()),
            new XAttribute(@"_", Order.ToString()),
            Offset == 0 ? null : new XAttribute(@"_", Offset.ToString(NumberFormats.Invariant)),
            Spacing == 0 ? null : new XAttribute(@"_", Spacing.ToString(NumberFormats.Invariant)),
            Scale == 1 ? null : new XAttribute(@"_", Scale.ToString(NumberFormats.Invariant)),
            IsGrouped ? new XAttribute(@"_", string.Join(@"_", ChannelIds)) : null,
            withDepth ? new XAttribute(@"_", Depth.ToString()) : null,
            new XAttribute(@"_", DrawingLoader.ReplacePattern(Label, @"_"))
        );
        }

    /// <summary>
    /// Depth comes from the caller, not from the element. Position, rotation, size and label are
    /// required; a missing one makes Attribute return null and throws when its Value is read.
    /// </summary>
    internal static Glyph FromXml(XElement element, int depth)
        {
        GlyphKind kind = GlyphKind.baseline;

        // The integer kind is read first. The flag is only a fallback, where true gives baseline
        // and false gives hiddenvertical.
        if (element.Attribute("_") != null)
            {
            kind = (GlyphKind)int.Parse(element.Attribute("_").Value);
            }
        else if (element.Attribute("_") != null)
            {
            kind = bool.Parse(element.Attribute("_").Value) ? GlyphKind.baseline : GlyphKind.hiddenvertical;
            }

        int order = 0;
        if (element.Attribute("_") != null)
            {
            // An unparsable value leaves order at 0.
            int.TryParse(element.Attribute("_").Value, out order);
            }

        // A missing note becomes an empty string, not null.
        Glyph ret = new Glyph(Double2.Parse(element.Attribute("_").Value), float.Parse(element.Attribute("_").Value, NumberFormats.Invariant), float.Parse(element.Attribute("_").Value, NumberFormats.Invariant), kind, order, element.Attribute("_").Value, depth, element.Attribute("_") != null ? element.Attribute("_").Value : string.Empty);

        XAttribute attr = element.Attribute("_");
        if (attr != null)
            {
            // If TryParse fails, the out field is set to false, not left as it was.
            bool.TryParse(attr.Value, out ret.IsHidden);
            }

        attr = element.Attribute("_");
        if (attr != null)
            {
            bool.TryParse(attr.Value, out ret.IsLocked);
            }

        attr = element.Attribute("_");
        if (attr != null)
            {
            bool.TryParse(attr.Value, out ret.IsMirrored);

            }

        // Any attribute that is present marks the glyph as grouped. The ids are split on commas,
        // which matches the join in ToXml when its separator is a comma, and int.Parse throws on
        // any piece that is not a number.
        attr = element.Attribute("_");
        if (attr != null)
            {
            ret.IsGrouped = true;
            ret.ChannelIds = new List<int>();
            string[] matrix = attr.Value.Split(',');
            for (int i = 0; i < matrix.Length; i++)
                {
                ret.ChannelIds.Add(int.Parse(matrix[i]));
                }

            }

        attr = element.Attribute("_");
        if (attr != null)
            {
            // A value that fails to parse sets Offset to 0.
            float.TryParse(attr.Value, NumberStyles.Any, NumberFormats.Invariant,
                out ret.Offset);
            }

        attr = element.Attribute("_");
        if (attr != null)
            {
            float.TryParse(attr.Value, NumberStyles.Any, NumberFormats.Invariant,
                out ret.Spacing);
            }

        // A value that fails to parse sets Scale to 0, not to the constructor's default of 1.
        attr = element.Attribute("_");
        if (attr != null)
            {
            float.TryParse(attr.Value, NumberStyles.Any,
                NumberFormats.Invariant, out ret.Scale);
            }

        return ret;
        }

    #endregion

    }
