/*
 * Runs a WPF sign-in dialog and the static helpers around it, which get an access token from a
 * user service and keep it in CredentialManager under the caller assembly's path. ShowLogin first
 * tries the stored token through TryStoredLogin and SignInWithToken, and shows the window only if
 * that fails. In the window, Continue reads the login options for the email and reveals password,
 * one-time-code or external-login controls. Sign-in work runs on the thread pool through
 * LoginViewModel.RunLogin, and external login opens a browser and polls. Every success flows
 * through the view model's handlers, then the static loginCompleted, and reaches ShowLogin's
 * handler, which stores the token and closes the window. The shared statics Defaults.DefaultName
 * and DefaultPrefix are set again before every client is created, because all paths use them.
 */
using NordeBex.ClientLib.UserService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace BoxUpload
{
    /// <summary>
    /// Login prompt interaction logic
    /// </summary>
    [ComVisible(false)]
    public sealed partial class LoginWindow : Window
    {
        /// <summary>
        /// Static and shared by every window. ShowLogin subscribes here. A window raises it once
        /// from its constructor handler with itself as sender, and SignInWithToken raises it with a
        /// null sender.
        /// </summary>
        private static EventHandler<LoginEventArgs> loginCompleted;
        /// <summary>
        /// Only SaveSession raises this, always with true.
        /// </summary>
        private static EventHandler<bool> authStateChanged;

        /// <summary>
        /// Logging methods.
        /// </summary>
        public static Action<string, Exception> ErrorReporter;
        /// <summary>
        /// Logging methods.
        /// </summary>
        public static Action<string> StatusReporter;

        /// <summary>
        /// Target name for reading, writing and deleting the stored credential. ShowLogin and
        /// SaveSession set it. While it is empty, each credential helper uses
        /// Assembly.GetCallingAssembly().Location at its own call site instead.
        /// </summary>
        private static string callerAssemblyPath;
        /// <summary>
        /// Starts true. OpenExternalLogin sets it false when a poll starts, and OnClosing sets it
        /// true. A poll attempt that fails while it is true ends the loop.
        /// </summary>
        private static bool pollingStopped = true;

        /// <summary>
        /// Maps an environment name to a service address. A null or empty result means the default
        /// passed to the constructor is used. The domain resolver on the next line works the same
        /// way.
        /// </summary>
        private Func<string, string> resolveServiceAddress;
        private Func<string, string> resolveServiceDomain;
        /// <summary>
        /// Counts the completions forwarded to loginCompleted. The constructor handler forwards
        /// only while it is zero, so each window forwards one result at most.
        /// </summary>
        private int loginCount;
        /// <summary>
        /// The redirect URL and temporary token from the last external-login request are cached so
        /// that later clicks can reuse them. OnExternalLoginClick decides when to fetch them again.
        /// </summary>
        private string externalLoginUrl = string.Empty;
        private string externalLoginToken = string.Empty;
        /// <summary>
        /// A WinForms timer that re-enables a button three seconds after Continue or external login
        /// disables it. Each Tick handler also stops the timer.
        /// </summary>
        private System.Windows.Forms.Timer loginTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The default* fields keep the constructor's values. serviceAddress and serviceDomain are
        /// switched by ApplyEnvironmentFromEmail whenever the email carries an environment prefix.
        /// </summary>
        private string defaultServiceAddress = string.Empty;
        private string serviceAddress = string.Empty;
        private string defaultServiceDomain = string.Empty;
        private string serviceDomain = string.Empty;

        public LoginWindow(string serviceAddress, Func<string, string> resolveServiceAddress, IntPtr owner, string serviceDomain = null, Func<string, string> resolveServiceDomain = null)
        {
            InitializeComponent();
            // Making the native owner handle the owner keeps this dialog tied to the host window,
            // even when the host is not a WPF window.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = owner;
            this.resolveServiceAddress = resolveServiceAddress;
            defaultServiceAddress = serviceAddress;
            this.serviceAddress = serviceAddress;
            this.resolveServiceDomain = resolveServiceDomain;
            defaultServiceDomain = serviceDomain;
            this.serviceDomain = serviceDomain;
            // The view model and its handler are skipped in design mode, so GetViewModel returns
            // null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                LoginViewModel model = new LoginViewModel();
                SetViewModel(model);
                GetViewModel().AddLoginCompletedHandler((sender, args) =>
                {
                    // Only the first completion is passed on. For example, if an external poll and
                    // a password sign-in both succeed, the second result is dropped.
                    if (loginCount == 0 && loginCompleted != null)
                    {
                        loginCount++;
                        loginCompleted(this, args);
                    }
                });
            }
            emailBox.Focus();
        }

        /// <summary>
        /// Result of login attempt.
        /// </summary>
        public sealed class LoginEventArgs : EventArgs
        {
            private string accessToken;
            private string userName;

            /// <summary>
            /// Constructor.
            /// </summary>
            public LoginEventArgs(string accessToken, string userName)
            {
                // Goes through the setters so that construction and later changes, such as
                // ShowLogin replacing an empty user name with null, use the same fields.
                SetAccessToken(accessToken);
                SetUserName(userName);
            }

            /// <summary>
            /// Access token.
            /// </summary>
            public string GetAccessToken() { return accessToken; }
            /// <summary>
            /// Access token.
            /// </summary>
            public void SetAccessToken(string value) { accessToken = value; }
            /// <summary>
            /// User name.
            /// </summary>
            public string GetUserName() { return userName; }
            /// <summary>
            /// User name.
            /// </summary>
            public void SetUserName(string value) { userName = value; }
        }

        public delegate void LoginCallback();

        /// <summary>
        /// Lock-free subscribe. Delegates are immutable, so it builds a combined copy and installs
        /// it with CompareExchange only if the field still holds the value it read. If another
        /// thread changed the field in between, it retries with the new value. The other three
        /// handler methods follow the same pattern.
        /// </summary>
        public static void AddLoginHandler(EventHandler<LoginEventArgs> handler)
        {
            EventHandler<LoginEventArgs> current = loginCompleted;
            EventHandler<LoginEventArgs> previous;
            do
            {
                previous = current;
                EventHandler<LoginEventArgs> combined = (EventHandler<LoginEventArgs>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref loginCompleted, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching subscription. If the handler is not
        /// subscribed, the list is left unchanged.
        /// </summary>
        public static void RemoveLoginHandler(EventHandler<LoginEventArgs> handler)
        {
            EventHandler<LoginEventArgs> current = loginCompleted;
            EventHandler<LoginEventArgs> previous;
            do
            {
                previous = current;
                EventHandler<LoginEventArgs> remaining = (EventHandler<LoginEventArgs>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref loginCompleted, remaining, previous);
            } while (current != previous);
        }

        public static void AddAuthStateHandler(EventHandler<bool> handler)
        {
            EventHandler<bool> current = authStateChanged;
            EventHandler<bool> previous;
            do
            {
                previous = current;
                EventHandler<bool> combined = (EventHandler<bool>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref authStateChanged, combined, previous);
            } while (current != previous);
        }

        public static void RemoveAuthStateHandler(EventHandler<bool> handler)
        {
            EventHandler<bool> current = authStateChanged;
            EventHandler<bool> previous;
            do
            {
                previous = current;
                EventHandler<bool> remaining = (EventHandler<bool>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref authStateChanged, remaining, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Once closing starts, a background poll stops at its next failed attempt instead of using
        /// up all its retries.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            pollingStopped = true;
        }

        /// <summary>
        /// Reports status, asks AuthenticationHelper to revoke the session for the email in the
        /// view model, and then shows a message box ending with that email.
        /// </summary>
        private void OnSessionLinkClick(object sender, RoutedEventArgs e)
        {
            StatusReporter(ResourceStrings.Decode(344099319));
            AuthenticationHelper.RevokeSession(GetViewModel().Email);
            MessageBox.Show(ResourceStrings.Decode(344064111) + GetViewModel().Email);
        }

        /// <summary>
        /// Here the message box appears before AuthenticationHelper.ChangePassword is called for
        /// the current email.
        /// </summary>
        private void OnPasswordLinkClick(object sender, RoutedEventArgs e)
        {
            StatusReporter(ResourceStrings.Decode(344098834));
            MessageBox.Show(ResourceStrings.Decode(344064141) + GetViewModel().Email);
            AuthenticationHelper.ChangePassword(string.Empty, GetViewModel().Email);
        }

        /// <summary>
        /// Replaces null reporters with no-op delegates so that later calls need no null checks.
        /// ShowLogin and SaveSession call it first.
        /// </summary>
        private static void EnsureReporters()
        {
            if (ErrorReporter == null)
                ErrorReporter = (message, exception) => { };
            if (StatusReporter == null)
                StatusReporter = message => { };
        }

        /// <summary>
        /// Prompt user for password and environment, immediately internally logging in.
        /// </summary>
        public static LoginEventArgs ShowLogin(string serviceAddress, Func<string, string> resolveServiceAddress, IntPtr owner, string serviceDomain, Func<string, string> resolveServiceDomain, Assembly callerAssembly)
        {
            // Captured by the handler below. It stays null if the dialog closes without a
            // completed login.
            LoginEventArgs result = null;
            EnsureReporters();

            // With no owner given, the dialog is parented to the current process's main window.
            IntPtr ownerHandle;
            if (owner != IntPtr.Zero)
                ownerHandle = owner;
            else
                ownerHandle = Process.GetCurrentProcess().MainWindowHandle;

            // Without an explicit assembly, GetCallingAssembly returns the assembly that called
            // ShowLogin, so the stored credential is kept per caller.
            if (callerAssembly != null)
                callerAssemblyPath = callerAssembly.Location;
            else
                callerAssemblyPath = Assembly.GetCallingAssembly().Location;

            // Defaults.CreateSettingsKey reads these shared statics. Every path below sets them again right
            // before creating a client, because other calls may have changed them in between.
            Defaults.DefaultPrefix = serviceDomain;
            Defaults.DefaultName = serviceAddress;
            // Runs on every completion. It stores the token, records the result, and closes the
            // window through its Dispatcher so the close happens on the window's thread. When
            // SignInWithToken raises the event, the sender is null and no window is closed.
            EventHandler<LoginEventArgs> handler = (sender, args) =>
            {
                Window window = sender as Window;
                // For interactive logins this slot holds the environment that RunLogin passes, not
                // an email. An empty environment is stored as a null user name.
                if (string.IsNullOrEmpty(args.GetUserName())) { args.SetUserName(null); }
                StoreCredentials(args.GetAccessToken(), args.GetUserName());
                result = args;
                if (window != null) window.Dispatcher.Invoke(new Action(() => window.Close()));
            };
            // Must be subscribed before TryStoredLogin, because SignInWithToken raises
            // loginCompleted synchronously inside that call.
            AddLoginHandler(handler);
            if (!TryStoredLogin(serviceAddress, resolveServiceAddress, serviceDomain, resolveServiceDomain))
            {
                StatusReporter(ResourceStrings.Decode(344098866));
                var loginPrompt = new LoginWindow(serviceAddress, resolveServiceAddress, ownerHandle, serviceDomain, resolveServiceDomain);
                // ShowDialog blocks until the handler above closes the window or the user closes
                // it.
                loginPrompt.ShowDialog();
            }
            // Unsubscribing keeps this call's closure, and its result variable, out of later
            // ShowLogin calls.
            RemoveLoginHandler(handler);
            return result;
        }

        /// <summary>
        /// The stored credential's user name is the environment name and its password is the access
        /// token. Returns false when there is no credential or when signing in with it fails.
        /// </summary>
        private static bool TryStoredLogin(string serviceAddress, Func<string, string> resolveServiceAddress, string serviceDomain, Func<string, string> resolveServiceDomain)
        {
            StatusReporter(ResourceStrings.Decode(344098887));
            NetworkCredential credential = ReadStoredCredentials();
            if (credential == null)
            {
                StatusReporter(ResourceStrings.Decode(344098917));
                return false;
            }
            string userName = credential.UserName;
            // The stored environment goes through the resolvers. An empty result falls back to the
            // caller's address or domain, so an entry saved with no environment uses the defaults.
            string address = resolveServiceAddress(userName);
            string domain = resolveServiceDomain(userName);
            if (string.IsNullOrEmpty(address))
            {
                address = serviceAddress;
            }
            if (string.IsNullOrEmpty(domain))
            {
                domain = serviceDomain;
            }
            return SignInWithToken(credential.Password, userName, address, domain);
        }

        /// <summary>
        /// Interface for C# binding.
        /// </summary>
        public LoginViewModel GetViewModel()
        {
            // This cast returns null when no view model was set, as happens in design mode.
            return (LoginViewModel)DataContext;
        }

        /// <summary>
        /// Set data context. For WPF binding.
        /// </summary>
        public void SetViewModel(LoginViewModel model)
        {
            DataContext = model;
        }

        /// <summary>
        /// Starts a password sign-in as step 1 on the thread pool, so the UI stays responsive while
        /// the request runs.
        /// </summary>
        private void OnSignInClick(object sender, RoutedEventArgs e)
        {
            GetViewModel().Password = passwordBox.Password;
            // A code box counts only while it is visible. A hidden box gives null, and RunLogin
            // then adds no input of that kind.
            string emailCode = emailCodeBox.IsVisible ? emailCodeBox.Text : null;
            string totpCode = totpBox.IsVisible ? totpBox.Text : null;
            // Environment was set by ApplyEnvironmentFromEmail on Continue, so this resolves the
            // same environment the login options came from.
            string address = resolveServiceAddress(GetViewModel().Environment);
            string domain = resolveServiceDomain(GetViewModel().Environment);
            if (string.IsNullOrEmpty(address))
            {
                address = defaultServiceAddress;
            }
            if (string.IsNullOrEmpty(domain))
            {
                domain = defaultServiceDomain;
            }
            WaitCallback callback = new WaitCallback(GetViewModel().RunLogin);
            LoginRequest request = new LoginRequest();
            request.SetStep(1);
            request.password = GetViewModel().Password;
            request.emailCode = emailCode;
            request.totpCode = totpCode;
            request.environment = GetViewModel().Environment;
            request.isPrimary = false;
            // clientId and clientSecret carry the service address and domain. RunLogin writes them
            // into Defaults before creating its client.
            request.clientId = address;
            request.clientSecret = domain;
            ThreadPool.QueueUserWorkItem(callback, request);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Moves the window up 70 units after its first render.
            Top -= 70;
        }

        /// <summary>
        /// Any edit to the email sends the form back to its first stage, with only Continue shown,
        /// because the login options depend on the email.
        /// </summary>
        private void OnEmailTextChanged(object sender, TextChangedEventArgs e)
        {
            continueButton.Visibility = Visibility.Visible;
            emailCodePanel.Visibility = Visibility.Collapsed;
            externalPanel.Visibility = Visibility.Collapsed;
            totpPanel.Visibility = Visibility.Collapsed;
            passwordPanel.Visibility = Visibility.Collapsed;
            GetViewModel().ClearMessages();
        }

        /// <summary>
        /// Parses an optional environment prefix, then asks the service for this email's login
        /// modes and reveals the matching controls. For example, modes {External} start external
        /// login at once, {External, Password} show both panels, and {Password,
        /// EmailOnetimePassword} show password plus the email-code box.
        /// </summary>
        private void OnContinueClick(object sender, RoutedEventArgs e)
        {
            if (!ApplyEnvironmentFromEmail(emailBox.Text))
            {
                return;
            }
            Defaults.DefaultName = serviceAddress;
            Defaults.DefaultPrefix = serviceDomain;
            UserServiceClient client = Defaults.CreateSettingsKey();
            try
            {
                ResponseLoginOptions options = client.GetLoginOptions(GetViewModel().Email);
                externalLoginButton.Content = options.Value.ExternalLoginButtonText;
                if (options.Value.Modes.Contains(LoginOptionsLoginModeEnum.External))
                {
                    if (!options.Value.Modes.Contains(LoginOptionsLoginModeEnum.Password))
                    {
                        // External login required only, activate external login
                        externalLoginButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                        continueButton.IsEnabled = false;
                        loginTimer.Interval = 3000;
                        loginTimer.Tick += (tickSender, tickArgs) => EnableButton(sender, e, continueButton);
                        loginTimer.Start(); //Attempt timer
                        return;
                    }
                    externalPanel.Visibility = Visibility.Visible;
                }
                // With password login, Continue is replaced by the password panel. The
                // one-time-code panels below are added only when their modes are offered.
                continueButton.Visibility = Visibility.Collapsed;
                passwordPanel.Visibility = Visibility.Visible;
                if (options.Value.Modes.Contains(LoginOptionsLoginModeEnum.EmailOnetimePassword))
                {
                    emailCodePanel.Visibility = Visibility.Visible;
                }
                if (options.Value.Modes.Contains(LoginOptionsLoginModeEnum.TimebasedOnetimePassword))
                {
                    totpPanel.Visibility = Visibility.Visible;
                }
                passwordBox.Focus();
                GetViewModel().Message = string.Empty;
            }
            catch (ApiClient.ApiTransportException requestException)
            {
                ErrorReporter(requestException.Message, requestException);
                GetViewModel().Message = requestException.Message;
            }
            catch (ApiClient.ServiceFaultException authException)
            {
                ErrorReporter(authException.Message, authException);
                GetViewModel().Message = authException.Message;
            }
            catch (Exception exception)
            {
                string message = ResourceStrings.Decode(344064441);
                ErrorReporter(message, exception);
                GetViewModel().Message = message;
            }
        }

        private bool ApplyEnvironmentFromEmail(string email)
        {
            string[] parts = email.Split(new[] { '/' }, 2);
            if (parts.Length > 1)
            {
                email = parts[1];
                string address = resolveServiceAddress(parts[0]);
                string domain = resolveServiceDomain(parts[0]);
                if (string.IsNullOrEmpty(address) || string.IsNullOrEmpty(domain))
                {
                    GetViewModel().Message = ResourceStrings.Decode(344098983);
                    return false;
                }
                serviceAddress = resolveServiceAddress(parts[0]);
                serviceDomain = resolveServiceDomain(parts[0]);
                GetViewModel().Environment = parts[0];
            }
            else
            {
                // With no prefix, the defaults are restored, so a prefix from an earlier attempt
                // does not carry over.
                serviceAddress = defaultServiceAddress;
                serviceDomain = defaultServiceDomain;
                GetViewModel().Environment = string.Empty;
            }
            GetViewModel().Email = email;
            return true;
        }

        /// <summary>
        /// Disables the button, gets or reuses a redirect, opens it and starts polling. Errors
        /// appear in the main message when the button is hidden, which is the external-only path
        /// from Continue, and otherwise in the external-login message.
        /// </summary>
        private void OnExternalLoginClick(object sender, RoutedEventArgs e)
        {
            externalLoginButton.IsEnabled = false;
            GetViewModel().ClearMessages();
            string message = null;
            Exception thrownException = null;
            try
            {
                // A new redirect and token are fetched when none is cached or when the environment
                // differs from the one being polled. Otherwise the cached token is reused.
                if (externalLoginToken == string.Empty || !GetViewModel().Environment.Equals(GetViewModel().PollingEnvironment))
                {
                    Defaults.DefaultName = serviceAddress;
                    Defaults.DefaultPrefix = serviceDomain;
                    ResponseExternalLoginRedirect redirect = Defaults.CreateSettingsKey().GetExternalLoginRedirect(GetViewModel().Email, string.Empty, ExternalLoginUtilLoginResponseTypeEnum.Poll);
                    externalLoginToken = redirect.Value.TemporarySessionToken;
                    externalLoginUrl = redirect.Value.ExternalLoginRedirectUrl;
                }
                else if (externalLoginUrl.IndexOf(ResourceStrings.Decode(344099037)) != -1)
                {
                    externalLoginUrl = externalLoginUrl.Substring(0, externalLoginUrl.IndexOf(ResourceStrings.Decode(344099037)) + 11) + GetViewModel().Email;
                }
                if (string.IsNullOrEmpty(externalLoginToken) || string.IsNullOrEmpty(externalLoginUrl))
                {
                    GetViewModel().ExternalLoginMessage = ResourceStrings.Decode(344099059);
                }
                else
                {
                    // The last argument is true when the button is hidden, so errors from this
                    // login go to the main message.
                    GetViewModel().OpenExternalLogin(externalLoginUrl, externalLoginToken, serviceAddress, serviceDomain, GetViewModel().Environment, !externalLoginButton.IsVisible);
                }
            }
            catch (ApiClient.ApiTransportException requestException)
            {
                message = ResourceStrings.Decode(344102683);
                thrownException = requestException;
            }
            catch (ApiClient.ServiceFaultException authException)
            {
                message = ResourceStrings.Decode(344102690);
                thrownException = authException;
            }
            catch (Exception unknownException)
            {
                message = ResourceStrings.Decode(344064441);
                thrownException = unknownException;
            }
            if (message != null)
            {
                ErrorReporter(message, thrownException);
                if (externalLoginButton.IsVisible)
                    GetViewModel().ExternalLoginMessage = message;
                else
                    GetViewModel().Message = message;
            }
            // Runs even after an error, so the button always comes back after three seconds.
            loginTimer.Interval = 3000;
            loginTimer.Tick += (tickSender, tickArgs) => EnableButton(sender, e, externalLoginButton);
            loginTimer.Start(); //Attempt timer
        }

        /// <summary>
        /// Exchanges a stored bearer token for a new access token and raises loginCompleted with a
        /// null sender. ShowLogin's handler then saves the new token under the same user name. Any
        /// failure is logged and returns false, so ShowLogin falls back to the dialog.
        /// </summary>
        private static bool SignInWithToken(string token, string userName, string address, string domain)
        {
            try
            {
                Defaults.DefaultName = address;
                Defaults.DefaultPrefix = domain;
                UserIdentity identity = new UserIdentity();
                identity.Value = token;
                identity.ValueType = UserIdentityTypeEnum.Bearer;
                string accessToken = AuthenticationHelper.SignInIdentity(identity).AccessToken;
                loginCompleted(null, new LoginEventArgs(accessToken, userName));
                StatusReporter(ResourceStrings.Decode(344102724));
                return true;
            }
            catch (Exception exception)
            {
                ErrorReporter(ResourceStrings.Decode(344102758), exception);
                return false;
            }
        }

        private void EnableButton(object sender, EventArgs e, Button button)
        {
            button.IsEnabled = true; //Turn the login button back on
            // Stopping the timer here makes each Start fire only once.
            loginTimer.Stop(); //Stop the login timer
        }

        /// <summary>
        /// Refreshes the stored session, updates the credential key if an assembly is given,
        /// deletes the credential stored under that key, and raises authStateChanged with true.
        /// Exceptions are logged rather than thrown.
        /// </summary>
        public static void SaveSession(Assembly assembly)
        {
            EnsureReporters();
            try
            {
                RefreshStoredSession();
                // A null assembly keeps the path from the last ShowLogin or SaveSession call.
                callerAssemblyPath = assembly == null ? callerAssemblyPath : assembly.Location;
                if (string.IsNullOrEmpty(callerAssemblyPath))
                {
                    CredentialManager.DeleteCredential(Assembly.GetCallingAssembly().Location);
                }
                else
                {
                    CredentialManager.DeleteCredential(callerAssemblyPath);
                }
                authStateChanged?.Invoke(null, true);
                StatusReporter(ResourceStrings.Decode(344102784));
            }
            catch (Exception e)
            {
                ErrorReporter(ResourceStrings.Decode(344102818), e);
            }
        }

        /// <summary>
        /// Does nothing when no credential is stored. It uses whatever address and domain Defaults
        /// hold at that moment.
        /// </summary>
        public static void RefreshStoredSession()
        {
            try
            {
                NetworkCredential credential = ReadStoredCredentials();
                if (credential != null)
                {
                    Defaults.CreateSettingsKey().RefreshSession(credential.Password);
                    StatusReporter(ResourceStrings.Decode(344102872));
                }
            }
            catch (Exception e)
            {
                ErrorReporter(ResourceStrings.Decode(344102889), e);
            }
        }

        public static void StoreCredentials(string accessToken, string userName)
        {
            try
            {
                // The user name slot holds the environment or null, and the password slot holds
                // the access token.
                NetworkCredential credential = new NetworkCredential(userName, accessToken);
                if (string.IsNullOrEmpty(callerAssemblyPath))
                {
                    CredentialManager.WriteCredential(Assembly.GetCallingAssembly().Location, credential);
                }
                else
                {
                    CredentialManager.WriteCredential(callerAssemblyPath, credential);
                }
            }
            catch (Exception e)
            {
                ErrorReporter(ResourceStrings.Decode(344102448), e);
            }
        }

        /// <summary>
        /// A read failure is logged and returns null, which callers treat the same as having no
        /// stored credential.
        /// </summary>
        private static NetworkCredential ReadStoredCredentials()
        {
            try
            {
                if (string.IsNullOrEmpty(callerAssemblyPath))
                {
                    return CredentialManager.ReadCredential(Assembly.GetCallingAssembly().Location, CredentialManager.CredentialType.Generic);
                }
                return CredentialManager.ReadCredential(callerAssemblyPath, CredentialManager.CredentialType.Generic);
            }
            catch (Exception e)
            {
                ErrorReporter(ResourceStrings.Decode(344102447), e);
                return null;
            }
        }

        /// <summary>
        /// Holds the bindable form state and runs the background sign-in work. Each setter returns
        /// early when the value is unchanged, so PropertyChanged fires only on real changes.
        /// </summary>
        public sealed class LoginViewModel : INotifyPropertyChanged
        {
            private string environment;
            /// <summary>
            /// Counts the external-login polls now running. OpenExternalLogin increments it and
            /// each poll decrements it when it ends.
            /// </summary>
            private int isPollingForAuth;
            private string pollingEnvironment;
            private string email;
            private string password;
            private string message;
            private string resetPasswordMessage;
            private string resendValidationMessage;
            private string externalLoginMessage;
            private EventHandler<LoginEventArgs> loginCompletedHandlers;

            /// <summary>
            /// CreateOperation captures the SynchronizationContext in effect when the view model is
            /// built. The window constructor builds it on the UI thread, so RunLogin's Post runs
            /// the completion handlers on that thread.
            /// </summary>
            private AsyncOperation operation = AsyncOperationManager.CreateOperation(null);

            public event PropertyChangedEventHandler PropertyChanged;

            public string Email
            {
                get { return email; }
                set
                {
                    if (email == value)
                        return;
                    email = value;
                    RaisePropertyChanged(ResourceStrings.Decode(344064325));
                }
            }

            public string Password { get { return password; } set { if (password == value) { return; } password = value; RaisePropertyChanged(ResourceStrings.Decode(344064369)); } }
            public string Environment { get { return environment; } set { if (environment == value) { return; } environment = value; RaisePropertyChanged(ResourceStrings.Decode(344099329)); } }
            public string PollingEnvironment { get { return pollingEnvironment; } set { if (pollingEnvironment == value) { return; } pollingEnvironment = value; RaisePropertyChanged(ResourceStrings.Decode(344099383)); } }
            public int IsPollingForAuth { get { return isPollingForAuth; } set { if (isPollingForAuth == value) { return; } isPollingForAuth = value; RaisePropertyChanged(ResourceStrings.Decode(344099374)); } }
            public string Message { get { return message; } set { if (message == value) { return; } message = value; RaisePropertyChanged(ResourceStrings.Decode(344076420)); } }
            public string ResetPasswordMessage { get { return resetPasswordMessage; } set { if (resetPasswordMessage == value) { return; } resetPasswordMessage = value; RaisePropertyChanged(ResourceStrings.Decode(344064354)); } }
            public string ResendValidationMessage { get { return resendValidationMessage; } set { if (resendValidationMessage == value) { return; } resendValidationMessage = value; RaisePropertyChanged(ResourceStrings.Decode(344064415)); } }
            public string ExternalLoginMessage { get { return externalLoginMessage; } set { if (externalLoginMessage == value) { return; } externalLoginMessage = value; RaisePropertyChanged(ResourceStrings.Decode(344099399)); } }

            /// <summary>
            /// The four message properties are independent, and every error path calls this first
            /// so that only the new error shows.
            /// </summary>
            public void ClearMessages()
            {
                ResendValidationMessage = string.Empty;
                ResetPasswordMessage = string.Empty;
                Message = string.Empty;
                ExternalLoginMessage = string.Empty;
            }

            private void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            public void AddLoginCompletedHandler(EventHandler<LoginEventArgs> handler)
            {
                EventHandler<LoginEventArgs> current = loginCompletedHandlers;
                EventHandler<LoginEventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<LoginEventArgs> combined = (EventHandler<LoginEventArgs>)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref loginCompletedHandlers, combined, previous);
                } while (current != previous);
            }

            public void RemoveLoginCompletedHandler(EventHandler<LoginEventArgs> handler)
            {
                EventHandler<LoginEventArgs> current = loginCompletedHandlers;
                EventHandler<LoginEventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<LoginEventArgs> remaining = (EventHandler<LoginEventArgs>)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref loginCompletedHandlers, remaining, previous);
                } while (current != previous);
            }

            /// <summary>
            /// Opens the URL in the default handler and then starts polling for the result. If the
            /// browser cannot start, it shows an error and does not poll.
            /// </summary>
            public void OpenExternalLogin(string url, string temporaryToken, string clientId, string clientSecret, string environment, bool showOnMainPanel)
            {
                LoginWindow.StatusReporter(ResourceStrings.Decode(344099452));
                try
                {
                    Process.Start(url);
                }
                catch (Exception ex)
                {
                    string errorMessage = ResourceStrings.Decode(344099487);
                    LoginWindow.ErrorReporter(errorMessage, ex);
                    if (showOnMainPanel)
                    {
                        Message = errorMessage;
                    }
                    else
                    {
                        ExternalLoginMessage = errorMessage;
                    }
                    return;
                }
                // && binds tighter than ||. A poll starts when none is running, or when exactly
                // one is running for a different environment. A third concurrent poll never
                // starts.
                if (IsPollingForAuth == 0 || IsPollingForAuth <= 1 && !environment.Equals(PollingEnvironment))
                {
                    PollingEnvironment = environment;
                    LoginWindow.pollingStopped = false;
                    IsPollingForAuth++;
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        // Up to ten attempts. A failure counts down and retries unless the window
                        // is closing or the polled environment has changed.
                        int attempts = 10;
                        bool success = false;
                        Defaults.DefaultName = clientId;
                        Defaults.DefaultPrefix = clientSecret;
                        UserServiceClient client = Defaults.CreateSettingsKey();
                        while (!success && attempts > 0)
                        {
                            attempts--;
                            LoginWindow.StatusReporter(string.Format(ResourceStrings.Decode(344099724), attempts));
                            try
                            {
                                // When the poll returns auth, it finishes as a step 0 login on
                                // this same worker thread. isPrimary sends any error to the main
                                // message.
                                ResponseAuth response = client.PollExternalLogin(temporaryToken);
                                success = true;
                                LoginRequest request = new LoginRequest();
                                request.SetStep(0);
                                request.clientId = clientId;
                                request.password = response.Auth;
                                request.environment = environment;
                                request.isPrimary = showOnMainPanel;
                                request.clientSecret = clientSecret;
                                RunLogin(request);
                            }
                            catch (Exception ex)
                            {
                                if (LoginWindow.pollingStopped)
                                    break;
                                if (!environment.Equals(PollingEnvironment))
                                    break;
                                // Only the final failed attempt shows an error to the user.
                                if (attempts > 0)
                                    continue;
                                ClearMessages();
                                string errorMessage = ResourceStrings.Decode(344099791);
                                LoginWindow.ErrorReporter(errorMessage, ex);
                                if (showOnMainPanel)
                                {
                                    Message = errorMessage;
                                }
                                else
                                {
                                    ExternalLoginMessage = errorMessage;
                                }
                            }
                        }
                        // Decremented on every exit from the loop, including success and both
                        // early breaks, so a later click can poll again.
                        IsPollingForAuth--;
                    });
                }
            }

            // (Intended to run on a background thread)
            public void RunLogin(object state)
            {
                // Expects a LoginRequest. Step 0 exchanges the auth value from an external login,
                // and step 1 signs in with the hashed password plus any one-time codes. The token
                // is posted to the completion handlers. Any other step value leaves the token null
                // but still posts.
                LoginRequest request = state as LoginRequest;
                if (request == null)
                    throw new ArgumentException(string.Format(ResourceStrings.Decode(344099512), typeof(LoginRequest), state?.GetType()));
                int step = request.GetStep();
                string clientId = request.clientId;
                string requestPassword = request.password;
                string requestEnvironment = request.environment;
                bool isPrimary = request.isPrimary;
                string clientSecret = request.clientSecret;
                try
                {
                    string accessToken = null;
                    if (step == 0)
                    {
                        LoginWindow.StatusReporter(ResourceStrings.Decode(344099528));
                        Defaults.DefaultName = clientId;
                        Defaults.DefaultPrefix = clientSecret;
                        ResponseLoginAuthentication response = Defaults.CreateSettingsKey().LoginWithAuth(requestPassword);
                        accessToken = response.Auth;
                    }
                    else if (step == 1)
                    {
                        LoginWindow.StatusReporter(ResourceStrings.Decode(344099078));
                        List<UserAuthenticationInput> inputs = new List<UserAuthenticationInput>
                        {
                            new UserAuthenticationInput
                            {
                                CodeType = UserAuthenticationInputTypeEnum.HashedPassword,
                                Code = requestPassword
                            }
                        };
                        // Each code is added only when non-null, which OnSignInClick ensures by
                        // checking that its box is visible.
                        if (request.emailCode != null)
                        {
                            LoginWindow.StatusReporter(ResourceStrings.Decode(344099164));
                            inputs.Add(new UserAuthenticationInput
                            {
                                CodeType = UserAuthenticationInputTypeEnum.EmailOnetimePassword,
                                Code = request.emailCode
                            });
                        }
                        if (request.totpCode != null)
                        {
                            LoginWindow.StatusReporter(ResourceStrings.Decode(344099198));
                            inputs.Add(new UserAuthenticationInput
                            {
                                CodeType = UserAuthenticationInputTypeEnum.TimebasedOneTimePassword,
                                Code = request.totpCode
                            });
                        }
                        Defaults.DefaultName = clientId;
                        Defaults.DefaultPrefix = clientSecret;
                        accessToken = AuthenticationHelper.SignInWithInputs(Email, inputs).AccessToken;
                    }
                    // The environment is passed in the user name slot, which is why ShowLogin
                    // stores it as the credential's user name.
                    operation.Post(notifyState =>
                    {
                        EventHandler<LoginEventArgs> handlers = loginCompletedHandlers;
                        handlers(this, new LoginEventArgs(accessToken, requestEnvironment));
                    }, null);
                }
                catch (AuthenticationHelper.RemoteRejectedException loginRequired)
                {
                    ClearMessages();
                    Message = ResourceStrings.Decode(344064441);
                    LoginWindow.ErrorReporter(Message, loginRequired);
                }
                catch (AuthenticationHelper.RemoteExpiredException validationRequired)
                {
                    ClearMessages();
                    Message = ResourceStrings.Decode(344064429);
                    ResendValidationMessage = ResourceStrings.Decode(344064458);
                    LoginWindow.ErrorReporter(Message, validationRequired);
                }
                catch (AuthenticationHelper.RemoteLockedException resetRequired)
                {
                    ClearMessages();
                    Message = ResourceStrings.Decode(344064491);
                    ResetPasswordMessage = ResourceStrings.Decode(344064055);
                    LoginWindow.ErrorReporter(Message, resetRequired);
                }
                catch (ApiClient.ServiceFaultException responseException)
                {
                    ClearMessages();
                    string errorMessage = responseException.Message;
                    // The service's own text is kept only for the error code given by
                    // ResourceStrings.Decode(344064042). Every other code shows the generic
                    // message.
                    if (responseException.ErrorCode != ResourceStrings.Decode(344064042))
                    {
                        errorMessage = ResourceStrings.Decode(344099203);
                    }
                    LoginWindow.ErrorReporter(errorMessage, responseException);
                    // Password sign-ins and primary external logins report on the main panel, and
                    // the others on the external-login panel.
                    if (step == 1 || isPrimary)
                    {
                        Message = errorMessage;
                    }
                    else
                    {
                        ExternalLoginMessage = errorMessage;
                    }
                }
                catch (Exception exception)
                {
                    string errorMessage = ResourceStrings.Decode(344099203);
                    LoginWindow.ErrorReporter(errorMessage, exception);
                    ClearMessages();
                    if (step == 1 || isPrimary)
                    {
                        Message = errorMessage;
                    }
                    else
                    {
                        ExternalLoginMessage = errorMessage;
                    }
                }
            }
        }

        /// <summary>
        /// Work item passed to RunLogin on the thread pool. clientId and clientSecret carry the
        /// service address and domain. Step 0 means external auth and step 1 means password
        /// sign-in.
        /// </summary>
        private sealed class LoginRequest
        {
            internal string password;
            internal string environment;
            internal bool isPrimary;
            internal string emailCode;
            internal string totpCode;
            internal string clientId;
            internal string clientSecret;
            private int step;

            public int GetStep()
            {
                return step;
            }

            internal void SetStep(int value)
            {
                step = value;
            }
        }
    }
}
