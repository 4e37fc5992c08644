using System;
using System.Collections.Generic;

namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ClashTestModel 
	{
		public String TestName;

		/// <summary>
		/// Distance used by the test; for Clearance tests it is the minimum allowed gap.
		/// </summary>
		public double Tolerance;

		public int TotalClashes;

		public ClashTestType TestType;

		public ClashTestStatus TestStatus;

		/// <summary>
		/// Lets the service tell whether a model changed after the last run.
		/// </summary>
		public DateTime LastTimeTestRan;
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class ClashTestResults
	{
		public String TestName;

		public double Tolerance;

		public int TotalClashes;

		public int NewClashes;

		/// <summary>
		/// The per-status counts are kept next to TotalClashes.
		/// </summary>
		public int ActiveClashes; //Ready to review

		public int ReviewedClashes;

		public int ApprovedClashes;

		public int ResolvedClashes;

		public ClashTestType TestType;

		public ClashTestStatus TestStatus;

		public DateTime LastTimeTestRan;

		/// <summary>
		/// Under a Partial status this list holds only the results pushed by that run.
		/// </summary>
		public List<ClashResult> ClashResult;
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ClashTestStatus
	{
		/// <summary>
		/// Have never been tested and needs complete rerun
		/// </summary>
		New = 0,

		/// <summary>
		/// Have been run on two models where one model
		/// has changed since last test and must be rerun completely.
		/// </summary>
		Old = 1,

		/// <summary>
		/// Have been run and the model has been changed, 
		/// but only a partial TestResult will be pushed and
		/// Calbedex will now contain both the old clashes that was still valid and any new clashes.
		/// </summary>
		Partial = 2,

		/// <summary>
		/// Have been run and no partial runs have been performed
		/// </summary>
		Complete = 3
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ClashTestType
	{
		/// <summary>
		/// Actual clashes: Where two models components are overlapped.
		/// </summary>
		Hard = 0,

		/// <summary>
		/// Clearance clashes: Where two components are within the minimum distance
		/// that is defined by the user
		/// </summary>
		Clearance = 2,

		/// <summary>
		/// Duplication clashes: Where there is a duplication of a component
		/// </summary>
		Duplicate = 3,

		/// <summary>
		/// User definied search
		/// </summary>
		Custom = 4,

		/// <summary>
		/// The values are not in order: 1 is HardConservative, and Clearance starts at 2.
		/// </summary>
		HardConservative = 1
	}
}
