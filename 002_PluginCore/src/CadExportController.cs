/*
 * Builds the objects an export needs from an AppSession and keeps them for callers through
 * getters: a service client, an export request, a client identity and an RPC request context. The
 * constructor creates the service first and points the error logger's sink at it. It then builds
 * the export request and the request context from the session's token, site and project format.
 * QueueExportRequest later replaces the export request, and SelectItem records a site name and
 * rebuilds the request context with it.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class CadExportController
{
	internal readonly CADServiceCommandsCADProgramEnum ProgramType;

	private readonly CadServiceClient service;

	private TypeNameBinder exportRequest;

	private readonly AppIdentity client;

	private RequestContext request;

	private string siteName;

	private string platformName = "PlatformName.Revit_CAD_Building_Export";

	public CadExportController(AppSession session)
	{
		ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + ".", null, false, false);
		ProgramType = CadProgramRegistry.GetProgram();
		service = new ProtectedTypeBinder(session.GetAuthToken().GetAccessToken(), CadProgramRegistry.GetProgram(), session.GetProject().PrimaryFormat().GetCode());
		// This must come after the service assignment above, because the logger's sink is the
		// service just created.
		ErrorLogger.GetInstance().SetSink(GetService());
		// The API version is the host version number that App registered with CadProgramRegistry.
		client = new AppIdentity("Revit Api version: " + CadProgramRegistry.GetProjectPath(), session.GetProject().Extension());
		// A session with no current site falls back to site id 0.
		SetExportRequest(new TypeNameBinder(session.GetAuthToken().GetAccessToken(), session.GetCurrentSite()?.ID ?? 0, session.GetProject().PrimaryFormat().GetTitle(), CadProgramEnumExtensions.ToProgramEnum(ProgramType)));
		// siteName is still unset here, so this first context carries that unset value as its
		// customer id until SelectItem replaces the context.
		SetRequest(new RequestContext(RequestContext.CreateRequestInfo(session.GetAuthToken().GetAccessToken(), siteName), platformName));
	}

	public CadServiceClient GetService()
	{
		return service;
	}

	public TypeNameBinder GetExportRequest()
	{
		return exportRequest;
	}

	public void SetExportRequest(TypeNameBinder value)
	{
		exportRequest = value;
	}

	public AppIdentity GetClient()
	{
		return client;
	}

	public RequestContext GetRequest()
	{
		return request;
	}

	public void SetRequest(RequestContext value)
	{
		request = value;
	}

	public void QueueExportRequest(string token, int siteId, FormatProfile profile, CADServiceCommandsCADProgramEnum program)
	{
		ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + ".", null, false, false);
		SetExportRequest(new TypeNameBinder(token, siteId, profile.PrimaryFormat().GetTitle(), CadProgramEnumExtensions.ToProgramEnum(program)));
	}

	public void SelectItem(string token, ProjectViewSite site)
	{
		siteName = site.Name;
		SetRequest(new RequestContext(RequestContext.CreateRequestInfo(token, siteName), platformName));
	}
}
