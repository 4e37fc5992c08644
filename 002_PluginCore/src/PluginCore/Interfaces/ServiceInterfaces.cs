/*
 * Contracts for file-list and validation services, clash-test commands, comment display and
 * creation, comment selection, and model validation, with no implementations here. Files from
 * GetFiles can be passed to ValidateFiles3 together with deleted drawing IDs and the same building
 * base ID.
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
        /// buildingModelID is nullable and buildingBaseID is not, so a call can omit the model but
        /// must always give a base ID.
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
        /// Results are fetched in slices bounded by startIndex and endIndex for one clashID, so a
        /// caller can page through large clash results in several calls.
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
        /// Calling this member produces a compile-time warning carrying the message, not an error,
        /// so existing callers still build.
        /// </summary>
        [Obsolete("This method is replaced by the full implementation of GetModel()")]
        string GetScreenShot();
        bool CanCreate();
    }

    internal interface IModelValidationCommands
    {
        void Clash(string request);
    }
}
