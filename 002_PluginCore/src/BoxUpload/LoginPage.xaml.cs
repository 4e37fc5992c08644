/*
 * Presents a wizard login page and runs the login on a thread-pool thread. The page builds a
 * LoginViewModel in its constructor, prefills the email and a decrypted saved token from
 * CredentialStore, and binds the view model through DataContext. Activate copies the typed
 * credentials into the view model, turns LoginEnabled off and queues Login. Login authenticates,
 * posts the success work back through an AsyncOperation created on the constructing thread, and
 * sets LoginEnabled back on at the end. Each LoginEnabled change is posted to the page, which
 * raises stateChanged so the wizard can re-read NextEnabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;

namespace BoxUpload
{
    public sealed partial class LoginPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Subscribers registered through AddLoginSucceeded; the view model's success handler wired
        /// in the constructor invokes them.
        /// </summary>
        ProgressCallback loginSucceeded;
        /// <summary>
        /// Raised with a null sender and null args whenever the view model reports a LoginEnabled
        /// change.
        /// </summary>
        EventHandler stateChanged;

        public LoginPage()
        {
            InitializeComponent();

            // In the designer nothing here sets DataContext, so GetViewModel returns null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                var viewModel = new LoginViewModel();
                viewModel.Email = CredentialStore.GetInstance().GetEmail();

                // Both the null and the empty check must pass before decrypting. The decrypted
                // token goes into the password box, and Login later compares the password against
                // the stored token to decide whether to reuse it.
                if (CredentialStore.GetInstance().GetToken() != null)
                {
                    if (CredentialStore.GetInstance().GetToken() != String.Empty)
                    {
                        viewModel.Password = new StringCipher().Decrypt(CredentialStore.GetInstance().GetToken());
                    }
                }

                // The view model must be the DataContext before the handlers below are attached,
                // because GetViewModel reads it back from there.
                SetViewModel(viewModel);
                GetViewModel().AddLoginEnabledChanged(OnLoginEnabledChanged);
                // Reads loginSucceeded when it fires rather than when it is wired, so handlers
                // added after construction are still reached.
                GetViewModel().AddLoginSucceeded(() =>
                {
                    if (loginSucceeded != null)
                    {
                        loginSucceeded();
                    }
                });

                // Both fields are copied into the controls here and read back from the controls in
                // Activate.
                EmailTextBox.Text = GetViewModel().Email;
                PasswordInput.Password = GetViewModel().Password;
                // Changing the value from its default of false raises PropertyChanged and posts
                // loginEnabledChanged, so the wizard learns that Next is available.
                GetViewModel().LoginEnabled = true;
            }

            // Once the control is loaded, focus goes to the password when an email is already
            // filled in, and to the email box otherwise.
            Loaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) => {

                if (!String.IsNullOrEmpty(EmailTextBox.Text))
                {
                    PasswordInput.Focus();
                }
                else
                {
                    EmailTextBox.Focus();
                }

            });

        }

        public string Title
        {
            get { return StringResolver.Decode(344064120); }
        }

        /// <summary>
        /// Must be set before a login succeeds, because the success callback in Login writes
        /// Session.ModelPath.
        /// </summary>
        public UploadSession Options
        {
            set { GetViewModel().Session = value; }
        }

        public bool NextEnabled
        {
            get {
                // Activate clears this flag and Login sets it again when it finishes, so Next
                // reports false while a login is running.
                bool enabled = GetViewModel().LoginEnabled;
                return enabled;
            }
        }

        public void Deactivate()
        {
        }

        public bool SkipPage
        {
            get { return false; }
        }

        public void AddLoginSucceeded(ProgressCallback handler)
        {
            {
                // Adds the handler without a lock: read the field, combine, and swap only if the
                // field still holds the value that was read. If another thread changed it in the
                // meantime, CompareExchange returns the newer value and the loop retries with it.
                // The other add and remove methods here and in the view model use the same loop
                // with Delegate.Combine or Delegate.Remove.
                ProgressCallback current = loginSucceeded;
                ProgressCallback previous;
                do
                {
                    previous = current;
                    var combined = (ProgressCallback)Delegate.Combine(previous, handler);
                    current = System.Threading.Interlocked.CompareExchange(ref loginSucceeded, combined, previous);
                } while (current != previous);
            }
            ;
        }

        public void RemoveLoginSucceeded(ProgressCallback handler)
        {
            {
                // Delegate.Remove yields null once the last handler is removed, so the null checks
                // before invoking stay necessary.
                ProgressCallback current = loginSucceeded;
                ProgressCallback previous;
                do
                {
                    previous = current;
                    var combined = (ProgressCallback)Delegate.Remove(previous, handler);
                    current = System.Threading.Interlocked.CompareExchange(ref loginSucceeded, combined, previous);
                } while (current != previous);
            }
            ;
        }

        public void AddStateChanged(EventHandler handler)
        {
            {
                EventHandler current = stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = System.Threading.Interlocked.CompareExchange(ref stateChanged, combined, previous);
                } while (current != previous);
            }
            ;
        }

        public void RemoveStateChanged(EventHandler handler)
        {
            {
                EventHandler current = stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Remove(previous, handler);
                    current = System.Threading.Interlocked.CompareExchange(ref stateChanged, combined, previous);
                } while (current != previous);
            }
            ;
        }

        /// <summary>
        /// Uses the email held in the view model, which Activate last copied from the text box, not
        /// whatever is typed there now.
        /// </summary>
        void ResendValidation_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(StringResolver.Decode(344064111) + GetViewModel().Email);
            AuthenticationHelper.RevokeSession(GetViewModel().Email);
        }

        /// <summary>
        /// Passes String.Empty as the first argument together with the view model's email, which
        /// can differ from the text box if it was edited after the last Activate.
        /// </summary>
        void ResetPassword_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(StringResolver.Decode(344064141) + GetViewModel().Email);
            AuthenticationHelper.ChangePassword(String.Empty, GetViewModel().Email);
        }

        public LoginViewModel GetViewModel()
        {
            // Throws InvalidCastException if DataContext holds another type, and returns null when
            // DataContext is unset.
            LoginViewModel viewModel = (LoginViewModel)DataContext;
            return viewModel;
        }

        public void SetViewModel(LoginViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Order matters here. The typed values must be in the view model before Login reads Email
        /// and Password on the worker thread, and LoginEnabled is cleared before queueing so
        /// NextEnabled already reports false while the attempt runs.
        /// </summary>
        public void Activate()
        {
            string email = EmailTextBox.Text;
            GetViewModel().Email = email;
            GetViewModel().Password = PasswordInput.Password;
            GetViewModel().LoginEnabled = false;
            System.Threading.ThreadPool.QueueUserWorkItem(GetViewModel().Login);
        }

        /// <summary>
        /// Runs on the context captured by the view model's AsyncOperation, because LoginEnabled
        /// posts this notification through it.
        /// </summary>
        void OnLoginEnabledChanged()
        {
            if (stateChanged != null)
            {
                stateChanged(null, null);
            }
        }

        /// <summary>
        /// Holds the login fields and the message texts used by the page, and performs the
        /// authentication itself in Login.
        /// </summary>
        public sealed class LoginViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Created when the view model is constructed, capturing that thread's synchronization
            /// context. Post runs callbacks on that context, which carries worker-thread results
            /// back to the thread that built the page.
            /// </summary>
            AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            /// <summary>
            /// Assigned by the page's Options setter and read only in the success callback of
            /// Login.
            /// </summary>
            public UploadSession Session;
            bool loginEnabled;
            string email;
            string password;
            string message;
            string resetPasswordMessage;
            string resendValidationMessage;
            PropertyChangedEventHandler propertyChanged;
            ProgressCallback loginSucceeded;
            ProgressCallback loginEnabledChanged;

            public LoginViewModel()
            {
            }

            public bool LoginEnabled
            {
                get {
                    return loginEnabled;
                }
                set
                {
                    // Assigning an equal value returns early, so repeated assignments raise no
                    // notification and the page's stateChanged does not fire.
                    if (loginEnabled == value)
                    {
                        return;
                    }

                    loginEnabled = value;
                    OnPropertyChanged(StringResolver.Decode(344064336));
                    // PropertyChanged is raised on the caller's thread, while loginEnabledChanged
                    // is posted to the captured context and runs later.
                    asyncOperation.Post(
                        (object state) => {
                            if (loginEnabledChanged != null)
                            {
                                loginEnabledChanged();
                            }
                        }, null);
                }
            }

            public string Email
            {
                get { return email; }
                set
                {
                    if (email == value)
                    {
                        return;
                    }

                    email = value;
                    OnPropertyChanged(StringResolver.Decode(344064325));
                }
            }

            public string Password
            {
                get { return password; }
                set
                {
                    if (password == value)
                    {
                        return;
                    }

                    password = value;
                    OnPropertyChanged(StringResolver.Decode(344064369));
                }
            }

            public string Message
            {
                get { return message; }
                set
                {
                    if (message == value)
                    {
                        return;
                    }

                    message = value;
                    OnPropertyChanged(StringResolver.Decode(344076420));
                }
            }

            public string ResetPasswordMessage
            {
                get { return resetPasswordMessage; }
                set
                {
                    if (resetPasswordMessage == value)
                    {
                        return;
                    }

                    resetPasswordMessage = value;
                    OnPropertyChanged(StringResolver.Decode(344064354));
                }
            }

            public string ResendValidationMessage
            {
                get { return resendValidationMessage; }
                set
                {
                    if (resendValidationMessage == value)
                    {
                        return;
                    }

                    resendValidationMessage = value;
                    OnPropertyChanged(StringResolver.Decode(344064415));
                }
            }

            /// <summary>
            /// Each error branch in Login calls this first, so only the link that matches the
            /// latest error keeps its text.
            /// </summary>
            public void ClearLinks()
            {
                ResendValidationMessage = String.Empty;
                ResetPasswordMessage = String.Empty;
            }

            void OnPropertyChanged(string propertyName)
            {
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName)

                    );
                }
            }
            /// <summary>
            /// Custom accessors store subscribers in propertyChanged using the same CompareExchange
            /// retry loop as the Add and Remove methods.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    {
                        PropertyChangedEventHandler current = propertyChanged;
                        PropertyChangedEventHandler previous;
                        do
                        {
                            previous = current;
                            var combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                            current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                        } while (current != previous);
                    }
                    ;
                }
                remove
                {
                    {
                        PropertyChangedEventHandler current = propertyChanged;
                        PropertyChangedEventHandler previous;
                        do
                        {
                            previous = current;
                            var combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                            current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                        } while (current != previous);
                    }
                    ;
                }
            }
            public void AddLoginSucceeded(ProgressCallback handler)
            {
                {
                    ProgressCallback current = loginSucceeded;
                    ProgressCallback previous;
                    do
                    {
                        previous = current;
                        var combined = (ProgressCallback)Delegate.Combine(previous, handler);
                        current = System.Threading.Interlocked.CompareExchange(ref loginSucceeded, combined, previous);
                    } while (current != previous);
                }
                ;
            }

            public void RemoveLoginSucceeded(ProgressCallback handler)
            {
                {
                    ProgressCallback current = loginSucceeded;
                    ProgressCallback previous;
                    do
                    {
                        previous = current;
                        var combined = (ProgressCallback)Delegate.Remove(previous, handler);
                        current = System.Threading.Interlocked.CompareExchange(ref loginSucceeded, combined, previous);
                    } while (current != previous);
                }
                ;
            }

            public void AddLoginEnabledChanged(ProgressCallback handler)
            {
                {
                    ProgressCallback current = loginEnabledChanged;
                    ProgressCallback previous;
                    do
                    {
                        previous = current;
                        var combined = (ProgressCallback)Delegate.Combine(previous, handler);
                        current = System.Threading.Interlocked.CompareExchange(ref loginEnabledChanged, combined, previous);
                    } while (current != previous);
                }
                ;
            }

            public void RemoveLoginEnabledChanged(ProgressCallback handler)
            {
                {
                    ProgressCallback current = loginEnabledChanged;
                    ProgressCallback previous;
                    do
                    {
                        previous = current;
                        var combined = (ProgressCallback)Delegate.Remove(previous, handler);
                        current = System.Threading.Interlocked.CompareExchange(ref loginEnabledChanged, combined, previous);
                    } while (current != previous);
                }
                ;
            }

            /// <summary>
            /// Queued by Activate on the thread pool; the state argument is ignored. It chooses a
            /// token login or a password login, posts the success work to the captured context,
            /// maps each failure kind to Message and link texts, and sets LoginEnabled back to true
            /// after any of these branches.
            /// </summary>
            public void Login(object state)
            {
                AuthenticationHelper.UserRecord user = null;

                try
                {
                    string storedToken = null;
                    // Decrypts the saved token only when it is neither null nor empty. Otherwise
                    // storedToken stays null and the token path below is not taken.
                    if (CredentialStore.GetInstance().GetToken() != null)
                    {
                        if (CredentialStore.GetInstance().GetToken() != String.Empty)
                        {
                            var decryptedToken = new StringCipher().Decrypt(CredentialStore.GetInstance().GetToken());
                            storedToken = decryptedToken;
                        }
                    }

                    // Clears the saved token before authenticating. It is written again only in
                    // the success callback, so a failed attempt leaves no token stored.
                    CredentialStore.GetInstance().SetToken(null);

                    // Set on every attempt before authentication, so it is updated even when the
                    // login then fails.
                    Defaults.DefaultName = ModelExporter.Session.Extension();
                    user = null;

                    // Reuses the token only when the password field still holds exactly the
                    // decrypted token and the email equals the stored one. For example, editing
                    // either field sends Email and Password to FindUser instead.
                    if (storedToken != null && Password == storedToken && Email == CredentialStore.GetInstance().GetEmail())
                    {
                        user = AuthenticationHelper.GetUser(storedToken);
                    }
                    else
                    {
                        user = AuthenticationHelper.FindUser(Email, Password);
                    }

                    // Clears any error text left by an earlier attempt.
                    Message = string.Empty;

                    // This callback runs later on the captured context, outside this try, so the
                    // catch blocks below do not cover it. It saves the email and the encrypted
                    // user reference as the new token, which the next constructor and Login will
                    // decrypt.
                    asyncOperation.Post(
                        (object postState) => {
                            Session.ModelPath = user.Reference;
                            CredentialStore.GetInstance().SetEmail(Email);
                            CredentialStore.GetInstance().SetToken(new StringCipher().Encrypt(user.Reference));
                            loginSucceeded();
                            LoginEnabled = true;
                        }, null);
                }
                catch (AuthenticationHelper.RemoteRejectedException)
                {
                    // For rejected credentials only the message is set, and both links stay
                    // cleared.
                    ClearLinks();
                    Message = StringResolver.Decode(344064441);
                }
                catch (AuthenticationHelper.RemoteExpiredException)
                {
                    // For an expired account the resend-validation text is set alongside the
                    // message.
                    ClearLinks();
                    Message = StringResolver.Decode(344064429);
                    ResendValidationMessage = StringResolver.Decode(344064458);
                }
                catch (AuthenticationHelper.RemoteLockedException)
                {
                    // For a locked account the reset-password text is set alongside the message.
                    ClearLinks();
                    Message = StringResolver.Decode(344064491);
                    ResetPasswordMessage = StringResolver.Decode(344064055);
                }
                catch (ApiClient.ServiceFaultException fault)
                {
                    ClearLinks();

                    // Only a fault with this one error code shows the service's own message. Every
                    // other code gets the same generic text as the catch-all below.
                    if (fault.ErrorCode == StringResolver.Decode(344064042))
                    {
                        Message = fault.Message;
                    }
                    else
                    {
                        Message = StringResolver.Decode(344064087);
                    }
                }
                catch (Exception exception)
                {
                    ClearLinks();
                    Message = StringResolver.Decode(344064087);

                    // Passes the exception text, the email and the primary format code to
                    // ExceptionThrowingComparer.RemoveByName. Any exception from that call is
                    // swallowed, so the method still reaches the final LoginEnabled assignment.
                    try
                    {
                        var reporter = new ExceptionThrowingComparer(Email, ModelExporter.Session.PrimaryFormat().GetCode());
                        reporter.RemoveByName(exception.ToString());
                    }
                    catch (Exception)
                    {
                    }
                }

                // Reached after the try or after any catch. On success, whichever runs second of
                // this assignment and the posted callback's assignment finds the value already
                // true and returns early.
                LoginEnabled = true;
            }
        }
    }
}
