/*
 * Holds one set of numeric measurements together with a label, a code and a unit. It is built
 * either from a label and code or by parsing an XML string. The parsing constructor finds a named
 * child element and reads its version attribute. For versions 2 and 3 it fills every field through
 * the setters and the private Parse helpers, which turn missing or marker attribute values into 0,
 * false or null. Version 2 has no margin, lock, offset or unit attributes and gets fixed values
 * for them. The caller learns the outcome only through notFound, which depends on the label alone.
 */
using System.Xml.Linq;

internal sealed class MeasurementSet
{
    #region Class Data Members

    private double m_length;
    private double m_width;
    private double m_height;
    private double m_depth;
    private double m_weight;
    private double m_density;
    private double m_tolerance;
    private double m_margin;
    private bool m_locked;
    private double m_offset;
    private string m_label;
    private string m_code;
    private Context m_unit;

    #endregion
    #region Constructors

    /// <summary>
    /// Leaves every number at 0 and locked at false. That includes margin, which the version-2
    /// parse sets to 1.
    /// </summary>
    public MeasurementSet(string label, string code)
    {
        SetLabel(label);
        SetCode(code);
    }

    /// <summary>
    /// An empty string sets notFound and returns before any field is set. Null is not caught here
    /// and reaches XElement.Parse, which throws, as it also does for malformed XML. A missing
    /// version attribute throws on .Value, and a non-integer one throws in int.Parse.
    /// </summary>
    public MeasurementSet(string sBox, out bool notFound)
    {
        if (sBox == string.Empty)
        {
            notFound = true;
            return;
        }

        XElement element = XElement.Parse(sBox).Element(StringResolver.Decode(344097403));
        if (element == null)
        {
            notFound = true;
            return;
        }

        int version = int.Parse(element.Attribute(StringResolver.Decode(344097386)).Value);
        if (version == 2)
        {
            SetLength(ParseDouble(element.Attribute(StringResolver.Decode(344097433))?.Value));
            SetWidth(ParseDouble(element.Attribute(StringResolver.Decode(344097415))?.Value));
            SetHeight(ParseDouble(element.Attribute(StringResolver.Decode(344097420))?.Value));
            SetDepth(ParseDouble(element.Attribute(StringResolver.Decode(344097471))?.Value));
            SetWeight(ParseDouble(element.Attribute(StringResolver.Decode(344097450))?.Value));
            SetTolerance(ParseDouble(element.Attribute(StringResolver.Decode(344097494))?.Value));
            SetDensity(ParseDouble(element.Attribute(StringResolver.Decode(344097472))?.Value));
            SetCode(element.Attribute(StringResolver.Decode(344097522))?.Value);
            SetLabel(element.Attribute(StringResolver.Decode(344097513))?.Value);
            SetMargin(1d);
            SetLocked(false);
            SetOffset(0d);
            SetUnit(default(Context));

            // A code or label equal to the decoded marker that the Parse helpers treat as empty
            // becomes null, so HasData and the notFound test see it as absent.
            if (GetCode() == StringResolver.Decode(344112424))
            {
                SetCode(null);
            }
            if (GetLabel() == StringResolver.Decode(344112424))
            {
                SetLabel(null);
            }
        }

        // A version other than 2 or 3 skips both blocks, which leaves the label null and so ends
        // with notFound true.
        if (version == 3)
        {
            SetLength(ParseDouble(element.Attribute(StringResolver.Decode(344097433))?.Value));
            SetWidth(ParseDouble(element.Attribute(StringResolver.Decode(344097415))?.Value));
            SetHeight(ParseDouble(element.Attribute(StringResolver.Decode(344097420))?.Value));
            SetDepth(ParseDouble(element.Attribute(StringResolver.Decode(344097471))?.Value));
            SetWeight(ParseDouble(element.Attribute(StringResolver.Decode(344097450))?.Value));
            SetTolerance(ParseDouble(element.Attribute(StringResolver.Decode(344097494))?.Value));
            SetDensity(ParseDouble(element.Attribute(StringResolver.Decode(344097472))?.Value));
            SetCode(element.Attribute(StringResolver.Decode(344097522))?.Value);
            SetLabel(element.Attribute(StringResolver.Decode(344097513))?.Value);
            SetMargin(ParseDouble(element.Attribute(StringResolver.Decode(344108421))?.Value));
            SetLocked(ParseBool(element.Attribute(StringResolver.Decode(344097030))?.Value));
            SetOffset(ParseDouble(element.Attribute(StringResolver.Decode(344097077))?.Value));
            // A missing or marker unit attribute gives 0 before the cast to Context.
            SetUnit((Context) ParseInt(element.Attribute(StringResolver.Decode(344097062))?.Value));

            if (GetCode() == StringResolver.Decode(344112424))
            {
                SetCode(null);
            }
            if (GetLabel() == StringResolver.Decode(344112424))
            {
                SetLabel(null);
            }
        }
        // Only the label decides here. A record with every size but no label attribute still
        // reports notFound, and one with a label but no sizes does not.
        notFound = GetLabel() == null;

    }

    #endregion

    #region Methods

    public double GetLength()
    {
        return m_length;
    }

    public void SetLength(double value)
    {
        m_length = value;
    }

    public double GetWidth()
    {
        return m_width;
    }

    public void SetWidth(double value)
    {
        m_width = value;
    }

    public double GetHeight()
    {
        return m_height;
    }

    public void SetHeight(double value)
    {
        m_height = value;
    }

    public double GetDepth()
    {
        return m_depth;
    }

    public void SetDepth(double value)
    {
        m_depth = value;
    }

    public double GetWeight()
    {
        return m_weight;
    }

    public void SetWeight(double value)
    {
        m_weight = value;
    }

    public double GetDensity()
    {
        return m_density;
    }

    public void SetDensity(double value)
    {
        m_density = value;
    }

    public double GetTolerance()
    {
        return m_tolerance;
    }

    public void SetTolerance(double value)
    {
        m_tolerance = value;
    }

    public double GetMargin()
    {
        return m_margin;
    }

    public void SetMargin(double value)
    {
        m_margin = value;
    }

    public bool IsLocked()
    {
        return m_locked;
    }

    public void SetLocked(bool value)
    {
        m_locked = value;
    }

    public double GetOffset()
    {
        return m_offset;
    }

    public void SetOffset(double value)
    {
        m_offset = value;
    }

    public string GetLabel()
    {
        return m_label;
    }

    public void SetLabel(string value)
    {
        m_label = value;
    }

    public string GetCode()
    {
        return m_code;
    }

    public void SetCode(string value)
    {
        m_code = value;
    }

    public Context GetUnit()
    {
        return m_unit;
    }

    public void SetUnit(Context value)
    {
        m_unit = value;
    }

    public Double2 GetLengthWidth()
    {
        return new Double2(GetLength(), GetWidth());
    }

    public Double2 GetHeightDepth()
    {
        return new Double2(GetHeight(), GetDepth());
    }

    /// <summary>
    /// Pairs tolerance with density; the weight field is not part of the result.
    /// </summary>
    public Double2 GetWeightDensity()
    {
        return new Double2(GetTolerance(), GetDensity());
    }

    /// <summary>
    /// Any non-null code counts as data. Otherwise height, depth and length must all be non-zero,
    /// and width is not checked. Example: no code with length 2, height 3 and depth 0 gives false.
    /// </summary>
    public bool HasData()
    {
        if (GetCode() != null)
        {
            return true;
        }

        return GetHeight() != 0d && GetDepth() != 0d && GetLength() != 0d;
    }

    public bool IsLabelEmpty()
    {
        return string.IsNullOrEmpty(GetLabel());
    }

    /// <summary>
    /// The three Parse helpers share one rule: null, empty or the marker string gives the default.
    /// Anything else must parse, or a FormatException escapes to the constructor.
    /// </summary>
    private static int ParseInt(string strLine)
    {
        if (string.IsNullOrEmpty(strLine) || strLine == StringResolver.Decode(344112424))
        {
            return 0;
        }
        return int.Parse(strLine);
    }

    private static double ParseDouble(string strLine)
    {
        if (string.IsNullOrEmpty(strLine) || strLine == StringResolver.Decode(344112424))
        {
            return 0;
        }
        // Invariant culture makes a stored 1.5 read as 1.5 whatever the machine's locale.
        // ParseInt, by contrast, uses int.Parse with the current culture.
        return double.Parse(strLine, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static bool ParseBool(string strLine)
    {
        if (string.IsNullOrEmpty(strLine) || strLine == StringResolver.Decode(344112424))
        {
            return false;
        }
        // bool.Parse accepts True or False in any letter case, with surrounding spaces.
        return bool.Parse(strLine);
    }
    #endregion
}
