using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Normal is pinned to 1 and the rest count on from it, so inserting a member would shift every
    /// later value.
    /// </summary>
    [ComVisibleAttribute(false)]
    public enum CommentTypeUsageEnum
    {
        //Added undefined as CommentsGroups.DefaultType can be NULL
        Undefined = 0,


        Normal = 1,
        Checklist,

        /// <summary>
        ///  Batch code 'CALBEDEX-RQA-BOXReview'
        /// </summary>
        BoxReview,

        BoxApproval,
        Handover,
        SafetyObservation,
        SafetyIssue,
        SoldUnitObservation,
        BoxReviewBCF,
        GlobalFlowReview,
        DailyLog,
        SafetyGoodPractice,
        BoxFile
    }
}
