/*
 * A wizard login page and its view model. In normal runtime mode the constructor prefills the
 * e-mail and the decrypted stored password from SessionStore, makes a LoginViewModel the
 * DataContext, and forwards the view model's two callbacks to the page's own handler lists.
 * SubmitLogin copies the inputs, sets LoginEnabled to false and runs LoginViewModel.Login on a
 * thread-pool thread. Login authenticates and posts the success work (token, session store,
 * logged-in callbacks) to the synchronization context captured when the view model was built. Each
 * LoginEnabled change is posted the same way and reaches subscribers of m_Next, and failures leave
 * a German text in Message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Net.Http;
using Newtonsoft.Json;

namespace SetupWizard
{
    /// <summary>
    /// Interaction logic for LoginForm.xaml
    /// </summary>
    public sealed partial class LoginControl : UserControl, IWizardPage
    {
        /// <summary>
        /// Handlers run with null sender and null arguments each time the view model posts a
        /// LoginEnabled change, for both false and true.
        /// </summary>
        private EventHandler m_Next;
        /// <summary>
        /// Handlers run on the captured context after a login has stored its token.
        /// </summary>
        private VoidCallback m_GainFocus;

        public LoginControl()
        {
            InitializeComponent();

            // In the designer no view model is created, so DataContext stays as the markup leaves
            // it.
            if (DesignerProperties.GetIsInDesignMode(this) == false)
            {
                LoginViewModel loginFormFields = new LoginViewModel();
                loginFormFields.Email = SessionStore.Current().GetUsername();
                if (SessionStore.Current().GetPassword() != null)
                {
                    // The stored password is decrypted only when it is neither null nor empty;
                    // otherwise Password stays null.
                    if (SessionStore.Current().GetPassword() != string.Empty)
                    {
                        loginFormFields.Password = new PasswordProtector().Decrypt(SessionStore.Current().GetPassword());
                    }
                }

                SetViewModel(loginFormFields);
                GetViewModel().AddLoginEnabledHandler(delegate ()
                {
                    if (m_Next != null)
                    {
                        m_Next(null, null);
                    }
                });

                GetViewModel().AddLoggedInHandler(delegate ()
                {
                    if (m_GainFocus != null)
                    {
                        m_GainFocus();
                    }
                });

                this.EmailInput.Text = GetViewModel().Email;
                this.PasswordInput.Password = GetViewModel().Password;
                // LoginEnabled starts false in a new view model, so this raises PropertyChanged
                // and posts a change notification.
                GetViewModel().LoginEnabled = true;
            }

            this.Loaded += OnLoaded;
        }

        #region
        public ExportOptions Options
        {
            set
            {
                // Must be set before a login succeeds, because the success callback writes the
                // token into Owner.Token.
                GetViewModel().Owner = value;
            }
        }

        public string Title
        {
            get
            {
                return "Anmeldung in Cloudora";
            }
        }

        public bool NextEnabled
        {
            get
            {
                // Mirrors LoginEnabled, so it is false while a login request is in progress.
                return GetViewModel().LoginEnabled;
            }
        }

        public void DoNothing()
        {
        }

        public bool SkipPage
        {
            get { return false; }
        }

        /// <summary>
        /// Lock-free add: reads the current delegate list, builds a combined copy, and stores it
        /// only if the field still holds the list that was read. Otherwise it retries with the
        /// newly seen list, so two concurrent adds both keep their handler.
        /// </summary>
        public void AddLoggedInHandler(VoidCallback value)
        {
            VoidCallback action = this.m_GainFocus;
            VoidCallback action2;
            do
            {
                action2 = action;
                VoidCallback value2 = (VoidCallback)Delegate.Combine(action2, value);
                action = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.m_GainFocus, value2, action2);
            }
            while (action != action2);
        }

        public void RemoveLoggedInHandler(VoidCallback value)
        {
            // Same compare-and-swap loop with Delegate.Remove; removing a handler that is not in
            // the list leaves it unchanged, and removing the last one leaves null.
            VoidCallback gainFocus = this.m_GainFocus;
            VoidCallback action;
            do
            {
                action = gainFocus;
                VoidCallback value2 = (VoidCallback)Delegate.Remove(action, value);
                gainFocus = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.m_GainFocus, value2, action);
            }
            while (gainFocus != action);
        }

        public void AddLoginEnabledChangedHandler(EventHandler value)
        {
            // Same compare-and-swap loop as AddLoggedInHandler, applied to m_Next.
            EventHandler EventHandler = this.m_Next;
            EventHandler EventHandler2;
            do
            {
                EventHandler2 = EventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(EventHandler2, value);
                EventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_Next, value2, EventHandler2);
            }
            while (EventHandler != EventHandler2);
        }

        public void RemoveLoginEnabledChangedHandler(EventHandler value)
        {
            // Same compare-and-swap removal loop, applied to m_Next.
            EventHandler EventHandler = this.m_Next;
            EventHandler EventHandler2;
            do
            {
                EventHandler2 = EventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(EventHandler2, value);
                EventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_Next, value2, EventHandler2);
            }
            while (EventHandler != EventHandler2);
        }

        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            // Uses the view model's Email, which is refreshed from the text box only by
            // SubmitLogin and ResetPassword_Click, so it can differ from what is currently typed.
            MessageBox.Show("Registrierung von einem neuen Konto in Cloudora für E-Mail-Adresse " + GetViewModel().Email);
            AuthApi.RevokeSession(GetViewModel().Email);
        }

        private void ResetPassword_Click(object sender, RoutedEventArgs e)
        {
            // Copies the typed e-mail first, so the message and the call below use the current
            // input.
            GetViewModel().Email = this.EmailInput.Text;
            MessageBox.Show("Kennwort zurücksetzen für E-Mail-Adresse " + GetViewModel().Email);
            AuthApi.ChangePassword(string.Empty, GetViewModel().Email);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // An empty e-mail box gets focus; after a prefill from the store the cursor goes
            // straight to the password box.
            if (string.IsNullOrEmpty(EmailInput.Text))
            {
                EmailInput.Focus();
            }
            else
            {
                PasswordInput.Focus();
            } 
        }
        #endregion

        public LoginViewModel GetViewModel()
        {
            // Hard cast: a DataContext of another type throws InvalidCastException, and a null
            // DataContext gives null.
            LoginViewModel loginFormFields = (LoginViewModel)this.DataContext;
            return loginFormFields;
        }

        public void SetViewModel(LoginViewModel value)
        {
            this.DataContext = value;
        }

        #region Background worker
        /// <summary>
        /// Anmelden beim Backend und holen des Authentiz_tokens
        /// </summary>
        public void SubmitLogin()
        {
            // The worker reads Email and Password from the view model, so the current inputs must
            // be copied in before it is queued.
            this.GetViewModel().Email = this.EmailInput.Text;
            this.GetViewModel().Password = this.PasswordInput.Password;

            // Disabling first turns NextEnabled off and, through the posted notification, also
            // reaches m_Next; Login sets it back to true when it finishes.
            this.GetViewModel().LoginEnabled = false;
            // Login runs on a thread-pool thread with null state, so the UI stays responsive while
            // the backend is called.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().Login));
        }
        #endregion

        /// <summary>
        /// Separate class to store object used in the login page UI.
        /// </summary>
        public sealed class LoginViewModel : INotifyPropertyChanged
        {
            // Fields
            public ExportOptions Owner;
            private bool m_LoginEnabled;
            private string m_Email;
            private string m_Password;
            private string m_Message;
            private string m_ResetPasswordMessage;
            private string m_ResendValidationMessage;
            private PropertyChangedEventHandler PropertyChanged_;
            /// <summary>
            /// Run on the captured context after a successful login; the page routes it to
            /// m_GainFocus.
            /// </summary>
            private VoidCallback TokenAcquired_;
            /// <summary>
            /// Run through NotifyLoginEnabledChanged each time LoginEnabled actually changes.
            /// </summary>
            private VoidCallback LoginEnabledChanged_;
            /// <summary>
            /// Created while the view model is constructed, so it captures the synchronization
            /// context current then, which is the UI thread's when the page constructor creates it;
            /// Post queues callbacks there.
            /// </summary>
            private readonly AsyncOperation m_asyncOp = AsyncOperationManager.CreateOperation(null);

            public LoginViewModel()
            {
            }

            #region

            public bool LoginEnabled
            {
                get
                {
                    return m_LoginEnabled;
                }
                set
                {
                    // Setting the same value raises neither PropertyChanged nor a posted
                    // notification.
                    if (value == m_LoginEnabled) return;
                    m_LoginEnabled = value;
                    OnPropertyChanged(nameof(LoginEnabled));
                    // Posted rather than invoked directly, so subscribers run on the captured
                    // context even when Login changes the value on the worker thread.
                    m_asyncOp.Post(NotifyLoginEnabledChanged, null);
                }
            }

            public string Email
            {
                get
                {
                    return m_Email;
                }

                set
                {
                    // Strings compare by value, so assigning equal text raises no change
                    // notification.
                    if (value == m_Email) return;
                    m_Email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }

            public string Password
            {
                get
                {
                    return m_Password;
                }

                set
                {
                    if (value == m_Password) return;
                    m_Password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }

            public string Message
            {
                get
                {
                    return m_Message;
                }
                set
                {
                    if (value == m_Message) return;
                    m_Message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }

            public string ResetPasswordMessage
            {
                get
                {
                    return m_ResetPasswordMessage;
                }
                set
                {
                    if (value == m_ResetPasswordMessage) return;
                    m_ResetPasswordMessage = value;
                    OnPropertyChanged(nameof(ResetPasswordMessage));
                }
            }

           public string ResendValidationMessage
            {
                get
                {
                    return m_ResendValidationMessage;
                }
                set
                {
                    if (value == m_ResendValidationMessage) return;
                    m_ResendValidationMessage = value;
                    OnPropertyChanged(nameof(ResendValidationMessage));
                }
            }

            /// <summary>
            /// Every failure branch calls this first, so a hint from an earlier attempt does not
            /// stay next to a new error; going from null to empty still raises a change.
            /// </summary>
            public void ClearSecondaryMessages()
            {
                ResendValidationMessage = String.Empty;
                ResetPasswordMessage = String.Empty;
            }
            private void OnPropertyChanged(string info)
            {
                // Raised synchronously on the calling thread, which during Login's failure
                // branches is the worker thread.
                if (PropertyChanged_ != null)
                {
                    PropertyChanged_(this, new PropertyChangedEventArgs(info));
                }
            }

            /// <summary>
            /// Both accessors use the same compare-and-swap loop as the handler methods above.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler PropertyChangedEventHandler = this.PropertyChanged_;
                    PropertyChangedEventHandler PropertyChangedEventHandler2;
                    do
                    {
                        PropertyChangedEventHandler2 = PropertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEventHandler2, value);
                        PropertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChanged_, value2, PropertyChangedEventHandler2);
                    }
                    while (PropertyChangedEventHandler != PropertyChangedEventHandler2);
                }
                remove
                {
                    PropertyChangedEventHandler PropertyChangedEventHandler = this.PropertyChanged_;
                    PropertyChangedEventHandler PropertyChangedEventHandler2;
                    do
                    {
                        PropertyChangedEventHandler2 = PropertyChangedEventHandler;
                        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEventHandler2, value);
                        PropertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChanged_, value2, PropertyChangedEventHandler2);
                    }
                    while (PropertyChangedEventHandler != PropertyChangedEventHandler2);
                }
            }

            public void AddLoggedInHandler(VoidCallback value)
            {
                VoidCallback tokenAcquired = this.TokenAcquired_;
                VoidCallback tokenAcquired2;
                do
                {
                    tokenAcquired2 = tokenAcquired;
                    VoidCallback value2 = (VoidCallback)Delegate.Combine(tokenAcquired2, value);
                    tokenAcquired = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.TokenAcquired_, value2, tokenAcquired2);
                }
                while (tokenAcquired != tokenAcquired2);
            }

            public void RemoveLoggedInHandler(VoidCallback value)
            {
                VoidCallback tokenAcquired = this.TokenAcquired_;
                VoidCallback tokenAcquired2;
                do
                {
                    tokenAcquired2 = tokenAcquired;
                    VoidCallback value2 = (VoidCallback)Delegate.Remove(tokenAcquired2, value);
                    tokenAcquired = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.TokenAcquired_, value2, tokenAcquired2);
                }
                while (tokenAcquired != tokenAcquired2);
            }

            public void AddLoginEnabledHandler(VoidCallback value)
            {
                VoidCallback loginEnabledChanged = this.LoginEnabledChanged_;
                VoidCallback loginEnabledChanged2;
                do
                {
                    loginEnabledChanged2 = loginEnabledChanged;
                    VoidCallback value2 = (VoidCallback)Delegate.Combine(loginEnabledChanged2, value);
                    loginEnabledChanged = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.LoginEnabledChanged_, value2, loginEnabledChanged2);
                }
                while (loginEnabledChanged != loginEnabledChanged2);
            }

            public void RemoveLoginEnabledHandler(VoidCallback value)
            {
                VoidCallback loginEnabledChanged = this.LoginEnabledChanged_;
                VoidCallback loginEnabledChanged2;
                do
                {
                    loginEnabledChanged2 = loginEnabledChanged;
                    VoidCallback value2 = (VoidCallback)Delegate.Remove(loginEnabledChanged2, value);
                    loginEnabledChanged = System.Threading.Interlocked.CompareExchange<VoidCallback>(ref this.LoginEnabledChanged_, value2, loginEnabledChanged2);
                }
                while (loginEnabledChanged != loginEnabledChanged2);
            }

            private void NotifyLoginEnabledChanged(object x)
            {
                // The state argument is ignored; it exists only to match SendOrPostCallback.
                if (LoginEnabledChanged_ != null)
                {
                    LoginEnabledChanged_();
                }
            }
            #endregion

            #region Background worker

            /// <summary>
            /// Hintergrundprozess für die Anmeldung am Backend-System.
            /// </summary>
            /// <param name="x"></param>
            public void Login(object x)
            {
                // Holds the decrypted stored password, or null when none is stored.
                string authentifizierungsspeicherFromFile = null;
                
                try
                {
                    // Gespeichertes Kennwort aus den Usereinstellungen entschlüsseln
                    if (SessionStore.Current().GetPassword() != null)
                    {
                        if (SessionStore.Current().GetPassword() != string.Empty)
                        {
                            authentifizierungsspeicherFromFile = new PasswordProtector().Decrypt(SessionStore.Current().GetPassword());
                        }
                    }
                    
                    // Aus den Usereinstellungen den temp_Login_Token löschen, da wieder neu geholt werden muss
                    SessionStore.Current().SetTempLoginToken(null);

                    // A new data cache is created on each attempt, before authentication is known
                    // to succeed.
                    ServiceLocator2.DataCache = ExportJob.ProjectTable.CreateDataCache();

                    AuthApi.UserRecord response = null;
                    // The stored-login route needs all three: a stored password, a typed password
                    // equal to it, and a typed e-mail equal to the stored username. For example,
                    // with stored user a@b and password x, typing a@b and x calls
                    // FetchUserByLogin("x"), while changing either field sends the typed
                    // credentials instead.
                    if (authentifizierungsspeicherFromFile != null && this.Password == authentifizierungsspeicherFromFile && this.Email == SessionStore.Current().GetUsername())
                    {
                        response = AuthApi.FetchUserByLogin(authentifizierungsspeicherFromFile);
                    }
                    else
                    {
                        response = AuthApi.FetchUserByCredentials(this.Email, this.Password);
                    }

                    // Cleared on the worker thread before the success work is posted.
                    Message = String.Empty;
                    // Owner, the session store and the logged-in callbacks are touched only on the
                    // captured context; response is captured by the closure.
                    m_asyncOp.Post(new SendOrPostCallback(delegate (object state)
                    {
                        this.Owner.Token = response.Token;
                        SessionStore.Current().SetUsername(this.Email);
                        // The token is stored only in encrypted single-line form.
                        SessionStore.Current().SetTempLoginToken(new PasswordProtector().EncryptIntoSingleLine(response.Token));

                        if (TokenAcquired_ != null)
                        {
                            TokenAcquired_();
                        }

                        // Whichever of this and the final assignment in Login runs second finds
                        // the value already true and returns without notifying.
                        this.LoginEnabled = true;
                    }), null);
                }
                catch (AuthApi.InvalidCredentialsException)
                {
                    ClearSecondaryMessages();
                    Message = "Die E-Mail-Adresse und das Kennwort sind falsch, bitte überprüfen Sie Ihre Eingabe.";
                }
                catch (AuthApi.UnverifiedAccountException)
                {
                    ClearSecondaryMessages();
                    Message = "Die E-Mail-Adresse wurde nocht nicht bestätigt.";
                    // This branch sets the resend hint next to the main message.
                    ResendValidationMessage = "Eine Nachricht zur Bestätigung wurde erneut an die angezeigte E-Mail-Adresse versendet";
                }
                catch (AuthApi.PasswordResetRequiredException)
                {
                    ClearSecondaryMessages();
                    Message = "Es wurde noch nicht das Kennwort geändert.";
                    // This branch sets the password-reset hint next to the main message.
                    ResetPasswordMessage = "Eine Nachricht zur Passwortänderung wurde an die angezeigte E-Mail-Adresse versendet";
                }
                catch (ApplicationContextBase.ApiException http)
                {
                    ClearSecondaryMessages();
                    // Only this exact result string lets the server's own message through; any
                    // other API error shows the generic text.
                    if (http.heclientResult == "External login failed")
                    {
                        Message = http.Message;
                    }
                    else
                    {
                        Message = "Die Authentifizierung ist wegen eines unbekannten Fehlers fehlgeschlagen.";
                    }
                }
                catch (System.Exception ex)
                {
                    ClearSecondaryMessages();
                    Message = "Die Authentifizierung ist wegen eines unbekannten Fehlers fehlgeschlagen.";

                    // Sending error messages to serve for server logs
                    try
                    {
                        // Best-effort error report. Any exception while sending it is swallowed,
                        // so the final LoginEnabled assignment is still reached.
                        KeywordGuard errorMessage = new KeywordGuard(Email, ExportJob.ProjectTable.GetSettings().GetBimPath());
                        errorMessage.ReleaseSession(ex.ToString());
                    }
                    catch (Exception)
                    {
                        //Don't do anything, it doesn't matter
                    }
                }

                // Reached after the try block or any catch branch finishes, and re-enables login
                // for the next attempt.
                LoginEnabled = true;
            }
            #endregion
        }
    }
}
