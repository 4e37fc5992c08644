/*
 * Content window that, on Open, lets the subclass configure the web channel. It then registers the
 * close handler, starts loading and shows itself on an STA thread.
 */
using System.Threading;

internal abstract class ViewRequest : BoxUpload.ContentWindow
{
	private readonly UploadControllerBase controller;

	private readonly ServiceWebView service;

	public bool IsConnected;

	private readonly string contentName;

	public abstract void ConfigureChannel(ServiceWebView service);

	protected ViewRequest(UploadControllerBase controller, ServiceWebView service, int width, int height) : base(service, width, height)
	{
		this.controller = controller;
		this.service = service;
	}

	protected override string GetContentName()
	{
		return contentName;
	}

	private void Present()
	{
		Closed += controller.GetCommandHost().OnClosed;
		controller.GetCommandHost().StartLoad(service);
		controller.GetCommandHost().PushAndShow(this);
	}

	public virtual void Open()
	{
		ConfigureChannel(service);
		// On an STA thread it presents directly; otherwise Present is marshalled synchronously
		// through ThreadMarshal.
		if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
		{
			Present();
			return;
		}
		ThreadMarshal.SendSync(Present, null);
	}
}
