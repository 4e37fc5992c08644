/*
 * Declares contracts for listing and validating files, working with clash tests, showing and
 * adding comments, running model validation and controlling views. Only IBoxService is public and
 * marked ComVisible(false); the rest are internal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore.RPC;
using PluginCore.RPC.Models;
using PluginCore.RPC.Models.ClashModels;

namespace PluginCore.Interfaces
{
    [ComVisible(false)]
    public interface IBoxService
    {
        /// <summary>
        /// buildingModelID is nullable while buildingBaseID is not, so only the model ID may be
        /// absent.
        /// </summary>
        List<PririLorFile> GetFiles(List<KeyValueStringString> drawingExtenalAndName, bool include3DFile, string modelName, int? buildingModelID, int buildingBaseID);
        ValidationResult ValidateFiles3(List<PririLorFile> files, List<string> deletedDrawingExternalIDs, int buildingBaseID, bool skipWarnings);
    }

    internal interface IClashCommand
    {
        List<ClashTests> GetClashTests();
        void SelectClashTest();
        ClashTestModel GetClashTestMetaData(string clashID);
        /// <summary>
        /// Takes a clash ID with a start and an end index, so results can be fetched in slices.
        /// </summary>
        List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex);
    }

    internal interface ICommentService
    {
        void BoxCommentShow(int commentId);
        void BoxCommentAdd();
        void NotifyParentRefreshOnClose();
    }

    internal interface ICommentsCommand
    {
        void SelectFile(string drawingId);
        void SelectModel(BoxCommentLocationModel model);
        BoxCommentLocationModel GetModel();
        /// <summary>
        /// Marked Obsolete, so every call compiles with a warning that points to GetModel.
        /// </summary>
        [Obsolete("This method is replaced by the full implementation of GetModel()")]
        string GetScreenShot();
        bool CanCreate();
    }

    internal interface IModelValidationCommands
    {
        void Clash(string request);
    }

    /// <summary>
    /// Generic over both the view type and the identifier type. UpdateView's ClippingReport and
    /// SetSelection's collection both use the same TIdentifier.
    /// </summary>
    internal interface IViewManager<TView, TIdentifier>
    {
        TView GetView();
        void UpdateView(TView view, ClippingReport<TIdentifier> args);
        void SetSelection(ICollection<TIdentifier> args);
        void SetOrientation(TView view);
    }
}
