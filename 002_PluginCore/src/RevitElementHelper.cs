/*
 * Wraps Revit API calls for saving, mirroring and material lookup, and works out the display
 * colour and transparency of elements, MEP systems and model lines in a view. GetElementOverride
 * looks for a colour first in the element's own overrides, then in the matching view filters, then
 * in the category overrides. At each stage ApplyOverride takes the colour from a visible solid
 * projection fill and records the transparency. ToColorValue then merges a material with such an
 * override into one MaterialAppearance, mixing the two transparencies.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RevitElementHelper
{
    /// <summary>
    /// Black is the fallback colour when neither the override nor the material gives a valid
    /// colour.
    /// </summary>
    private static readonly Autodesk.Revit.DB.Color DefaultColor = new Autodesk.Revit.DB.Color(0, 0, 0);

    public static IEnumerable<string> GetLibraryPaths(Document document) => document.Application.GetLibraryPaths().Keys;

    /// <summary>
    /// The overwrite argument is not read; the save always sets OverwriteExistingFile.
    /// </summary>
    public static void SaveOverwrite(Document document, string path, bool overwrite) => document.SaveAs(path, new SaveAsOptions()
    {
        OverwriteExistingFile = true
    });

    public static bool MirrorFamilyInstance(Document document, FamilyInstance instance, Line axis)
    {
        // The mirror plane uses the line's direction as its normal and passes through the line's
        // origin. The element is mirrored in place, and the method always reports true.
        ElementTransformUtils.MirrorElement(document, instance.Id, Plane.CreateByNormalAndOrigin(axis.Direction, axis.Origin));
        return true;
    }

    public static Autodesk.Revit.DB.Material GetFaceMaterial(Document document, Face face) => document.GetElement(face.MaterialElementId) as Autodesk.Revit.DB.Material;

    public static Autodesk.Revit.DB.Material GetMeshMaterial(Document document, Mesh mesh) => document.GetElement(mesh.MaterialElementId) as Autodesk.Revit.DB.Material;

    public static Autodesk.Revit.DB.Material GetGeometryMaterial(Document document, GeometryObject geometryObject)
    {
        GraphicsStyle graphicsStyle = document.GetElement(geometryObject.GraphicsStyleId) as GraphicsStyle;
        // Only the category of the object's graphics style is consulted, so the result is null
        // when there is no style, no category or no category material.
        Autodesk.Revit.DB.Category category = graphicsStyle != null ? graphicsStyle.GraphicsStyleCategory : null;
        return category != null && category.Material != null ? category.Material : null;
    }

    /// <summary>
    /// SetRaiseWithoutDelay asks Revit to raise the next Idling event without its usual wait.
    /// </summary>
    public static void EnableImmediateIdle(IdlingEventArgs args) => args.SetRaiseWithoutDelay();

    public static ColorOverride GetElementOverride(Document document, View view, List<ParameterFilterElement> filters, Element element)
    {
        try
        {
            ColorOverride initial = null;
            OverrideGraphicSettings elementOverrides = view.GetElementOverrides(element.Id);
            // The element's own overrides come first, and a valid colour there ends the search.
            ColorOverride elementColor = RevitElementHelper.ApplyOverride(document, elementOverrides, initial);
            ColorOverride color = elementColor;
            if (RevitElementHelper.HasValidColor(color))
                return color;
            // The filters are visited in list order. Once a valid colour is found, later filters
            // are skipped.
            foreach (ParameterFilterElement parameterFilterElement in filters)
            {
                if (RevitElementHelper.HasValidColor(color))
                    return color;
                // A filter counts only if it covers the element's category. A filter with no rules
                // then applies to the element unconditionally.
                if (parameterFilterElement.GetCategories().Contains(element.Category.Id))
                {
                    OverrideGraphicSettings filterOverrides = view.GetFilterOverrides(parameterFilterElement.Id);
                    if (parameterFilterElement.GetRules().Count > 0)
                    {
                        foreach (FilterRule filterRule in parameterFilterElement.GetRules())
                        {
                            // Each passing rule applies the filter's overrides again.
                            // ApplyOverride only fills a missing colour, so repeated passes mostly
                            // refresh the transparency.
                            if (filterRule.ElementPasses(element))
                            {
                                if (RevitElementHelper.HasValidColor(color))
                                    return color;
                                color = RevitElementHelper.ApplyOverride(document, filterOverrides, color);
                            }
                        }
                    }
                    else
                        color = RevitElementHelper.ApplyOverride(document, filterOverrides, color);
                }
            }
            if (RevitElementHelper.HasValidColor(color))
                return color;
            OverrideGraphicSettings categoryOverrides = view.GetCategoryOverrides(element.Category.Id);
            // Category overrides are the last stage, and their result is returned whether or not
            // it is valid.
            return color = RevitElementHelper.ApplyOverride(document, categoryOverrides, color);
        }
        catch (Exception ex)
        {
            // Any API failure yields null, just as when no stage produced a colour.
            return null;
        }
    }

    public static ColorOverride GetSystemColor(Document document, MEPSystem system)
    {
        if (system == null)
            return null;
        // Only mechanical system types are read; any other system type gives null.
        Autodesk.Revit.DB.Mechanical.MechanicalSystemType mechanicalSystemType = document.GetElement(system.GetTypeId()) as Autodesk.Revit.DB.Mechanical.MechanicalSystemType;
        if (mechanicalSystemType == null)
            return null;
        ColorOverride systemColor = new ColorOverride();
        systemColor.SetColor(mechanicalSystemType.LineColor);
        return systemColor;
    }

    public static ColorOverride GetModelLineOverride(Document document, View view, ModelLine modelLine)
    {
        // The lookup order is the element override in the view, then the category override in the
        // view, then the category's own line colour.
        OverrideGraphicSettings elementOverrides = view.GetElementOverrides(modelLine.Id);
        if (elementOverrides.ProjectionLineColor != null && elementOverrides.ProjectionLineColor.IsValid)
        {
            ColorOverride elementColor = new ColorOverride();
            elementColor.SetColor(elementOverrides.ProjectionLineColor);
            return elementColor;
        }
        // Reads category overrides using the line's category id.
        OverrideGraphicSettings categoryOverrides = view.GetCategoryOverrides(modelLine.Category.Id);
        if (categoryOverrides.ProjectionLineColor != null && categoryOverrides.ProjectionLineColor.IsValid)
        {
            ColorOverride categoryColor = new ColorOverride();
            categoryColor.SetColor(categoryOverrides.ProjectionLineColor);
            return categoryColor;
        }
        bool? isValid = modelLine.Category?.LineColor?.IsValid;
        if (!isValid.HasValue || !isValid.Value)
            return null;
        ColorOverride lineColor = new ColorOverride();
        lineColor.SetColor(modelLine.Category.LineColor);
        return lineColor;
    }

    private static bool HasVisibleProjectionFill(OverrideGraphicSettings settings)
    {
        return settings.IsValidObject && settings.ProjectionFillColor != null && settings.IsProjectionFillPatternVisible;
    }

    private static ColorOverride ApplyOverride(Document document, OverrideGraphicSettings settings, ColorOverride color)
    {
        // An invalid or missing settings object returns null, which discards any colour passed in.
        if (settings?.IsValidObject != true)
            return null;
        // The fill colour is taken only when the projection fill pattern is visible and the
        // pattern element is a solid fill. Hatched patterns leave the colour unchanged.
        if (RevitElementHelper.HasVisibleProjectionFill(settings) && document.GetElement(settings.ProjectionFillPatternId) is FillPatternElement patternElement && patternElement.GetFillPattern().IsSolidFill)
        {
            if (color == null)
            {
                ColorOverride fillColor = new ColorOverride();
                fillColor.SetColor(settings.ProjectionFillColor);
                color = fillColor;
            }
            else if (color.GetColor() == null)
                color.SetColor(settings.ProjectionFillColor);
        }
        // The transparency is stored through SetColorIndex, creating a colour-less ColorOverride
        // if none exists yet.
        if (settings.Transparency > 0 && color != null)
            color.SetColorIndex(settings.Transparency);
        else if (settings.Transparency > 0)
        {
            ColorOverride transparencyColor = new ColorOverride();
            transparencyColor.SetColorIndex(settings.Transparency);
            color = transparencyColor;
        }
        return color;
    }

    private static bool HasValidColor(ColorOverride color)
    {
        return color != null && color.IsValid();
    }

    public static GeometryExporter.MaterialAppearance ToColorValue(Autodesk.Revit.DB.Material material, ColorOverride colorOverride)
    {
        if (material == null && colorOverride == null)
            return GeometryExporter.MaterialAppearance.Unset;
        // With both sources present, the two transparencies are mixed. Otherwise the single
        // source's value is used.
        int transparency = material != null && colorOverride != null ? CombineTransparency(material.Transparency, colorOverride.GetColorIndex()) : material?.Transparency ?? colorOverride.GetColorIndex();
        Autodesk.Revit.DB.Color color = colorOverride?.GetColor();
        if (null == color)
            color = material?.Color != null && material.Color.IsValid ? material.Color : RevitElementHelper.DefaultColor;
        return !(null != color) ? GeometryExporter.MaterialAppearance.Unset : new GeometryExporter.MaterialAppearance(color.Red, color.Green, color.Blue, transparency);
    }

    /// <summary>
    /// Transparencies are percentages. Each is turned into an opacity, and the opacities are
    /// multiplied. For example, 20 and 50 give opacities 0.8 and 0.5, so the product is 0.4 and the
    /// result is 60.
    /// </summary>
    private static int CombineTransparency(int first, int second)
    {
        double firstOpacity = (double)(100 - first) / 100.0;
        double secondOpacity = (100.0 - (double)second) / 100.0;
        double opacity = firstOpacity * secondOpacity;
        return (int)Math.Round((1.0 - opacity) * 100.0);
    }
}
