public partial class ExceptionThrowingComparer : CadServiceClient
{
	/// <summary>
	/// The box client for the program this add-in runs in: the first argument goes out as the
	/// partner id, the second is the server address.
	/// </summary>
	public ExceptionThrowingComparer(string programName, string domain)
		: base(programName, CadProgramRegistry.GetProgram(), domain)
	{
	}

	/// <summary>
	/// Known error codes are turned into typed exceptions carrying the second string; any other
	/// code returns false, so true is never returned.
	/// </summary>
	public override bool IsHandledError(string first_string, string second_string)
	{
		if (first_string == StringResolver.Decode(344089481))
		{
			throw new FirstMatchException(second_string);
		}
		if (first_string == StringResolver.Decode(344089443))
		{
			throw new SecondMatchException(second_string);
		}
		if (first_string == StringResolver.Decode(344089488))
		{
			throw new ThirdMatchException(second_string);
		}

		return false;
	}
}
