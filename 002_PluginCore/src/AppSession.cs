/*
 * Keeps one process-wide signed-in session behind a lazily created static instance. Login builds
 * it and runs Init (login dialog, token, profile, controller, user), then ConnectToSite (restore
 * the stored site and open its project); if either step fails, Login discards the instance. Other
 * code reaches the session through static helpers, most of which return null, empty or false once
 * the instance is gone. ChangeSite swaps the active site and may open a project. Logout is reached
 * through EndSession or any auth-state change; it clears the token, raises LoggedOut and drops the
 * instance, so the next Login starts over. Every event is raised with a null sender.
 */
using BoxUpload;
using NordeBex.ClientLib.UserService;
using static TalbeZa.SharedCommands.MessageBoxCommands;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Holds the signed-in user's session.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class AppSession
{
    #region Singleton

    /// <summary>
    /// The instance
    /// </summary>
    private static System.Lazy<AppSession> _instance;

    #endregion Singleton

    #region Properties

    /// <summary>
    /// Login result from the dialog. A null value or an empty access token makes Init fail, and
    /// Logout sets it back to null.
    /// </summary>
    private LoginWindow.LoginEventArgs _authToken;

    /// <summary>
    /// The user
    /// </summary>
    private NordeBex.ClientLib.UserService.ViewUser _user;

    /// <summary>
    /// Format profile built from the signed-in user name. GetProductName and HasProjectAccess
    /// dereference it directly, so it must be stored first; Init does that.
    /// </summary>
    private FormatProfile _project;

    /// <summary>
    /// Export controller created in Init with this session. It supplies the identity used to
    /// authenticate, the export request and the site service.
    /// </summary>
    private CadExportController _client;

    /// <summary>
    /// Active site: restored from the stored project setting in ConnectToSite or replaced by
    /// ChangeSite. It stays null when no setting matched.
    /// </summary>
    private ProjectViewSite _currentSite;

    /// <summary>
    /// Creates the Lazy wrapper when none exists, so a call after Logout or a failed Login yields a
    /// fresh, uninitialised session. The AppSession object itself is built on the first access to
    /// Value.
    /// </summary>
    private static AppSession GetInstance()
    {
        if (!IsInstanceCreated())
        {
            _instance = new System.Lazy<AppSession>(valueFactory: new Func<AppSession>(() =>
            {
                return new AppSession();
            }));
        }
        return _instance.Value;
    }

    public LoginWindow.LoginEventArgs GetAuthToken()
    {
        return _authToken;
    }

    private void SetAuthToken(LoginWindow.LoginEventArgs authToken)
    {
        _authToken = authToken;
    }

    /// <summary>
    /// Gets the user.
    /// </summary>
    public NordeBex.ClientLib.UserService.ViewUser GetCurrentUser()
    {
        return _user;
    }

    private void SetCurrentUser(NordeBex.ClientLib.UserService.ViewUser user)
    {
        _user = user;
    }

    /// <summary>
    /// Returns an empty string when no session exists; otherwise it reads the access token from the
    /// stored login result.
    /// </summary>
    public static string GetTokenValue()
    {
        if (IsInstanceCreated())
        {
            return GetInstance().GetAuthToken().GetAccessToken();
        }
        return string.Empty;
    }

    /// <summary>
    /// A session counts as created from the moment GetInstance makes the wrapper, even before Init
    /// finishes, until Login fails or Logout runs.
    /// </summary>
    public static bool IsInstanceCreated()
    {
        return _instance != null;
    }

    /// <summary>
    /// Does nothing without a session, so a second call after Logout has no effect.
    /// </summary>
    public static void EndSession()
    {
        if (IsInstanceCreated())
        {
            GetInstance().Logout();
        }
    }

    #endregion Properties

    #region Events

    /// <summary>
    /// The on logged out
    /// </summary>
    public event System.EventHandler<System.EventArgs> LoggedOut;

    /// <summary>
    /// Occurs when the project changes.
    /// </summary>
    public event EventHandler<EventArgs> ProjectChanged;

    /// <summary>
    /// Occurs when the client is set or a project is opened.
    /// </summary>
    public event EventHandler<EventArgs> Connected;

    /// <summary>
    /// Occurs when the site changes.
    /// </summary>
    public event EventHandler<OperationCompletedEventArgs> SiteChanged;

    #endregion Events

    /// <summary>
    /// Shows the login and initializes the session.
    /// </summary>
    /// <returns><c>true</c> if logged in, <c>false</c> otherwise.</returns>
    private bool Init()
    {
        // Shows the login dialog parented to this process's main window. The returned login result
        // is stored even when it is null, and the next check rejects that case.
        SetAuthToken(CadServiceBridge.ShowLogin(StringResolver.Decode(344066855), System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle));

        if (GetAuthToken() == null || string.IsNullOrEmpty(GetAuthToken()?.GetAccessToken()))
        {
            return false;
        }
        // From here on, the session ends itself on auth-state changes; Logout removes this handler
        // again.
        LoginWindow.AddAuthStateHandler(new EventHandler<bool>(OnAuthStateChanged));
        FormatProfile profile = new FormatProfile(GetAuthToken().GetUserName());
        // Storing the profile raises ProjectChanged and sets up the message box with the product
        // name derived from the profile.
        SetProject(profile);
        CadExportController controller = new CadExportController(this);
        SetClient(controller);
        // Authentication uses the controller's identity. A null identity or response leaves the
        // current user null, which later gives an empty name and e-mail, and a null Guid in
        // FindSite.
        ResponseLoginAuthentication response = AuthenticateUser(controller.GetClient(), GetAuthToken().GetAccessToken());
        SetCurrentUser(response != null ? response.User : null);
        ValidationLanguageManager.Install();
        ThreadMarshal.CaptureContext();

        return true;
    }

    private bool ConnectToSite()
    {
        // Both guards throw when the project or client is missing, so this must run after Init.
        ArgumentGuard.ThrowIfNull<FormatProfile>(GetProject(), StringResolver.Decode(344141328), StringResolver.Decode(344141312));
        ArgumentGuard.ThrowIfNull<CadExportController>(GetClient(), StringResolver.Decode(344141417), StringResolver.Decode(344141466));
        try
        {
            // Site lookup failures are logged and swallowed. The site then stays null, and the
            // checks below decide the result.
            StoreCurrentSite(LoadCurrentSite());
        }
        catch (ApiClient.ApiTimeoutException ex)
        {
            ErrorLogger.GetInstance().Log(ex.Message, ex, false, false);
        }
        catch (ApiClient.ServiceFaultException ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344141564), ex, false, false);
        }
        catch (Exception ex)
        {
            // Unexpected exceptions are logged with the third flag set, unlike the two API
            // failures above.
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344141103), ex, true, false);
        }

        // Without a restored site the site selector is opened. The session continues only if,
        // afterwards, a current site with a positive project id exists.
        if (!HasCurrentSite())
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344141155), null, false, false);
            SiteSelectorPane.ChangeProject();
        }
        // Example: a site restored with project id 0, or with none, fails here, so Login discards
        // the instance and returns null.
        if (!HasValidSiteId())
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344141219), null, false, false);
            return false;
        }
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344141280), GetCurrentSite().ID, GetCurrentSite().ID), null, false, false);
        // A restored site with a project id queues its export request and raises Connected before
        // the handlers are registered.
        if (GetCurrentSite().GetProjectId().HasValue)
        {
            OpenProject(GetCurrentSite().GetProjectId().Value);
        }
        Handlers.RegisterHandlers(GetAuthToken().GetAccessToken(), GetClient().GetExportRequest(), false);
        return true;
    }

    private void Logout()
    {
        // A new delegate for the same method and target compares equal to the one added in Init,
        // so this removal matches it.
        LoginWindow.RemoveAuthStateHandler(new EventHandler<bool>(OnAuthStateChanged));
        SetAuthToken(null);

        ErrorLogger.GetInstance().Log("Logged Out => " + true, null, false, false);
        // Raised while the instance still exists, so handlers see a created session whose token is
        // already null.
        LoggedOut?.Invoke(null, System.EventArgs.Empty);

        // Dropping the instance makes IsInstanceCreated false and lets the next Login build a new
        // session.
        _instance = null;
    }

    /// <summary>
    /// Any auth-state change, whatever its bool value, ends the session.
    /// </summary>
    private void OnAuthStateChanged(object sender, bool e)
    {
        EndSession();
    }

    /// <summary>
    /// Only a call made while no session exists runs Init and ConnectToSite; otherwise the existing
    /// session is returned unchanged. A failure in either step clears the instance and returns
    /// null.
    /// </summary>
    public static AppSession Login()
    {
        if (_instance == null)
        {
            if (!GetInstance().Init())
            {
                _instance = null;
                return null;
            }
            if (!GetInstance().ConnectToSite())
            {
                _instance = null;
                return null;
            }
        }
        return GetInstance();
    }

    /// <summary>
    /// Connected means a login result is held and the service bridge reports credentials.
    /// </summary>
    public bool IsConnected()
    {
        if (GetAuthToken() == null)
        {
            return false;
        }
        return CadServiceBridge.GetCredentials() != null;
    }

    public FormatProfile GetProject()
    {
        return _project;
    }

    private void StoreProject(FormatProfile project)
    {
        _project = project;
    }

    /// <summary>
    /// The note is the one text every preset carries; the special formats name their product by
    /// the footer.
    /// </summary>
    public string GetProductName()
    {
        // Reads the project directly, so callers need a stored profile.
        if (GetProject().IsSpecialFormat())
        {
            return GetProject().PrimaryFormat().GetFooter();
        }
        return GetProject().PrimaryFormat().GetNote();
    }

    public void SetProject(FormatProfile project)
    {
        // Stored first because GetProductName below reads it.
        StoreProject(project);
        string productName = GetProductName();
        // The message box is re-initialised on every project change with the new product name. Its
        // window factory ignores the name it is passed, texts go through
        // SettingsCatalog.Translate, and actions run through ThreadMarshal.SendSync.
        MessageBoxDialog.Initialize(
            productName,
            (string name) => WebViewHostWindow.CreateWindow(),
            new Func<string, object[], string>(SettingsCatalog.Translate),
            (Action action) => ThreadMarshal.SendSync(action, null));
        ProjectChanged?.Invoke(null, EventArgs.Empty);
    }

    public CadExportController GetClient()
    {
        return _client;
    }

    private void StoreClient(CadExportController client)
    {
        _client = client;
    }

    public void SetClient(CadExportController client)
    {
        StoreClient(client);
        Connected?.Invoke(null, EventArgs.Empty);
    }

    public void OpenProject(int projectId)
    {
        // Needs a login result and a client. It queues the export request with the current token,
        // profile and CAD program, then raises Connected.
        GetClient().QueueExportRequest(GetAuthToken().GetAccessToken(), projectId, GetProject(), CadProgramRegistry.GetProgram());
        Connected?.Invoke(null, EventArgs.Empty);
    }

    public ProjectViewSite GetCurrentSite()
    {
        return _currentSite;
    }

    private void StoreCurrentSite(ProjectViewSite site)
    {
        _currentSite = site;
    }

    public static int? GetCurrentSiteId()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }
        ProjectViewSite site = GetInstance().GetCurrentSite();
        if (site == null)
        {
            return null;
        }
        return site.GetProjectId();
    }

    public static string GetCurrentSiteName()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }
        AppSession session = GetInstance();
        if (session == null)
        {
            return null;
        }
        ProjectViewSite site = session.GetCurrentSite();
        if (site == null)
        {
            return null;
        }
        return site.Name;
    }

    public bool HasCurrentSite()
    {
        return GetCurrentSite() != null;
    }

    public bool HasValidSiteId()
    {
        if (HasCurrentSite())
        {
            ProjectViewSite site = GetCurrentSite();
            if (site == null)
            {
                return false;
            }
            return site.GetProjectId() > 0;
        }
        return false;
    }

    public static bool IsCurrentSiteEnabled()
    {
        bool? blocked = IsInstanceCreated() ? GetInstance()?.GetCurrentSite().GetIsBlocked() : new bool?(true);
        if (!blocked.HasValue)
        {
            return true;
        }
        return blocked.GetValueOrDefault();
    }

    /// <summary>
    /// True only when a session exists and the current site's application list contains this type.
    /// </summary>
    public static bool HasCalbedexFreeBimApplication()
    {
        if (!IsInstanceCreated())
        {
            return false;
        }
        return GetInstance().GetCurrentSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFreeBIM);
    }

    public static bool HasCalbedexFmApplication()
    {
        if (!IsInstanceCreated())
        {
            return false;
        }
        return GetInstance().GetCurrentSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM);
    }

    public static bool HasAnyBimOrFmApplication()
    {
        return HasCalbedexFreeBimApplication() || HasCalbedexFmApplication();
    }

    /// <summary>
    /// Access follows the profile's special-format flag, not the site.
    /// </summary>
    public static bool HasProjectAccess()
    {
        if (!IsInstanceCreated())
        {
            return false;
        }
        return GetInstance().GetProject().IsSpecialFormat();
    }

    public static bool HasModuleAccess(CADModulesEnum module, bool showMessage)
    {
        if (!IsInstanceCreated())
        {
            return false;
        }
        // Module rights come from the site's CAD module list, which FindSite fills from the
        // setting's CADRights. A missing module returns false and shows the warning only when
        // showMessage is set.
        List<CADModulesEnum> modules = GetInstance().GetCurrentSite().GetCadModules();
        if (modules.Contains(module))
        {
            return true;
        }
        if (showMessage)
        {
            ShowAccessDeniedMessage();
        }
        return false;
    }

    public static void ShowAccessDeniedMessage()
    {
        string title = SettingsCatalog.Translate(StringResolver.Decode(344140845));
        string message = SettingsCatalog.Translate(StringResolver.Decode(344140865));
        // A single primary button whose callback, like the close action, does nothing, so the box
        // only informs the user.
        MessageBoxDialog.ButtonSpec[] buttons = new MessageBoxDialog.ButtonSpec[]
        {
            new MessageBoxDialog.ButtonSpec
            {
                ButtonType = MessageBoxButtonKind.Primary,
                Text = SettingsCatalog.Translate(StringResolver.Decode(344141045)),
                Callback = () => { }
            }
        };
        MessageBoxDialog.ShowMessageBox(title, message, MessageBoxIconKind.Warning, () => { }, buttons);
    }

    public void ChangeSite(ProjectViewSite site)
    {
        // A null site is ignored, and reselecting the current site ID only logs. In both cases no
        // project is reopened and SiteChanged is not raised.
        if (site == null)
        {
            return;
        }
        if (GetCurrentSite() != null && GetCurrentSite().ID == site.ID)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344141025), site.ID), null, false, false);
            return;
        }
        StoreCurrentSite(site);
        string productName = GetProductName();
        // Result refers to the site object itself, so the project id set below is visible to
        // SiteChanged handlers.
        OperationCompletedEventArgs args = new OperationCompletedEventArgs
        {
            IsCancelled = false,
            Result = GetCurrentSite(),
            Message = productName + StringResolver.Decode(344137970),
            IsCompleted = true
        };
        // Example: a site with the FM application type and no project id gets -8008. It is then
        // selected on the client, OpenProject(-8008) runs, and the availability check is skipped
        // because -8008 is not above zero. A site without that type and without an id opens
        // nothing.
        if (!GetCurrentSite().GetProjectId().HasValue)
        {
            if (GetCurrentSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
            {
                GetCurrentSite().SetProjectId(-8008);
            }
        }
        if (GetCurrentSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
        {
            GetClient().SelectItem(GetAuthToken().GetAccessToken(), GetCurrentSite());
        }
        if (GetCurrentSite().GetProjectId().HasValue)
        {
            OpenProject(GetCurrentSite().GetProjectId().Value);
        }
        if (GetCurrentSite().GetProjectId().HasValue && GetCurrentSite().GetProjectId().Value > 0)
        {
            GetClient().GetExportRequest()?.CheckAvailability();
        }
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344140559), site.GetProjectId(), site.ID), null, false, false);
        SiteChanged?.Invoke(null, args);
    }

    public static string GetUserFullName()
    {
        NordeBex.ClientLib.UserService.ViewUser user = IsInstanceCreated() ? GetInstance().GetCurrentUser() : null;
        if (user == null)
        {
            return string.Empty;
        }
        // Joins the first and last name with a decoded separator. The result is an empty string
        // when there is no session or no user.
        return string.Join(StringResolver.Decode(344073742), new string[] { user.FirstName, user.LastName });
    }

    public static string GetUserEmail()
    {
        NordeBex.ClientLib.UserService.ViewUser user = IsInstanceCreated() ? GetInstance().GetCurrentUser() : null;
        if (user == null)
        {
            return string.Empty;
        }
        return user.EMail;
    }

    public static bool IsSessionActive()
    {
        return IsInstanceCreated() && GetInstance().IsConnected();
    }

    private ProjectViewSite LoadCurrentSite()
    {
        NordeBex.ClientLib.UserService.ViewUser user = GetCurrentUser();
        string userGuid = user != null ? user.Guid : null;
        // A null user passes a null Guid to FindSite.
        ProjectViewSite site = FindSite(userGuid);
        if (site == null)
        {
            ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringResolver.Decode(344140636), null, false, false);
        }
        return site;
    }

    /// <summary>
    /// Returns null without calling the service when the identity is missing.
    /// </summary>
    private ResponseLoginAuthentication AuthenticateUser(AppIdentity identity, string accessToken)
    {
        ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringResolver.Decode(344140654), null, false, false);
        if (identity == null)
        {
            return null;
        }
        return identity.Authenticate(accessToken);
    }

    /// <summary>
    /// Builds the active site from the project setting stored for the user. The setting's SiteID is
    /// looked up in the service's site list, and that site's fields are combined with the setting's
    /// project id, CAD rights and blocked, favourite and photo values. Returns null when there is
    /// no setting or its SiteID matches no site.
    /// </summary>
    private ProjectViewSite FindSite(string userGuid)
    {
        ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringResolver.Decode(344140672), null, false, false);
        TypeNameBinder request = GetClient().GetExportRequest();
        ErrorLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringResolver.Decode(344140707), null, false, false);
        PluginProjectSetting projectSetting = request.GetProjectSetting(userGuid);
        if (projectSetting != null)
        {
            ViewSite match = GetClient().GetService().GetSites().Find(viewSite => viewSite.ID == projectSetting.SiteID);
            if (match == null)
            {
                return null;
            }
            ProjectViewSite site = new ProjectViewSite();
            site.ID = match.ID;
            site.Name = match.Name;
            site.Applications = match.Applications;
            site.AdminSiteRightsID = match.AdminSiteRightsID;
            site.ProxyUrl = match.ProxyUrl;
            site.SetProjectId(projectSetting.ProjectID);
            site.SetCadModules(projectSetting.CADRights);
            site.SetIsBlocked(projectSetting.IsBlocked);
            site.SetIsFavorited(projectSetting.IsFavorited);
            site.SetPhotoUrl(projectSetting.PhotoURL);
            return site;
        }
        return null;
    }
}
