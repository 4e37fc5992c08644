/*
 * Process-wide static store for the session's CAD program, customer id, authentication, client
 * version and software name. Initialize assigns them all and derives a CadProgram category from
 * the program enum; each getter then returns one value while holding that value's own lock object,
 * so reads of different values never wait on each other. Callers must run Initialize before the
 * getters, which otherwise return defaults (null strings, default enum values).
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class ProgramContext
{
	private static CADServiceCommandsCADProgramEnum _program;

	private static string _customerId;

	private static string _softwareName;

	private static string _authentication;

	private static string _clientVersion;

	private static CadProgram _programInfo;

	public static bool IsConfigured;

	private static readonly object _programLock = new object();

	private static readonly object _customerIdLock = new object();

	private static readonly object _softwareNameLock = new object();

	private static readonly object _authenticationLock = new object();

	private static readonly object _clientVersionLock = new object();

	private static readonly object _programInfoLock = new object();

	/// <summary>
	/// Fields are assigned in order and the CadProgram mapping runs last, so an unsupported program
	/// throws only after the other five fields already hold the new values.
	/// </summary>
	public static void Initialize(CADServiceCommandsCADProgramEnum CADProgram, string customerId, string authentication, string clientVersion, string softwareName)
	{
		_program = CADProgram;
		_customerId = customerId;
		_authentication = authentication;
		_clientVersion = clientVersion;
		_softwareName = softwareName;
		_programInfo = GetProgramFromCAD(CADProgram);
	}

	/// <summary>
	/// Maps the three supported programs to Primary, Secondary and Tertiary in that order; any
	/// other enum value throws ArgumentException.
	/// </summary>
	private static CadProgram GetProgramFromCAD(CADServiceCommandsCADProgramEnum CADProgram)
	{
		switch (CADProgram)
		{
		case CADServiceCommandsCADProgramEnum.Revit:
			return CadProgram.Primary;
		case CADServiceCommandsCADProgramEnum.Navisworks:
			return CadProgram.Secondary;
		case CADServiceCommandsCADProgramEnum.Tekla:
			return CadProgram.Tertiary;
		default:
			throw new ArgumentException($"Undefined CAD programs {CADProgram}");
		}
	}

	public static CADServiceCommandsCADProgramEnum GetProgram()
	{
		// Monitor.Enter with lockTaken sets the flag only once the lock is held, so the finally
		// block releases the lock just when it was actually acquired; the other getters follow the
		// same pattern.
		object programLock = _programLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(programLock, ref lockTaken);
			return _program;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(programLock);
			}
		}
	}

	public static string GetCustomerId()
	{
		object customerIdLock = _customerIdLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(customerIdLock, ref lockTaken);
			return _customerId;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(customerIdLock);
			}
		}
	}

	public static string GetSoftwareName()
	{
		object softwareNameLock = _softwareNameLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(softwareNameLock, ref lockTaken);
			return _softwareName;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(softwareNameLock);
			}
		}
	}

	public static string GetAuthentication()
	{
		object authenticationLock = _authenticationLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(authenticationLock, ref lockTaken);
			return _authentication;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(authenticationLock);
			}
		}
	}

	public static string GetClientVersion()
	{
		object clientVersionLock = _clientVersionLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(clientVersionLock, ref lockTaken);
			return _clientVersion;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(clientVersionLock);
			}
		}
	}

	public static CadProgram GetProgramInfo()
	{
		object programInfoLock = _programInfoLock;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(programInfoLock, ref lockTaken);
			return _programInfo;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(programInfoLock);
			}
		}
	}
}
