/*
 * Holds an upload's active flag and message as plain get/set pairs; they start as false and null.
 */
using PluginCore.Shared.Models;

public sealed class UploadState : PluginWeb_AbstractData
{
	private bool _active;
	private string _message;

	public bool IsActive()
	{
		return _active;
	}

	public void SetActive(bool active)
	{
		_active = active;
	}

	public string GetMessage()
	{
		return _message;
	}

	public void SetMessage(string message)
	{
		_message = message;
	}
}
