using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// What the wizard's pages and the export source read of ModelExporter before an export runs: the
/// session's profile, the document's file name, its base points and its site centre.
/// </summary>
public sealed partial class ModelExporter
{
    internal static FormatProfile Session;

    public static string GetDocumentBaseName(Document doc)
    {
        // Removes the per-user floorplan suffix and "-Backup". Replace drops every occurrence, not
        // only the one at the end, so "Tower-Backup" becomes "Tower".
        var settingname = Path.GetFileNameWithoutExtension(doc.PathName);

        var trimmed = "FloorPlan - " + doc.Application.Username;
        if (settingname.EndsWith(trimmed))
        {
            settingname = settingname.Replace(trimmed, string.Empty);
        }

        if (settingname.EndsWith("-Backup"))
        {
            settingname = settingname.Replace("-Backup", string.Empty);
        }

        return settingname;
    }

    public static string GetDocumentFileName(Document doc)
    {
        var fn = doc.PathName;
        string settingname = Path.GetFileNameWithoutExtension(fn);

        var trimmed = "FloorPlan - " + doc.Application.Username;
        if (settingname.EndsWith(trimmed))
        {
            settingname = settingname.Replace(trimmed, string.Empty);
        }

        if (settingname.EndsWith("-Backup"))
        {
            settingname = settingname.Replace("-Backup", string.Empty);
        }

        // Same trimming as GetDocumentBaseName, but the original extension is kept.
        var ext = Path.GetExtension(fn);

        return settingname + ext;
    }

    #region get project coordinates & shared coordinates

    /// <summary>
    /// Returns a list of exported BasePoint nodes with all relevant attributes set.
    /// </summary>
    /// <param name="doc">Revit project file to extract the Base Point locations from.</param>
    /// <returns>XNodes that can be appended to a xml file. </returns>
    public static List<XElement> CollectBasePointData(Document doc, out Vector3D cameraPosition, out double dir)
    {
        cameraPosition = Vector3D.Zero();
        dir = 0;
        var collector = new FilteredElementCollector(doc);
        var basePointElements = new List<XElement>();
        var basePoints = collector.WhereElementIsNotElementType()
            .WherePasses(new ElementClassFilter(typeof(BasePoint))).OfType<BasePoint>();
        foreach (var bp in basePoints)
        {
            var isShared = bp.IsShared;
            var hasAngle = false;
            var DistX = 0.0;
            var DistZ = 0.0;
            var yawAngle = 0.0;
            var DistY = 0.0;
            String angleSexagesimal = "";
            foreach (Parameter parameter in bp.Parameters)
            {
                var definition = parameter.Definition as InternalDefinition;
                if (definition == null) continue;
                switch (definition.BuiltInParameter)
                {
                    // The east-west distance goes to Z and north-south goes to X, which swaps the
                    // axes from Revit's X/Y into the exported layout with Y as height.
                    case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                        DistZ = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                        DistX = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                        DistY = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                        yawAngle = parameter.AsDouble();
                        angleSexagesimal = parameter.AsString();
                        hasAngle = true;
                        break;
                }
            }

            if (angleSexagesimal != null && angleSexagesimal != String.Empty && yawAngle == 0)
            {
                // A trailing marker is cut off before parsing, and a comma decimal separator
                // becomes a dot so the invariant culture reads it. The angle is only taken from
                // the text when the numeric value came back as zero.
                if (angleSexagesimal.EndsWith(StringResolver.Decode(344070080)))
                {
                    // When the parse fails, yawAngle is left at zero by TryParse, so the base
                    // point still gets exported with no rotation.
                    if (!Double.TryParse(angleSexagesimal.Substring(0, angleSexagesimal.Length - 1).Replace(',', '.'),
                        System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out yawAngle))
                    {
                        System.Windows.Forms.MessageBox.Show("The base point value cannot be read and will be ignored!");
                    }

                    // Converts degrees to radians; for example, 90 becomes about 1.5708.
                    yawAngle = yawAngle * Math.PI / 180;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Invalid angle to north value. It will be ignored!");
                }
            }

            var bbox = bp.get_BoundingBox(null);



            var basePointElement = new XElement("BasePoint");
            var posOnPlane = UnitConversion.FeetToMeters(new XYZ(DistX, DistY, DistZ));
            var pos = new XYZ(0, 0, 0);
            basePointElement.SetAttributeValue("PosOnPlane", UnitConversion.FormatXYZ(posOnPlane));
            basePointElement.SetAttributeValue("YawAngle", yawAngle.ToString("F", System.Globalization.CultureInfo.InvariantCulture));
            if (bbox != null)
            {
                var center = (bbox.Min + bbox.Max) / 2;
                // The centre is reordered as (Y, Z, X) so that the bounding box position uses the
                // same axis order as PosOnPlane.
                pos = UnitConversion.FeetToMeters(new XYZ(center.Y, center.Z, center.X));
                basePointElement.SetAttributeValue("Position", UnitConversion.FormatXYZ(pos));
            }
            basePointElement.SetAttributeValue("IsShared", isShared.ToString());
            basePointElements.Add(basePointElement);
            // Only a base point that is not shared and has a bounding box sets the camera. If
            // several qualify, the last one wins, because each pass overwrites cameraPosition and
            // dir.
            if (isShared || bbox == null) continue;
            // The yaw is negated before it is used for the rotation, and dir stays zero when no
            // angle parameter was found.
            if (hasAngle) dir = -yawAngle;
            cameraPosition = ConversionExtensions.ToVector3D(posOnPlane);
            // Subtracts the rotated bounding-box position from the plane position, then rotates
            // the result by a quarter turn.
            cameraPosition = cameraPosition - AngleMath.RotateAboutY(dir).Transform(ConversionExtensions.ToVector3D(pos));
            cameraPosition = AngleMath.RotateAboutY(Math.PI / 2).Transform(cameraPosition);
        }
        // The quarter turn is added once after the loop. It is added even when no base point set
        // the camera, so the lowest value returned is pi/2.
        dir = dir + Math.PI / 2;
        return basePointElements;
    }

    #region get project cam position
    /// <summary>
    /// Returns the center of the elements found in the document.
    /// </summary>
    /// <param name="doc">The Revit document to "scan" for sitting coordinates.</param>
    /// <returns>The desired point in meters, with its height set to zero.</returns>
    public static Vector3D ComputeSiteCenter(Document doc)
    {
        var selector = new ElementSelector();
        var therealCenter = new List<XYZ>();
        var theaveragecenter = XYZ.Zero;
        //only elements of these categories are used in finding the camspawn
        var safetyFilters = new List<ElementFilter>()
        {
            new ElementCategoryFilter(BuiltInCategory.OST_Walls),
            new ElementCategoryFilter(BuiltInCategory.OST_PipeSegments),
            new ElementCategoryFilter(BuiltInCategory.OST_CableTray),
            new ElementCategoryFilter(BuiltInCategory.OST_Conduit),
            new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves),
            new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves)
        };
        var collector = new FilteredElementCollector(doc).WherePasses(new LogicalOrFilter(safetyFilters));

        try
        {
            // Take(100) caps the work on large models. An exception stops the loop, but the
            // centres collected before it are kept.
            foreach (var elem in collector.Where(DelegateCache.Instance.HasBoundingBox).Take(100))
            {
                var box = elem.get_BoundingBox(null);
                var center = (box.Min + box.Max) / 2;
                therealCenter.Add(center);
                theaveragecenter = theaveragecenter + center;
            }
        }
        catch (Exception e)
        {
            ErrorLogger.GetInstance().Log("Could not get the camspawn position! Trying to find it again with other filters." + e.ToString() + StringResolver.Decode(344073742) + e.StackTrace, null, true, true);
        }

        //checks if the list is not long enough.
        selector.Predicate = DelegateCache.Instance.IsImportableElement;
        // This fallback runs only when the first pass gave nothing. It uses element types that
        // pass IsImportableElement.
        if (therealCenter.Count < 1)
        {
            try
            {
                ErrorLogger.GetInstance().Log("Could not find camspawn with other safety filters as well. Will retry with the elementTypes instead of the elements.", null, false, true);
                //another try with element types instead of elements
                foreach (var elem in new FilteredElementCollector(doc).WhereElementIsElementType().Where(selector.Invoke).Take(100))
                {
                    var box = elem.get_BoundingBox(null);
                    var center = (box.Min + box.Max) / 2;
                    therealCenter.Add(center);
                    theaveragecenter = theaveragecenter + center;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.GetInstance().Log("Could not get the camspawn position! Trying to find it again with other filters." + e.ToString() + StringResolver.Decode(344073742) + e.StackTrace, null, true, true);
            }
        }
        //if the list is still too short, the camspawn cannot be found
        if (therealCenter.Count < 1)
        {
            ErrorLogger.GetInstance().Log("Could not find camspawn with element types as well. Worst case... Upload will be aborted.", null, false, true);
            return Vector3D.Zero();
        }

        //average cam
        theaveragecenter = theaveragecenter / therealCenter.Count;
        {
            var center = ConversionExtensions.ToVector3D(UnitConversion.FeetToMeters(theaveragecenter));
            var theaveragecenterinv = center.YZX;
            // After the YZX swap, Y holds what was Revit's Z, so zeroing it drops the elevation.
            theaveragecenterinv.Y = 0;
            return theaveragecenterinv;
        }


    }
    #endregion
    #endregion
}
