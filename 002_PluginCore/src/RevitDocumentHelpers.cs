using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB;

public static partial class RevitDocumentHelpers
{
    public static bool HasMatchingViewType(Document document, bool includeSheets, bool includeSchedules)
    {
        List<ViewType> list = new List<ViewType>();
        if (includeSchedules) // List Schedules
        {
            list.AddRange(ScheduleViewTypes);
        }
        if (includeSheets)
        {
            list.Add(ViewType.DrawingSheet);
        }
        return list.Any(v => IsViewType(document, v));
    }

    /// <summary>
    /// Whether the document holds a view of the given type.
    /// </summary>
    private static bool IsViewType(Document document, ViewType viewType)
    {
        return new FilteredElementCollector(document).OfClass(typeof(View)).Cast<View>().Any(v => v.ViewType == viewType);
    }

    /// <summary>
    /// Retrieves all view elements used in a document with optional filtering on ViewType
    /// </summary>
    /// <typeparam name="T">Type extending from View</typeparam>
    /// <param name="document">Revit Document</param>
    /// <param name="viewType">View type enum, if left blank all views are retrieved</param>
    /// <returns>List of View elements</returns>
    public static List<T> GetPrintableViews<T>(Document document, ViewType? viewType = null) where T : View
    {
        List<T> list = new List<T>();
        using (IEnumerator<Element> enumerator = new FilteredElementCollector(document).OfClass(typeof(View)).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Element element = enumerator.Current;
                if (element is T view)
                {
                    // Templates and views that cannot be printed are skipped. A null viewType
                    // keeps every printable view of type T.
                    if ((viewType == null || view.ViewType == viewType.Value) && view.CanBePrinted && !view.IsTemplate)
                    {
                        list.Add(view);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Retrieves all view elements used in a document with optional filtering using an array of Viewtypes
    /// </summary>
    /// <typeparam name="T">Type extending from View</typeparam>
    /// <param name="document">Revit Document</param>
    /// <param name="viewTypes">Array of view types</param>
    /// <returns>List of View elements</returns>
    public static List<T> GetPrintableViews<T>(Document document, ViewType[] viewTypes) where T : View
    {
        List<T> list = new List<T>();
        using (IEnumerator<Element> enumerator = new FilteredElementCollector(document).OfClass(typeof(View)).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is T view)
                {
                    // This repeats the 'is T' check made above.
                    if (view is T t && viewTypes.Contains(t.ViewType) && t.CanBePrinted && !t.IsTemplate)
                    {
                        list.Add(t);
                    }
                }
            }
        }
        return list;
    }

    public static View GetActiveView(Document document)
    {
        return document.ActiveView;
    }

    /// <summary>
    /// Extracts the names of all parameters that have a value in the passed Revit Views, together with the names of all parameters bound in the document
    /// </summary>
    /// <param name="views">Collection of Revit Views</param>
    /// <param name="excludeBuiltIn">Leave out built-in integer parameters</param>
    /// <param name="excludeReadOnly">Leave out read-only parameters</param>
    /// <returns>Sorted collection of unique parameter names</returns>
    public static List<string> GetParameterNames(IEnumerable<View> views, bool excludeBuiltIn, bool excludeReadOnly, bool excludePlaceholders)
    {
        HashSet<string> hashSet = new HashSet<string>();
        foreach (View view in views)
        {
            foreach (object obj in view.ParametersMap)
            {
                Parameter parameter = (Parameter)obj;
                if (!excludeReadOnly || !parameter.IsReadOnly)
                {
                    // Parameters with an empty display string are left out. A null display string
                    // does not equal Empty, so those parameters stay in.
                    if (!(parameter.AsValueString() == string.Empty))
                    {
                        StorageType storageType = parameter.StorageType;
                        // Only string, element-id and integer parameters are counted; double
                        // parameters are never listed.
                        if (storageType != StorageType.Integer)
                        {
                            if (storageType == StorageType.String || storageType == StorageType.ElementId)
                            {
                                hashSet.Add(parameter.Definition.Name);
                            }
                        }
                        else if (!(parameter.Definition is InternalDefinition & excludeBuiltIn))
                        {
                            hashSet.Add(parameter.Definition.Name);
                        }
                    }
                }
            }
        }
        // Bound names are taken from the first view's document only, so all views are expected to
        // come from one document. Count enumerates the sequence once more.
        if (views.Count<View>() > 0)
        {
            hashSet.UnionWith(GetBoundParameterNames(views.First<View>().Document));
        }
        List<string> list = hashSet.ToList<string>();
        list.Sort();
        return list;
    }

    public static List<string> GetViewDisciplines(List<View> views)
    {
        HashSet<string> hashSet = new HashSet<string>();
        foreach (View view in views)
        {
            try
            {
                // Sheets and plain View instances are skipped. Discipline throws
                // InvalidOperationException on views without it, and the catch skips those views.
                if (!(view is ViewSheet) && view.GetType() != typeof(View))
                {
                    hashSet.Add(view.Discipline.ToString());
                }
            }
            catch (global::Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }
        }
        List<string> list = hashSet.ToList<string>();
        list.Sort();
        return list;
    }

    public static List<ViewSheetSet> GetViewSheetSets(Document document)
    {
        List<ViewSheetSet> list = new List<ViewSheetSet>();
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        foreach (ViewSheetSet viewSheetSet in filteredElementCollector.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(ViewSheetSet))).OfType<ViewSheetSet>())
        {
            list.Add(viewSheetSet);
        }
        return list;
    }

    public static List<Document> GetLinkedDocuments(Document document)
    {
        List<Document> list = new List<Document>();
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        foreach (RevitLinkType revitLinkType in filteredElementCollector.OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(RevitLinkType)).ToElements())
        {
            foreach (Document openDocument in document.Application.Documents)
            {
                // Links are matched to open documents by title, so one link can match several open
                // documents with the same title, and unloaded links match none.
                if (openDocument.Title.Equals(revitLinkType.Name))
                {
                    list.Add(openDocument);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Retrieves the family of an element instance, or else its type element
    /// </summary>
    /// <param name="element">Element Instance</param>
    /// <param name="document">Document holding the element</param>
    /// <returns>Family or Element Type</returns>
    public static Element GetFamily(Element element, Document document)
    {
        FamilyInstance famInst;
        if ((famInst = (element as FamilyInstance)) != null)
        {
            // For family instances the family is returned, not the symbol; other elements return
            // their type element, or null when they have none.
            return famInst.Symbol.Family;
        }
        return GetElementType(element, document);
    }

    public static ElementType GetElementType(Element element, Document document)
    {
        if (element is ElementType)
        {
            return element as ElementType;
        }
        return document.GetElement(element.GetTypeId()) as ElementType;
    }

    public static Parameter FindProjectParameter(Document document, string name)
    {
        if (document.ProjectInformation == null)
        {
            return null;
        }
        ParameterMap parametersMap = document.ProjectInformation.ParametersMap;
        if (parametersMap.Contains(name))
        {
            return document.ProjectInformation.ParametersMap[name];
        }
        return null;
    }

    public static FormatOptions GetFormatOptions(Parameter parameter)
    {
        Units displayUnits = ModelExporter.DisplayUnits;
        FormatOptions formatOptions = displayUnits.GetFormatOptions(parameter.Definition.UnitType);
        // Digit grouping is turned off so that thousands separators do not break the numeric trim
        // or later parsing.
        formatOptions.UseDigitGrouping = false;
        return formatOptions;
    }

    public static string SanitizeXmlText(string text)
    {
        if (text == null)
        {
            return null;
        }
        text = text.Replace(StringResolver.Decode(344073356), string.Empty).Replace(StringResolver.Decode(344085212), string.Empty);
        // Characters that are not valid in XML are stripped; valid surrogate pairs are kept.
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (XmlConvert.IsXmlChar(c))
            {
                sb.Append(c);
            }
            else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], c))
            {
                sb.Append(c).Append(text[i + 1]);
                i++;
            }
        }
        return sb.ToString();
    }

    public static bool IsUnitBasedType(Parameter parameter)
    {
        ParameterType parameterType = parameter.Definition.ParameterType;
        // Treats three ranges as unit based: Number through Angle, Force through Moment, and every
        // enum value above 100. Any other double parameter is written as a raw invariant number.
        return (parameterType >= ParameterType.Number && parameterType <= ParameterType.Angle) || (parameterType >= ParameterType.Force && parameterType <= ParameterType.Moment) || 100 < (int)parameterType;
    }

    /// <summary>
    /// Extracts the parameter value out regardless of parameter type. Almost like the AsValueString() but with less localization and more formatting for double parameters.
    /// </summary>
    /// <param name="parameter">Parameter</param>
    /// <param name="document">Document for translating ElementId to element</param>
    /// <returns>Parameter value as a string</returns>
    public static string GetParameterDisplayValue(Parameter parameter, Document document)
    {
        if (parameter == null)
        {
            return null;
        }
        StorageType storageType = parameter.StorageType;
        string result;
        switch (storageType)
        {
            case StorageType.String:
                // Some string parameters return null from AsValueString, so the raw string is read
                // instead.
                result = parameter.AsValueString();
                if (result == null)
                {
                    result = parameter.AsString();
                }
                break;
            case StorageType.Integer:
                // Built-in integer parameters often stand for enum or yes/no values, so the
                // display string is used; other integers are written as plain numbers.
                if (parameter.Definition is InternalDefinition)
                {
                    result = parameter.AsValueString();
                }
                else
                {
                    result = parameter.AsInteger().ToString();
                }
                break;
            case StorageType.Double:
                {
                    string formatted = string.Empty;
                    if (!IsUnitBasedType(parameter))
                    {
                        result = parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        DisplayUnitType displayUnitType = parameter.DisplayUnitType;
                        // Metric length, area and volume are formatted here with a 0.001 rounding
                        // and no digit grouping, so 12.3456 m becomes "12.346". Any other display
                        // unit leaves text empty and falls through to the document's format
                        // options below.
                        if (displayUnitType == DisplayUnitType.DUT_METERS || displayUnitType == DisplayUnitType.DUT_SQUARE_METERS || displayUnitType == DisplayUnitType.DUT_CUBIC_METERS)
                        {
                            formatted = parameter.AsValueString(new FormatOptions(parameter.DisplayUnitType, 0.001)
                            {
                                UseDefault = false,
                                UseDigitGrouping = false
                            });
                        }
                        // Only the non-metric path runs the formatter and the numeric trim; the
                        // metric result is used as it stands.
                        if (formatted == string.Empty)
                        {
                            try
                            {
                                formatted = parameter.AsValueString(GetFormatOptions(parameter));
                            }
                            catch (Exception)
                            {
                                formatted = parameter.AsValueString();
                            }
                            if (!string.IsNullOrEmpty(formatted))
                            {
                                // Find where the number starts: the first digit, '.' or ',' in the
                                // formatted text. A leading sign or unit prefix before it is
                                // dropped.
                                int start = formatted.IndexOfAny(NumericCharacters);
                                int end = start;
                                // Extend the span over digits and the separators used by
                                // feet-inch, fraction, slope and signed formats, stopping at the
                                // first other character, so a trailing unit symbol is cut off. For
                                // example "12.500 m²" becomes "12.500".
                                while (end < formatted.Length)
                                {
                                    char c = formatted[end];
                                    if ((c < '0' || c > '9') && c != '.' && c != ',' && c != '"' && c != '/' && c != ' ' && c != '-' && c != '\'' && c != '+' && c != ':')
                                    {
                                        break;
                                    }
                                    end++;
                                }
                                // If no numeric character was found, start is -1 and the text is
                                // kept unchanged. When a span exists, end is never below start, so
                                // the length passed to Substring is zero or more.
                                if (start >= 0 && start <= end)
                                {
                                    formatted = formatted.Substring(start, end - start).Trim();
                                }
                            }
                        }
                        // If formatting produced nothing, the raw internal double is written with
                        // the invariant culture, so the decimal separator is always '.'.
                        if (string.IsNullOrEmpty(formatted))
                        {
                            result = parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            result = formatted;
                        }
                    }
                    break;
                }
            case StorageType.ElementId:
                {
                    Element element = document.GetElement(parameter.AsElementId());
                    if (element != null)
                    {
                        // Returns null when the id is invalid or the element is not in this
                        // document.
                        return element.Name;
                    }
                    return null;
                }
            case StorageType.None:
            default:
                result = null;
                break;
        }
        return result;
    }

    private static Definition CreateSharedParameter(Document document, global::Autodesk.Revit.UI.UIApplication uiApplication, string name, ParameterType parameterType, bool visible, CategorySet categories, BuiltInParameterGroup parameterGroup, string groupName, bool useSharedParameterFile, bool isInstance, Guid guid)
    {
        DefinitionGroup definitionGroup;
        if (useSharedParameterFile)
        {
            definitionGroup = uiApplication.Application.OpenSharedParameterFile().Groups[groupName];
            if (definitionGroup == null)
            {
                definitionGroup = uiApplication.Application.OpenSharedParameterFile().Groups.Create(groupName);
            }
        }
        else
        {
            string sharedParametersFilename = uiApplication.Application.SharedParametersFilename;
            string tempFileName = AppPaths.CreateTempFile() + StringResolver.Decode(344085188);
            // Creating an empty file here lets OpenSharedParameterFile open it. If the file
            // already exists, it is truncated.
            File.Create(tempFileName).Dispose();
            uiApplication.Application.SharedParametersFilename = tempFileName;
            definitionGroup = uiApplication.Application.OpenSharedParameterFile().Groups[groupName];
            if (definitionGroup == null)
            {
                definitionGroup = uiApplication.Application.OpenSharedParameterFile().Groups.Create(groupName);
            }
            uiApplication.Application.SharedParametersFilename = sharedParametersFilename;
            // The definition keeps working after its file is deleted, because it is inserted into
            // the document's bindings below.
            File.Delete(tempFileName);
        }
        ExternalDefinitionCreationOptions externalDefinitionCreationOptions = new ExternalDefinitionCreationOptions(name, parameterType)
        {
            Visible = visible
        };
        // An empty GUID lets the API generate a new one; any other value pins the shared
        // parameter's identity.
        if (guid != Guid.Empty)
        {
            externalDefinitionCreationOptions.GUID = guid;
        }
        ExternalDefinition externalDefinition = definitionGroup.Definitions.Create(externalDefinitionCreationOptions) as ExternalDefinition;
        Binding binding;
        if (isInstance)
        {
            binding = uiApplication.Application.Create.NewInstanceBinding(categories);
        }
        else
        {
            binding = uiApplication.Application.Create.NewTypeBinding(categories);
        }
        // Insert returns false without throwing when the definition is already bound, so the
        // binding may not be applied in that case.
        document.ParameterBindings.Insert(externalDefinition, binding, parameterGroup);
        return externalDefinition;
    }

    /// <summary>
    /// Finds a bound parameter definition by name and type
    /// </summary>
    /// <param name="document">Document for parameter</param>
    /// <param name="name">Name of the parameter</param>
    /// <param name="parameterType">Type of the Parameter</param>
    /// <returns>Parameter Definition or null</returns>
    public static Definition FindDefinition(Document document, string name, ParameterType parameterType)
    {
        Definition definition = null;
        DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
        while (definitionBindingMapIterator.MoveNext())
        {
            Definition boundDefinition = definitionBindingMapIterator.Key;
            ElementBinding elementBinding = (ElementBinding)definitionBindingMapIterator.Current;
            // Internal definitions left over from deleted parameters can be invalid, and reading
            // them would throw, so they are skipped.
            if (!(boundDefinition is InternalDefinition) || (boundDefinition as InternalDefinition).IsValidObject)
            {
                // Does not stop at the first match, so the last matching binding in iteration
                // order wins.
                if (name == boundDefinition.Name && parameterType == boundDefinition.ParameterType)
                {
                    definition = boundDefinition;
                }
            }
        }
        return definition;
    }

    /// <summary>
    /// Get or make a shared parameter bound to a Revit Category
    /// </summary>
    /// <param name="document">Document for parameter</param>
    /// <param name="name">Name of the parameter</param>
    /// <param name="parameterType">Type of the Parameter</param>
    /// <param name="visible">If a newly created parameter is visible</param>
    /// <param name="isInstance">If the parameter is bound to instances and allowed to vary between groups</param>
    /// <param name="useSharedParameterFile">If the definition is created in the current shared parameter file instead of a temporary one</param>
    /// <param name="category">Category to add the parameter to</param>
    /// <param name="guid">GUID to specify the parameter by</param>
    /// <returns>Parameter Definition</returns>
    public static Definition GetOrCreateParameterDefinition(Document document, string name, ParameterType parameterType, bool visible, bool isInstance, bool useSharedParameterFile, BuiltInCategory category, Guid guid)
    {
        return GetOrCreateParameterDefinition(
            document,
            name,
            parameterType,
            visible,
            isInstance,
            useSharedParameterFile,
            document.Settings.Categories[category],
            guid);
    }

    /// <summary>
    /// Get or make a shared parameter bound to a Revit Category
    /// </summary>
    /// <param name="document">Document for parameter</param>
    /// <param name="name">Name of the parameter</param>
    /// <param name="parameterType">Type of the Parameter</param>
    /// <param name="visible">If a newly created parameter is visible</param>
    /// <param name="isInstance">If the parameter is bound to instances and allowed to vary between groups</param>
    /// <param name="useSharedParameterFile">If the definition is created in the current shared parameter file instead of a temporary one</param>
    /// <param name="category">Category to add the parameter to</param>
    /// <param name="guid">GUID to specify the parameter by</param>
    /// <returns>Parameter Definition</returns>
    public static Definition GetOrCreateParameterDefinition(Document document, string name, ParameterType parameterType, bool visible, bool isInstance, bool useSharedParameterFile, Autodesk.Revit.DB.Category category, Guid guid)
    {
        CategorySet categorySet = document.Application.Create.NewCategorySet();
        categorySet.Insert(category);
        Definition definition = null;
        DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
        while (definitionBindingMapIterator.MoveNext())
        {
            Definition boundDefinition = definitionBindingMapIterator.Key;
            ElementBinding elementBinding = (ElementBinding)definitionBindingMapIterator.Current;
            if (!(boundDefinition is InternalDefinition) || (boundDefinition as InternalDefinition).IsValidObject)
            {
                // Name and type together must match. A parameter with the same name but another
                // type counts as absent, and a new one gets created.
                if (name == boundDefinition.Name && parameterType == boundDefinition.ParameterType)
                {
                    // When the parameter is already bound to this category, nothing is rebound;
                    // only vary-between-groups is updated for instance parameters.
                    if (elementBinding.Categories.Contains(category))
                    {
                        if (isInstance)
                        {
                            ApplyVaryBetweenGroups(document, boundDefinition, true);
                        }
                        return boundDefinition;
                    }
                    // The existing categories are merged into the new set, because re-binding
                    // replaces the whole category set and would otherwise unbind them.
                    foreach (Autodesk.Revit.DB.Category boundCategory in elementBinding.Categories)
                    {
                        categorySet.Insert(boundCategory);
                    }
                    definition = boundDefinition;
                }
            }
        }
        if (definition == null)
        {
            definition = CreateSharedParameter(document, new global::Autodesk.Revit.UI.UIApplication(document.Application), name, parameterType, visible, categorySet, BuiltInParameterGroup.PG_DATA, StringResolver.Decode(344085233), useSharedParameterFile, isInstance, guid);
        }
        else
        {
            ElementBinding elementBinding;
            if (!isInstance)
            {
                elementBinding = document.Application.Create.NewTypeBinding(categorySet);
            }
            else
            {
                elementBinding = document.Application.Create.NewInstanceBinding(categorySet);
            }
            // Insert fails for a definition that is already bound, so ReInsert is tried next to
            // replace its binding. The method throws only if both fail.
            if (!document.ParameterBindings.Insert(definition, elementBinding) && !document.ParameterBindings.ReInsert(definition, elementBinding))
            {
                throw new Exception(StringResolver.Decode(344085219));
            }
        }
        if (isInstance)
        {
            ApplyVaryBetweenGroups(document, definition, true);
        }
        return definition;
    }

    public static void ApplyVaryBetweenGroups(Document document, Definition definition, bool allowVary)
    {
        InternalDefinition internalDefinition = null;
        if (definition is InternalDefinition)
        {
            InternalDefinition asInternal;
            // This null branch cannot be reached after the type check above.
            if ((asInternal = (definition as InternalDefinition)) == null)
            {
                return;
            }
            internalDefinition = asInternal;
        }
        else
        {
            DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
            while (definitionBindingMapIterator.MoveNext())
            {
                Definition boundDefinition = definitionBindingMapIterator.Key;
                ElementBinding elementBinding = (ElementBinding)definitionBindingMapIterator.Current;
                // Matches on name and type because an external definition is not the object stored
                // in the binding map; the bound InternalDefinition is needed to change the group
                // setting.
                if (definition.Name == boundDefinition.Name && definition.ParameterType == boundDefinition.ParameterType)
                {
                    internalDefinition = (boundDefinition as InternalDefinition);
                }
            }
        }
        // Throws NullReferenceException when no matching bound definition is found. Callers bind
        // the definition first.
        if (internalDefinition.VariesAcrossGroups != allowVary)
        {
            internalDefinition.SetAllowVaryBetweenGroups(document, allowVary);
        }
    }

    /// <summary>
    /// Gets or makes a project information instance parameter
    /// </summary>
    /// <param name="document">Document</param>
    /// <param name="name">Name of the parameter to get or create</param>
    /// <param name="parameterType">ParameterType of the parameter to get or create</param>
    /// <param name="visible">If a newly created parameter is visible</param>
    /// <param name="guid">GUID to specify the parameter by</param>
    /// <returns>Parameter</returns>
    public static Parameter GetOrCreateProjectParameter(Document document, string name, ParameterType parameterType, bool visible, Guid guid)
    {
        Parameter parameter = FindProjectParameter(document, name);
        if (parameter == null)
        {
            Autodesk.Revit.DB.Category category = document.Settings.Categories[BuiltInCategory.OST_ProjectInformation];
            CategorySet categorySet = document.Application.Create.NewCategorySet();
            categorySet.Insert(category);
            CreateSharedParameter(document, new global::Autodesk.Revit.UI.UIApplication(document.Application), name, parameterType, visible, categorySet, BuiltInParameterGroup.PG_DATA, StringResolver.Decode(344085233), false, true, guid);
            // Looked up again by name after binding, since the new parameter then appears on the
            // project information element. This returns null if there is no project information
            // element.
            parameter = FindProjectParameter(document, name);
        }
        return parameter;
    }

    public static FamilyParameter GetOrAddFamilyParameter(Document document, Family family, string name, ParameterType parameterType, BuiltInParameterGroup parameterGroup, bool isInstance)
    {
        // EditFamily opens a separate family document. The parameter belongs to that document, not
        // to the project passed in.
        FamilyManager familyManager = document.EditFamily(family).FamilyManager;
        FamilyParameter familyParameter = familyManager.get_Parameter(name);
        if (familyParameter != null)
        {
            return familyParameter;
        }
        return familyManager.AddParameter(name, parameterGroup, parameterType, isInstance);
    }

    public static void RemoveParameterBinding(Document document, string name, ParameterType? parameterType)
    {
        TryRemoveParameterBinding(document, name, parameterType);
    }

    /// <summary>
    /// Attempt to delete the bindings of a specific shared parameter
    /// </summary>
    /// <param name="document">Revit Document</param>
    /// <param name="name">Shared Parameter Name</param>
    /// <param name="parameterType">Shared Parameter Type, or null for any type</param>
    /// <returns>True if any binding was found</returns>
    private static bool TryRemoveParameterBinding(Document document, string name, ParameterType? parameterType)
    {
        BindingMap parameterBindings = document.ParameterBindings;
        DefinitionBindingMapIterator definitionBindingMapIterator = parameterBindings.ForwardIterator();
        // Matches are collected first and removed after the loop, because removing entries from
        // the binding map while iterating would break the iterator.
        definitionBindingMapIterator.Reset();
        bool found = false;
        List<Definition> matches = new List<Definition>();
        while (definitionBindingMapIterator.MoveNext())
        {
            if (definitionBindingMapIterator.Key != null)
            {
                if (definitionBindingMapIterator.Key.Name == name)
                {
                    if (parameterType != null)
                    {
                        ParameterType? wantedType = parameterType;
                        ParameterType boundType = definitionBindingMapIterator.Key.ParameterType;
                        // When a type is given, bindings with the same name but another type are
                        // kept.
                        if (!(wantedType.GetValueOrDefault() == boundType & wantedType != null))
                        {
                            continue;
                        }
                    }
                    Definition key = definitionBindingMapIterator.Key;
                    if (key != null)
                    {
                        matches.Add(key);
                        found = true;
                    }
                }
            }
        }
        foreach (Definition definition in matches)
        {
            parameterBindings.Remove(definition);
        }
        return found;
    }

    /// <summary>
    /// Hashes a string prefixed with a salt and returns the hash as Base64 without padding.
    /// </summary>
    /// <param name="text">String to be hashed</param>
    /// <param name="salt">Byte-array to prefix the string with, or null to return the string unchanged</param>
    /// <returns>Base64 encoded hash</returns>
    public static string HashWithSalt(string text, byte[] salt)
    {
        // Without a salt the input comes back as it is, so hashing can be turned off by passing
        // null.
        if (salt == null)
        {
            return text;
        }
        // The salt bytes come first, then the UTF-8 text, and MD5 is taken over the whole buffer.
        // The 16-byte digest gives 24 Base64 characters, and the trailing "==" is trimmed, leaving
        // 22.
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        byte[] buffer = new byte[salt.Length + bytes.Length];
        salt.CopyTo(buffer, 0);
        bytes.CopyTo(buffer, salt.Length);
        return Convert.ToBase64String(UniqueIdHasher.ComputeHash(buffer)).TrimEnd(new char[]
        {
            '='
        });
    }

    /// <summary>
    /// Fetches the UID of a revit element and hashes it with a salt.
    /// </summary>
    /// <param name="document">Revit Document</param>
    /// <param name="elementId">Element ID to find the element by</param>
    /// <param name="salt">Byte-array to hash the UID with</param>
    /// <returns>Base64 encoded hash or null</returns>
    public static string GetUniqueIdHash(Document document, int elementId, byte[] salt)
    {
        // Zero is treated as "no element" and gives null. Any other id that resolves to no element
        // throws on reading UniqueId.
        if (elementId == 0)
        {
            return null;
        }
        return HashWithSalt(document.GetElement(new ElementId(elementId)).UniqueId, salt);
    }

    /// <summary>
    /// Hashes the string with the salt when it contains the marker text, otherwise returns it unchanged.
    /// </summary>
    /// <param name="text">String to check</param>
    /// <param name="salt">Byte-array to hash the string with</param>
    /// <returns>Hashed or unchanged string</returns>
    public static string HashConditionally(string text, byte[] salt)
    {
        // Text without the marker is returned unhashed even when a salt is given.
        if (!text.Contains(StringResolver.Decode(344077214)))
        {
            return text;
        }
        return HashWithSalt(text, salt);
    }

    /// <summary>
    /// Extracts the cutplane offset for a view if that is a plan view otherwise will return null
    /// </summary>
    /// <param name="view">View</param>
    /// <param name="plane">Enum that decides which cutplane to get</param>
    /// <returns>Double or Null</returns>
    public static double? GetPlanViewOffset(View view, PlanViewPlane plane)
    {
        if (!(view is ViewPlan))
        {
            return null;
        }
        PlanViewRange viewRange = ((ViewPlan)view).GetViewRange();
        if (viewRange == null)
        {
            return null;
        }
        return new double?(viewRange.GetOffset(plane));
    }

    private static List<BindingEntry> GetBindingEntries(Document document)
    {
        // This reads document before the null check below, so a null document throws here instead
        // of returning null.
        if (document.IsFamilyDocument)
        {
            return null;
        }
        if (document == null)
        {
            return null;
        }
        List<BindingEntry> list = new List<BindingEntry>();
        DefinitionBindingMapIterator definitionBindingMapIterator = document.ParameterBindings.ForwardIterator();
        while (definitionBindingMapIterator.MoveNext())
        {
            BindingEntry entry = new BindingEntry();
            entry.ParameterDefinition = definitionBindingMapIterator.Key;
            entry.DefinitionName = definitionBindingMapIterator.Key.Name;
            entry.ElementBinding = (definitionBindingMapIterator.Current as ElementBinding);
            list.Add(entry);
        }
        return list;
    }

    private static HashSet<string> GetBoundParameterNames(Document document)
    {
        List<BindingEntry> list = GetBindingEntries(document);
        HashSet<string> hashSet = new HashSet<string>();
        if (list != null && list.Count > 0)
        {
            foreach (BindingEntry entry in list)
            {
                hashSet.Add(entry.DefinitionName);
            }
        }
        return hashSet;
    }

    private static char[] NumericCharacters = new char[]
    {
        '0',
        '1',
        '2',
        '3',
        '4',
        '5',
        '6',
        '7',
        '8',
        '9',
        '.',
        ','
    };

    /// <summary>
    /// A single shared MD5 instance. HashAlgorithm instances are not thread-safe, so calls to
    /// HashWithSalt must not run at the same time.
    /// </summary>
    private static MD5 UniqueIdHasher = MD5.Create();

    internal sealed class BindingEntry
    {
        public Definition ParameterDefinition;

        public ElementBinding ElementBinding;

        public string DefinitionName;

        public bool IsVisible;

        public bool IsInstance;

        public string GroupName;
    }
}
