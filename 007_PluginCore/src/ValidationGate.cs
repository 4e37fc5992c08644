/*
 * Holds the current validation launcher for Revit. OnCreated records the instance, Dispose clears
 * it, and GetInstance throws while none is recorded. Execute stores the UI application in a static
 * field and then runs the base launcher. Any exception is logged with its stack trace, and the run
 * is stopped.
 */
using System;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;

internal sealed class ValidationGate : ModelValidationLauncher
{
	internal static UIApplication UiApplication;

	private static ValidationGate _instance;

	private readonly IModelValidationCommands _validationInterface = new ModelValidationCommands();
	private readonly CADProgramEnum _CADProgram = CADProgramEnum.Revit;

	private static object _lock = new object();

	protected ValidationGate()
	{
	}

	internal static bool HasInstance()
	{
		return _instance != null;
	}

	protected override IModelValidationCommands GetValidationCommands()
	{
		return _validationInterface;
	}

	protected override CADProgramEnum GetProgramType()
	{
		return _CADProgram;
	}

	internal static ValidationGate GetInstance()
	{
		lock (_lock)
		{
			if (_instance == null)
			{
				throw new InvalidOperationException(ResourceDecoder.GetString(1125823218));
			}

			return _instance;
		}
	}

	protected override void OnCreated(object[] args)
	{
		base.OnCreated(args);
		// base.OnCreated runs first, and only after it does GetInstance return this object.
		_instance = this;
	}

	public override void Dispose()
	{
		base.Dispose();
		_instance = null;
	}

	internal void Execute(UIApplication application)
	{
		UiApplication = application;
		try
		{
			Run();
		}
		catch (Exception ex)
		{
			string message = ex.Message + ResourceDecoder.GetString(1125790009) + ex.StackTrace;
			ErrorLogger.GetInstance().Log(message, ex, false, true);
			Stop();
		}
	}
}
