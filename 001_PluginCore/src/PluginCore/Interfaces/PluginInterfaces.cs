/*
 * Declares service contracts with no implementation: listing and validating files for upload,
 * fetching clash tests and their results by index range, showing and adding comments, sending a
 * clash request as a string, and a view manager generic over view and identifier types. Only
 * IBoxService is public.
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
        /// buildingModelID is nullable while buildingBaseID is not, so a call always passes a base
        /// ID but may leave the model ID out.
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
        /// startIndex and endIndex pick a slice of one clash test's results, so large result sets
        /// can be fetched in batches.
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
        [Obsolete("This method is replaced by the full implementation of GetModel()")]
        string GetScreenShot();
        bool CanCreate();
    }

    internal interface IModelValidationCommands
    {
        void Clash(string request);
    }

    internal interface IViewManager<TView, TIdentifier>
    {
        TView GetView();
        void UpdateView(TView view, ElementRequest<TIdentifier> args);
        void SetSelection(ICollection<TIdentifier> args);
        void SetOrientation(TView view);
    }
}
