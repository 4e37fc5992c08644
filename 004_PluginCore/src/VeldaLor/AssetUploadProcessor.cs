/*
 * Defines the base for asset-type processors: each subclass supplies its label, property
 * definition id, value type, accepted asset types, sort order, page size, property factory and
 * per-file loading and checks. AddPropertyToFiles keeps the files whose asset type the subclass
 * accepts and attaches a fresh property to each. FindMatchingProperty later finds that property
 * again by its definition id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using TalbeZa.SharedClientServices;

namespace VeldaLor
{
    /// <summary>
    /// 资产的类型
    /// </summary>
    internal abstract class AssetUploadProcessor
    {
        public abstract string GetAssetLabel();
        public abstract bool IsFileNameRequired();
        public abstract int GetPropertyDefinitionId();
        public abstract PropertyTypeEnum GetPropertyValueType();
        public abstract List<ExportFormat> GetAssetTypes();
        public abstract int GetSortOrder();
        public abstract int GetPageSize();
        public abstract CAD_BoxProperty CreateProperty();
        public abstract void LoadFiles(ExportView view, List<PluginWeb_File> files);
        public abstract bool TryValidateFile(ExportView view, PluginWeb_File file, object value, ref string error);
        public abstract string GetFileName(PluginWeb_File file);
        public abstract bool CanProcess(ExportView view);

        public virtual bool ShouldIncludeFiles()
        {
            return true;
        }

        /// <summary>
        /// Keeps only files whose FileAssetType is in GetAssetTypes, so an empty list keeps no
        /// files; subclasses can override this to change the selection.
        /// </summary>
        protected virtual List<PluginWeb_File> FilterFiles(List<PluginWeb_File> files)
        {
            return files.Where(IsSupportedFile).ToList();
        }

        public void AddPropertyToFiles(List<PluginWeb_File> files)
        {
            // Each kept file gets its own new property from CreateProperty, passed with the file's
            // property list to PropertyCollection.exn.
            FilterFiles(files).ForEach(AddProperty);
        }

        protected CAD_BoxProperty FindMatchingProperty(PluginWeb_File file)
        {
            // Returns the first property whose PropertyDefinitionMasterID equals
            // GetPropertyDefinitionId, or the type's default when none matches.
            return file.Properties.Find(MatchesPropertyDefinition);
        }

        bool IsSupportedFile(PluginWeb_File file)
        {
            return GetAssetTypes().Contains(file.FileAssetType);
        }

        void AddProperty(PluginWeb_File file)
        {
            CAD_BoxProperty property = CreateProperty();
            PropertyCollection.exn(file.Properties, property);
        }

        bool MatchesPropertyDefinition(CAD_BoxProperty property)
        {
            return property.PropertyDefinitionMasterID == GetPropertyDefinitionId();
        }
    }
}
