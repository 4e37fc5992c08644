/*
 * Maps service fault codes to exceptions: three specific codes each throw their own exception type
 * carrying the message, and any other code returns false.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed partial class ArgumentGuard : CadServiceClient
{
	public override bool HandleFault(string faultCode, string message)
	{
		if (faultCode == "BLOCKED_FAULT_CODE")
		{
			throw new BlockedException(message);
		}

		if (faultCode == "RESTRICTED_FAULT_CODE")
		{
			throw new RestrictedException(message);
		}

		if (faultCode == "PROHIBITED_FAULT_CODE")
		{
			throw new ProhibitedException(message);
		}

		return false;
	}
}
