/*
 * Holds the plugin's single user session: the host command handle and its token, the view user,
 * the open project, the site service and the selected site. Login creates the lazy singleton and
 * runs _init, which gets the handle, subscribes to host login changes, opens the project, creates
 * the site service and authenticates. Login then runs _initBim, which loads the site and applies
 * its project id. If either step fails, Login drops the instance and returns null. Static helpers
 * return defaults when no session exists. Logout, or any host login change, runs _reset, which
 * unsubscribes, raises session-ended and clears the singleton.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using NordeBex.ClientLib.UserService;
using TalbeZa.SharedCommands.MessageBoxCommands;
using PluginCore.RPC;
using SetupWizard;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class UserSession2
{
    /// <summary>
    /// Null means no session; IsInitialized tests only this field, so an instance that is still
    /// inside Login already counts as initialized.
    /// </summary>
    private static Lazy<UserSession2> _lazyInstance;
    private PluginHost.CommandHandle _currentUser;
    private ViewUser _user;
    private EventHandler<EventArgs> _eventHandler;
    private BuildSession _project;
    private EventHandler<EventArgs> _eventHandler2;
    private SiteService _siteService;
    private EventHandler<EventArgs> _siteChanged;
    private EventHandler<StatusEventArgs> _siteSwitched;
    private BuildingRecord _site;

    /// <summary>
    /// A Lazy is created only when none exists, so every later call returns the same instance until
    /// the field is cleared.
    /// </summary>
    private static UserSession2 _createInstance()
    {
        if (!IsInitialized())
        {
            _lazyInstance = new Lazy<UserSession2>(() => new UserSession2());
        }

        return _lazyInstance.Value;
    }

    public PluginHost.CommandHandle GetCurrentUser()
    {
        return _currentUser;
    }

    private void SetCurrentUser(PluginHost.CommandHandle value)
    {
        _currentUser = value;
    }

    public ViewUser GetViewUser()
    {
        return _user;
    }

    private void SetViewUser(ViewUser value)
    {
        _user = value;
    }

    public static String GetUserToken()
    {
        if (IsInitialized()) return _createInstance().GetCurrentUser().GetToken();
        // Without a session callers get an empty string rather than null.
        return string.Empty;
    }

    public static bool IsInitialized()
    {
        return _lazyInstance != null;
    }

    public static void Logout()
    {
        if (IsInitialized())
        {
            _createInstance()._reset();
        }
    }

    private Boolean _init()
    {
        // The handle is requested with the process's main window handle; a null handle or an empty
        // token ends _init before anything is subscribed or opened.
        SetCurrentUser(PluginEntry.CreateCommand(StringTable.GetString(-417506151),
            Process.GetCurrentProcess().MainWindowHandle));

        if (GetCurrentUser() == null || string.IsNullOrEmpty(GetCurrentUser()?.GetToken())) return false;

        // From here on, any host login change, in either direction, ends this session through
        // _AgmsChanged.
        PluginHost.AddLoggedInChanged(_AgmsChanged);

        // The project is opened before the site service exists, so ProjectOpened handlers run
        // while GetSiteService still returns null.
        var session = new BuildSession(GetCurrentUser().GetSessionData());
        OpenProject(session);

        var siteService = new SiteService(this);
        InitializeSiteService(siteService);

        // With no application context the result is null, so the view user stays null and _getSite
        // later looks up settings with a null id.
        var sessionObj = _authenticate(siteService.GetApplicationContext(), GetCurrentUser().GetToken());

        SetViewUser(sessionObj?.User);

        // These run even when authentication returned null; only a missing handle or token makes
        // _init return false.
        AppState.Reset();
        UiDispatcher.Initialize();

        return true;
    }

    private Boolean _initBim()
    {
        // Both checks depend on _init having set the project and the site service, so _initBim
        // must run after it.
        ValidationHelper2.NotNull(GetProject(), StringTable.GetString(-417564242), StringTable.GetString(-417564226));
        ValidationHelper2.NotNull(GetSiteService(), StringTable.GetString(-417564201), StringTable.GetString(-417564380));

        // Lookup failures are logged rather than thrown; the site stays unset and the checks below
        // handle it.
        try
        {
            SetSite(_getSite());
        }
        catch (ApplicationContextBase.ServiceFaultException ex) { AppLogger.GetInstance().Log(ex.Message, ex, false, false); }
        catch (ApplicationContextBase.ApiException ex) { AppLogger.GetInstance().Log(StringTable.GetString(-417564350), ex, false, false); }
        catch (Exception ex) { AppLogger.GetInstance().Log(StringTable.GetString(-417564015), ex, true, false); }

        // With no site the no-site panel is shown, and the active-site check below then fails too,
        // so Login returns null.
        if (!HasSite())
        {
            AppLogger.GetInstance().Log(StringTable.GetString(-417563939), null, false, false);
            SiteViewPanel.ShowNoSite();
        }

        // A site whose project id is null or not positive is inactive; for example, a project id
        // of 0 makes Login fail.
        if (!HasActiveSite())
        {
            AppLogger.GetInstance().Log(StringTable.GetString(-417564131), null, false, false);
            return false;
        }

        AppLogger.GetInstance().Log(string.Format(StringTable.GetString(-417564066), GetSite().ID, GetSite().ID), null, false, false);

        // This is always true here, because HasActiveSite required a positive project id.
        if (GetSite().GetProjectId().HasValue)
        {
            ApplySiteId(GetSite().GetProjectId().Value);
        }

        LoggingBridge.ConfigureLogging(GetCurrentUser().GetToken(), GetSiteService().GetFolderProvider(), false);

        return true;
    }

    public void AddSessionEnded(EventHandler<EventArgs> action)
    {
        _eventHandler += action;
    }

    public void RemoveSessionEnded(EventHandler<EventArgs> action)
    {
        _eventHandler -= action;
    }

    private void _reset()
    {
        // Unsubscribing first stops later host login changes from calling Logout for this ended
        // session.
        PluginHost.RemoveLoggedInChanged(_AgmsChanged);
        SetCurrentUser(null);
        AppLogger.GetInstance().Log(StringTable.GetString(-417563770), null, false, false);
        // Handlers run while the singleton still exists but after the current user was cleared.
        _eventHandler?.Invoke(null, EventArgs.Empty);
        // The next Login builds a new instance; handlers added to this instance are not carried
        // over.
        _lazyInstance = null;
    }

    /// <summary>
    /// The loggedIn flag is ignored, so both login and logout in the host end this session.
    /// </summary>
    private void _AgmsChanged(Object sender, Boolean loggedIn)
    {
        Logout();
    }

    public static UserSession2 Login()
    {
        // When a session already exists, Login returns it without running the init steps again.
        if (_lazyInstance == null)
        {
            if (!_createInstance()._init())
            {
                // Clearing the field makes IsInitialized false again, so a later Login starts from
                // scratch.
                _lazyInstance = null;
                return null;
            }

            if (!_createInstance()._initBim())
            {
                _lazyInstance = null;
                return null;
            }
        }

        return _createInstance();
    }

    public Boolean IsLoggedIn()
    {
        // Being logged in requires both a handle and non-null host credentials.
        if (GetCurrentUser() != null) return PluginEntry.GetCredentials() != null;
        return false;
    }

    public BuildSession GetProject()
    {
        return _project;
    }

    private void SetProject(BuildSession value)
    {
        _project = value;
    }

    public void AddProjectOpened(EventHandler<EventArgs> action)
    {
        _eventHandler2 += action;
    }

    public void RemoveProjectOpened(EventHandler<EventArgs> action)
    {
        _eventHandler2 -= action;
    }

    public string GetProjectPath()
    {
        // Uses the project folder when a project is open, otherwise the default folder.
        if (GetProject().IsProjectOpen()) return GetProject().GetLocation().GetProjectFolder();
        return GetProject().GetLocation().GetDefaultFolder();
    }

    public void OpenProject(BuildSession session)
    {
        SetProject(session);
        var path = GetProjectPath();

        // The message box service is initialized again with the current path each time a project
        // is opened.
        MessageBoxService.Initialize(path,
            _ => ProjectLoader.Load(),
            Localizer.Translate,
            action => UiDispatcher.Invoke(action, null));

        _eventHandler2?.Invoke(null, EventArgs.Empty);
    }

    public SiteService GetSiteService()
    {
        return _siteService;
    }

    private void SetSiteService(SiteService value)
    {
        _siteService = value;
    }

    public void AddSiteChanged(EventHandler<EventArgs> action)
    {
        _siteChanged += action;
    }

    public void RemoveSiteChanged(EventHandler<EventArgs> action)
    {
        _siteChanged -= action;
    }

    public void InitializeSiteService(SiteService siteService)
    {
        SetSiteService(siteService);
        _siteChanged?.Invoke(null, EventArgs.Empty);
    }

    public void ApplySiteId(Int32 siteId)
    {
        // Requires a session with a current user, a site service and a project; SiteChanged fires
        // after the selection.
        GetSiteService().SelectSite(GetCurrentUser().GetToken(), siteId, GetProject(), ProgramContext.GetProgram());
        _siteChanged?.Invoke(null, EventArgs.Empty);
    }

    public void AddSiteSwitched(EventHandler<StatusEventArgs> action)
    {
        _siteSwitched += action;
    }

    public void RemoveSiteSwitched(EventHandler<StatusEventArgs> action)
    {
        _siteSwitched -= action;
    }

    public BuildingRecord GetSite()
    {
        return _site;
    }

    private void SetSite(BuildingRecord value)
    {
        _site = value;
    }

    public static Int32? GetSiteId()
    {
        if (!IsInitialized()) return null;

        return _createInstance().GetSite()?.GetProjectId();
    }

    public static String GetSiteName()
    {
        if (IsInitialized()) return _createInstance()?.GetSite()?.Name;
        return null;
    }

    public Boolean HasSite()
    {
        return GetSite() != null;
    }

    public Boolean HasActiveSite()
    {
        if (!HasSite()) return false;

        var site = GetSite();
        if (site == null) return false;

        // In this lifted comparison a null project id yields false.
        return site.GetProjectId() > 0;
    }

    public static Boolean HasCadAccess()
    {
        // With no session, CAD access is granted; a null rights value also counts as granted.
        bool? hasRights = IsInitialized() ? _createInstance()?.GetSite().HasCadRights() : true;
        return hasRights ?? true;
    }

    public static Boolean HasFreeBimApplication()
    {
        if (!IsInitialized()) return false;
        return _createInstance().GetSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFreeBIM);
    }

    public static Boolean HasFmApplication()
    {
        if (!IsInitialized()) return false;
        return _createInstance().GetSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM);
    }

    public static Boolean HasAnyApplication()
    {
        return HasFreeBimApplication() || HasFmApplication();
    }

    public static Boolean HasOpenProject()
    {
        if (!IsInitialized()) return false;
        return _createInstance().GetProject().IsProjectOpen();
    }

    public static Boolean HasCadModule(CADModulesEnum cadModule, Boolean showPopup)
    {
        if (!IsInitialized()) return false;
        // The popup is shown only when the module is missing and showPopup is true.
        var modules = _createInstance().GetSite().GetCadModules();

        if (modules.Contains(cadModule)) return true;

        if (showPopup)
        {
            ShowLicenseMessage();
        }

        return false;
    }

    public static void ShowLicenseMessage()
    {
        var msg = Localizer.Translate(StringTable.GetString(-417563757));
        var title = Localizer.Translate(StringTable.GetString(-417563649));

        var buttons = new[]
        {
            new MessageBoxService.ButtonSpec
            {
                ButtonType = MessageBoxButtonType.Ok,
                ButtonText = Localizer.Translate(StringTable.GetString(-417563829)),
                Callback = () => { }
            }
        };

        // All callbacks are empty, so the dialog only informs the user.
        MessageBoxService.Show(msg, title, MessageBoxIconKind.Warning, () => { }, buttons);
    }

    public void SwitchSite(BuildingRecord site)
    {
        // A null site is ignored, and a site with the same ID as the current one only logs a
        // message, with no events.
        if (site == null) return;
        if (GetSite() != null && GetSite().ID == site.ID)
        {
            AppLogger.GetInstance().Log(string.Format(StringTable.GetString(-417563809), site.ID), null, false, false);
            return;
        }

        SetSite(site);

        var path = GetProjectPath();
        // The args hold a reference to the site, so project id changes made below are visible to
        // SiteSwitched handlers.
        var args = new StatusEventArgs
        {
            isCancelled = false,
            payload = GetSite(),
            message = path + StringTable.GetString(-417564852),
            isHandled = true
        };

        // A site with the CalbedexFM application and no project id gets the fixed project id
        // -8008, so ApplySiteId below receives a value.
        if (!GetSite().GetProjectId().HasValue)
        {
            if (GetSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
            {
                GetSite().SetProjectId(-8008);
            }
        }

        if (GetSite().Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
        {
            GetSiteService().OpenFmSite(GetCurrentUser().GetToken(), GetSite());
        }

        ApplySiteId(GetSite().GetProjectId().Value);

        // Folders reload only for a positive project id, so the -8008 id skips this step.
        if (GetSite().GetProjectId().HasValue)
        {
            if (GetSite().GetProjectId().Value > 0)
            {
                GetSiteService().GetFolderProvider()?.LoadFolders();
            }
        }

        // The site parameter is the object that was just set, so this logs the project id as
        // updated above.
        AppLogger.GetInstance().Log(string.Format(StringTable.GetString(-417563471), site.GetProjectId().Value, site.ID), null, false, false);

        // Handlers receive a message built from the project path that was read right after the
        // site was set.
        _siteSwitched?.Invoke(null, args);
    }

    public static String GetUserFullName()
    {
        var viewUser = IsInitialized() ? _createInstance().GetViewUser() : null;
        if (viewUser == null) return string.Empty;
        // Joins the first and last names with a separator from the string table.
        return string.Join(StringTable.GetString(-417500752), new[] { viewUser.FirstName, viewUser.LastName });
    }

    public static String GetUserEmail()
    {
        var viewUser = IsInitialized() ? _createInstance().GetViewUser() : null;
        // An empty string, not null, is returned when there is no view user.
        return viewUser == null ? string.Empty : viewUser.EMail;
    }

    public static bool IsAuthenticated()
    {
        return IsInitialized() && _createInstance().IsLoggedIn();
    }

    private BuildingRecord _getSite()
    {
        // Without a view user the folder provider is asked for settings with a null id.
        String id = GetViewUser() == null ? null : GetViewUser().Guid;

        var site = _getProjectSettingsFromIdServices(id);
        if (site == null)
        {
            AppLogger.GetInstance().Log(
                MethodBase.GetCurrentMethod()?.Name + StringTable.GetString(-417563422), null, false, false);
        }

        return site;
    }

    private ResponseLoginAuthentication _authenticate(ApplicationContext context, string token)
    {
        AppLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringTable.GetString(-417563440), null, false, false);
        if (context == null) return null;
        return context.Login(token);
    }

    private BuildingRecord _getProjectSettingsFromIdServices(string id)
    {
        AppLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringTable.GetString(-417563586), null, false, false);
        var folderProvider = GetSiteService().GetFolderProvider();
        AppLogger.GetInstance().Log(MethodBase.GetCurrentMethod()?.Name + StringTable.GetString(-417563619), null, false, false);
        // The user's project setting supplies a SiteID, which is matched against the gateway's
        // view sites; if there is no setting or no matching site, the result is null.
        var projectSetting = folderProvider.GetProjectSetting(id);
        if (projectSetting != null)
        {
            var result = GetSiteService().GetUserGateway().GetViewSites().Find(x => x.ID == projectSetting.SiteID);
            if (result == null) return null;
            else
            {
                // The record combines site fields from the gateway with project, rights, blocked,
                // favorite and photo fields from the project setting.
                var site = new BuildingRecord();
                site.ID = result.ID;
                site.Name = result.Name;
                site.Applications = result.Applications;
                site.AdminSiteRightsID = result.AdminSiteRightsID;
                site.ProxyUrl = result.ProxyUrl;
                site.SetProjectId(projectSetting.ProjectID);
                site.SetCadRights(projectSetting.CADRights);
                site.SetIsBlocked(projectSetting.IsBlocked);
                site.SetIsFavorite(projectSetting.IsFavorited);
                site.SetPhotoUrl(projectSetting.PhotoURL);

                return site;
            }
        }

        return null;
    }
}
