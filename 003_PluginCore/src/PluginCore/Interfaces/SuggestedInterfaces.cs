using System; // Common base & primitive types
using System.Collections.Generic; // For generic collections (List, Dictionary, etc.)
using System.Runtime.Serialization;

namespace PluginCore.Interfaces
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IBoxService
    {
        /// <summary>
        /// buildingModelID is nullable while buildingBaseID is not, so a call may omit the model
        /// but must always name a building base.
        /// </summary>
        global::System.Collections.Generic.List<PluginCore.RPC.PririLorFile> GetFiles(global::System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> drawingExtenalAndName, global::System.Boolean include3DFile, global::System.String modelName, global::System.Nullable<global::System.Int32> buildingModelID, global::System.Int32 buildingBaseID);
        PluginCore.RPC.ValidationResult ValidateFiles3(global::System.Collections.Generic.List<PluginCore.RPC.PririLorFile> files, global::System.Collections.Generic.List<global::System.String> deletedDrawingExternalIDs, global::System.Int32 buildingBaseID, global::System.Boolean skipWarnings);
    }

    interface IClashCommand
    {
        global::System.Collections.Generic.List<PluginCore.RPC.Models.ClashTests> GetClashTests();
        void SelectClashTest();
        PluginCore.RPC.Models.ClashModels.ClashTestModel GetClashTestMetaData(global::System.String clashID);
        /// <summary>
        /// The batch is given by a start and end index; whether the end index is inclusive is not
        /// fixed by this signature.
        /// </summary>
        global::System.Collections.Generic.List<PluginCore.RPC.Models.ClashModels.ClashResultModel> GetBatchClashResult(global::System.String clashID, global::System.Int32 startIndex, global::System.Int32 endIndex);
    }

    interface ICommentService
    {
        void BoxCommentShow(global::System.Int32 commentId);
        void BoxCommentAdd();
        void NotifyParentRefreshOnClose();
    }

    interface ICommentsCommand
    {
        void SelectFile(global::System.String drawingId);
        void SelectModel(PluginCore.RPC.BoxCommentLocationModel model);
        PluginCore.RPC.BoxCommentLocationModel GetModel();
        /// <summary>
        /// Kept for existing callers only; the attribute warns at compile time that GetModel()
        /// replaces it.
        /// </summary>
        [global::System.Obsolete("This method is replaced by the full implementation of GetModel()")]
        global::System.String GetScreenShot();
        global::System.Boolean CanCreate();
    }

    interface IModelValidationCommands
    {
        void Clash(global::System.String request);
    }

    interface IViewManager<TView, TIdentifier>
    {
        TView GetView();
        void UpdateView(TView view, global::ExportRequest<TIdentifier> args);
        void SetSelection(global::System.Collections.Generic.ICollection<TIdentifier> args);
        void SetOrientation(TView view);
    }
}
