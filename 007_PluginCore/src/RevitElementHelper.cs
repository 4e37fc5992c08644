/*
 * Reads colour, material and transparency information from Revit elements and views, plus a few
 * document and event helpers. ResolveGraphicOverrides walks element, filter and category overrides
 * in that order, stopping once a colour is found. It folds each level into one accumulated object
 * through MergeGraphicOverride. ToArgb then blends that result with a material to produce a colour
 * with transparency, using CombineTransparency when both give a transparency. GetSystemColor and
 * GetLineColor build the same kind of result from MEP system types and model-line settings.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RevitElementHelper
{
	/// <summary>
	/// Black fallback used by ToArgb when there is no override colour and no valid material colour.
	/// </summary>
	private static readonly Autodesk.Revit.DB.Color DefaultColor = new Autodesk.Revit.DB.Color(0, 0, 0);

	/// <summary>
	/// Returns only the keys of the application's library-path dictionary, not its values.
	/// </summary>
	public static IEnumerable<string> GetLibraryPaths(Document doc) => doc.Application.GetLibraryPaths().Keys;

	public static void SaveCopy(Document doc, string path, bool overwrite) => doc.SaveAs(path, new SaveAsOptions()
	{
	    OverwriteExistingFile = true
	});

	/// <summary>
	/// Revit needs an open transaction for document changes, so the caller must hold one; true is
	/// returned whenever MirrorElement does not throw.
	/// </summary>
	public static bool MirrorInstance(
	  Document doc,
	  FamilyInstance newInstance,
	  Line mirrorLine)
	{
	    // The mirror plane takes the line's direction as its normal and passes through the line's
	    // origin, so it is perpendicular to the line.
	    ElementTransformUtils.MirrorElement(doc, newInstance.Id, Plane.CreateByNormalAndOrigin(mirrorLine.Direction, mirrorLine.Origin));
	    return true;
	}

            public static Material GetFaceMaterial(Document doc, Face face) => doc.GetElement(face.MaterialElementId) as Material;

            public static Material GetMeshMaterial(Document doc, Mesh mesh) => doc.GetElement(mesh.MaterialElementId) as Material;

            /// <summary>
            /// Follows graphics style, then its category, then the category material, returning
            /// null at the first missing link.
            /// </summary>
            public static Material GetGeometryMaterial(Document doc, GeometryObject geometry)
            {
                GraphicsStyle graphicsStyle = doc.GetElement(geometry.GraphicsStyleId) as GraphicsStyle;
                if (graphicsStyle == null)
                    return null;
                Category graphicsStyleCategory = graphicsStyle.GraphicsStyleCategory;
                if (graphicsStyleCategory == null)
                    return null;
                return graphicsStyleCategory.Material != null ? graphicsStyleCategory.Material : null;
            }

            public static void RequestImmediateRaise(IdlingEventArgs e) => e.SetRaiseWithoutDelay();

            /// <summary>
            /// Precedence is element overrides, then matching view filters, then category
            /// overrides; the first level that yields a visible surface colour wins. Any exception,
            /// including one from an element with no category, makes the whole call return null.
            /// </summary>
            public static go ResolveGraphicOverrides(
              Document doc,
              View view,
              List<ParameterFilterElement> overridingFilters,
              Element element)
            {
                try
                {
                    go overridesForElement = null;
                    OverrideGraphicSettings elementOverrides = view.GetElementOverrides(element.Id);
                    go graphicsOverridesInteraction = MergeGraphicOverride(doc, elementOverrides, overridesForElement);
                    if (GraphicsOverridesInteractionHasColorDefined(graphicsOverridesInteraction))
                        return graphicsOverridesInteraction;
                    foreach (ParameterFilterElement overridingFilter in overridingFilters)
                    {
                        if (GraphicsOverridesInteractionHasColorDefined(graphicsOverridesInteraction))
                            return graphicsOverridesInteraction;
                        // A filter applies only when its categories include the element's category
                        // and its rule either passes the element or is absent.
                        if (overridingFilter.GetCategories().Contains(element.Category.Id))
                        {
                            OverrideGraphicSettings filterOverrides = view.GetFilterOverrides(overridingFilter.Id);
                            ElementFilter elementFilter = overridingFilter.GetElementFilter();
                            if (elementFilter != null && elementFilter.PassesFilter(element) || elementFilter == null)
                                graphicsOverridesInteraction = MergeGraphicOverride(doc, filterOverrides, graphicsOverridesInteraction);
                        }
                    }
                    if (GraphicsOverridesInteractionHasColorDefined(graphicsOverridesInteraction))
                        return graphicsOverridesInteraction;
                    // The category level is merged last, so it only adds to what element and
                    // filter overrides left unset.
                    elementOverrides = view.GetCategoryOverrides(element.Category.Id);
                    return MergeGraphicOverride(doc, elementOverrides, graphicsOverridesInteraction);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Only MechanicalSystemType types yield a colour; a null system or any other type
            /// returns null.
            /// </summary>
            public static go GetSystemColor(Document doc, MEPSystem sys)
            {
                if (sys == null)
                    return null;
                Autodesk.Revit.DB.Mechanical.MechanicalSystemType element = doc.GetElement(sys.GetTypeId()) as Autodesk.Revit.DB.Mechanical.MechanicalSystemType;
                if (element == null)
                    return null;
                go overridesForMepSystem = new go();
                overridesForMepSystem.cpj(element.LineColor);
                return overridesForMepSystem;
            }

            /// <summary>
            /// Takes the first valid projection line colour from element overrides, then category
            /// overrides in the view, then the category's own line colour. If none is valid, it
            /// returns null.
            /// </summary>
            public static go GetLineColor(Document doc, View view, ModelLine modelLine)
            {
                OverrideGraphicSettings elementOverrides = view.GetElementOverrides(modelLine.Id);
                if (elementOverrides.ProjectionLineColor != null && elementOverrides.ProjectionLineColor.IsValid)
                {
                    go overridesForModelLine = new go();
                    overridesForModelLine.cpj(elementOverrides.ProjectionLineColor);
                    return overridesForModelLine;
                }
                OverrideGraphicSettings categoryOverrides = modelLine.Category != null ? view.GetCategoryOverrides(modelLine.Category.Id) : null;
                if (categoryOverrides?.ProjectionLineColor != null && categoryOverrides.ProjectionLineColor.IsValid)
                {
                    go overridesForModelLine = new go();
                    overridesForModelLine.cpj(categoryOverrides.ProjectionLineColor);
                    return overridesForModelLine;
                }
                bool? isValid = modelLine.Category?.LineColor?.IsValid;
                if (!isValid.HasValue || !isValid.Value)
                    return null;
                go overridesForModelLine1 = new go();
                overridesForModelLine1.cpj(modelLine.Category.LineColor);
                return overridesForModelLine1;
            }

            /// <summary>
            /// True when either surface pattern has a valid colour and is visible on a still-valid
            /// settings object.
            /// </summary>
            private static bool GraphicsOverridesInteractionHasColorDefined(
              OverrideGraphicSettings ogs)
            {
                return ogs.SurfaceForegroundPatternColor.IsValid && ogs.IsSurfaceForegroundPatternVisible && ogs.IsValidObject || ogs.SurfaceBackgroundPatternColor.IsValid && ogs.IsSurfaceBackgroundPatternVisible && ogs.IsValidObject;
            }

            /// <summary>
            /// Folds one level of override settings into the accumulated result and returns it. A
            /// null or invalid settings object yields null even when a result was passed in.
            /// </summary>
            private static go MergeGraphicOverride(
              Document doc,
              OverrideGraphicSettings overrideGraphicSettings,
              go graphicsOverridesInteraction)
            {
                if (overrideGraphicSettings?.IsValidObject != true)
                    return null;
                if (GraphicsOverridesInteractionHasColorDefined(overrideGraphicSettings))
                {
                    // Foreground is tried before background. Colour is taken from a pattern only
                    // when that pattern is solid, and an existing result gets one only when its
                    // cpi() is null, so the first colour found is kept.
                    FillPatternElement element2 = doc.GetElement(overrideGraphicSettings.SurfaceForegroundPatternId) as FillPatternElement;
                    if (element2 != null && element2.GetFillPattern().IsSolidFill)
                    {
                        if (graphicsOverridesInteraction == null)
                        {
                            go overridesInteraction = new go();
                            overridesInteraction.cpj(overrideGraphicSettings.SurfaceForegroundPatternColor);
                            graphicsOverridesInteraction = overridesInteraction;
                        }
                        else if (graphicsOverridesInteraction.cpi() == null)
                            graphicsOverridesInteraction.cpj(overrideGraphicSettings.SurfaceForegroundPatternColor);
                    }
                    FillPatternElement element3 = doc.GetElement(overrideGraphicSettings.SurfaceBackgroundPatternId) as FillPatternElement;
                    if (element3 != null && element3.GetFillPattern().IsSolidFill)
                    {
                        if (graphicsOverridesInteraction == null)
                        {
                            go overridesInteraction = new go();
                            overridesInteraction.cpj(overrideGraphicSettings.SurfaceBackgroundPatternColor);
                            graphicsOverridesInteraction = overridesInteraction;
                        }
                        else if (graphicsOverridesInteraction.cpi() == null)
                            graphicsOverridesInteraction.cpj(overrideGraphicSettings.SurfaceBackgroundPatternColor);
                    }
                    // When no solid pattern supplied a colour, falls back to the valid foreground
                    // colour, or else the background one. The enclosing check guarantees one of
                    // them is valid.
                    if (graphicsOverridesInteraction == null && overrideGraphicSettings != null)
                    {
                        Autodesk.Revit.DB.Color color1 = null;
                        if (overrideGraphicSettings.SurfaceForegroundPatternColor.IsValid)
                            color1 = overrideGraphicSettings.SurfaceForegroundPatternColor;
                        else if (overrideGraphicSettings.SurfaceBackgroundPatternColor.IsValid)
                            color1 = overrideGraphicSettings.SurfaceBackgroundPatternColor;
                        go overridesInteraction = new go();
                        overridesInteraction.cpj(color1);
                        graphicsOverridesInteraction = overridesInteraction;
                    }
                }
                // A positive transparency is applied whether or not a colour was found, so a
                // result can carry transparency alone.
                if (overrideGraphicSettings.Transparency > 0 && graphicsOverridesInteraction != null)
                    graphicsOverridesInteraction.cph(overrideGraphicSettings.Transparency);
                else if (overrideGraphicSettings.Transparency > 0)
                {
                    go overridesInteraction = new go();
                    overridesInteraction.cph(overrideGraphicSettings.Transparency);
                    graphicsOverridesInteraction = overridesInteraction;
                }
                return graphicsOverridesInteraction;
            }

            private static bool GraphicsOverridesInteractionHasColorDefined(
              go graphicsOverridesInteraction)
            {
                return graphicsOverridesInteraction != null && graphicsOverridesInteraction.cpl();
            }

            /// <summary>
            /// Returns kdv when both inputs are null. Colour comes from the override, then a valid
            /// material colour, then black. Transparency is combined when both inputs are present,
            /// otherwise taken from whichever exists.
            /// </summary>
            public static aoy.apk ToArgb(
              Material material,
              go graphicsOverridesInteraction)
            {
                if (material == null && graphicsOverridesInteraction == null)
                    return aoy.apk.kdv;
                int graphicsTransparency;
                if (material != null && graphicsOverridesInteraction != null)
                    graphicsTransparency = CombineTransparency(material.Transparency, graphicsOverridesInteraction.cpg());
                else
                    graphicsTransparency = material != null ? material.Transparency : graphicsOverridesInteraction.cpg();
                Autodesk.Revit.DB.Color firstColor = graphicsOverridesInteraction?.cpi();
                if (firstColor == null)
                    firstColor = material?.Color == null || !material.Color.IsValid ? DefaultColor : material.Color;
                Autodesk.Revit.DB.Color color = firstColor;
                return color != null ? new aoy.apk(color.Red, color.Green, color.Blue, graphicsTransparency) : aoy.apk.kdv;
            }

            /// <summary>
            /// Multiplies opacities: 50 and 20 give 0.5 × 0.8 = 0.4 opacity, which rounds to 60.
            /// </summary>
            private static int CombineTransparency(int firstTransparency, int secondTransparency)
            {
                double firstOpacity = (100 - firstTransparency) / 100d;
                double secondOpacity = (100 - secondTransparency) / 100d;
                double combinedOpacity = firstOpacity * secondOpacity;
                return (int)Math.Round((1d - combinedOpacity) * 100d);
            }
}
