/*
 * Wraps Firebase Authentication for a Unity game. It signs users in through Google, Google Play
 * Games, email and password, phone SMS or anonymously, and links an extra provider to an account
 * that is already signed in. Init must run first: it activates Play Games and then has AuthInit
 * assign the static auth and attach the state and token handlers that the other methods depend on.
 * Each async call ends in a ContinueWith that passes the task to LogTaskCompletion, which logs the
 * outcome and returns true only when the task succeeded. Every state change goes through
 * AuthStateChanged, which records the user per app, logs the details and raises OnAuthChanged.
 * AuthUser stores nothing of its own and computes each answer live from auth.CurrentUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Firebase;
using Firebase.Auth;
using Google;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using JalleLix.Tools;

namespace JalleLix.GoogleFirebase
{
    /// <summary>
    /// All state is held in static fields, so every caller shares one Firebase session. Only
    /// DisplayProvidersForEmail, GetUserInfo, GetUserToken and OnDestroy are instance members.
    /// </summary>
    public class Auth_FB
    {
        /// <summary>
        /// PhoneNumberSend and PhoneNumberVerify both reassign this from auth before they use it,
        /// so its value between calls is never relied on.
        /// </summary>
        private static PhoneAuthProvider phoneAuthProvider = null;       //используется для auth по номеру телефона
        /// <summary>
        /// Null until AuthInit runs. The AuthUser getters check for null, but most other methods
        /// dereference it directly, so Init has to come first.
        /// </summary>
        protected static FirebaseAuth auth;                                         //основной firebase Auth
        /// <summary>
        /// Assigned only when AuthInit manages to create the secondary app. OnDestroy checks it for
        /// null for that reason.
        /// </summary>
        protected static FirebaseAuth otherAuth;
        public static event OnAuthChangedEvent OnAuthChanged;                       //подписаться на событие изменения состояния авторизации
        /// <summary>
        /// Keyed by FirebaseApp name and holding the last user seen for that app. AuthStateChanged
        /// compares the app's current user against this entry to tell a real change from a repeated
        /// event.
        /// </summary>
        protected static Dictionary<string, FirebaseUser> userByAuth = new Dictionary<string, FirebaseUser>();
        /// <summary>
        /// True while GetUserToken is waiting on TokenAsync. IdTokenChanged skips its own token
        /// fetch while this is set, so one change does not produce two fetches.
        /// </summary>
        private static bool fetchingToken = false;                                  //запрашивается ли ключ аунтефикации пользователя
        /// <summary>
        /// Set just before the re-auth Authenticate call and cleared in its callback.
        /// GooglePlayReAuth refuses to start a second attempt while it is set, and Email shows
        /// "Loading..." during that time.
        /// </summary>
        private static bool isInGooglePlayReAuth = false;                           //идет ли в данный момент перезапуск Google Play Serivces
        /// <summary>
        /// Starts at 1 and is only decremented in the re-auth callback, and GooglePlayReAuth needs
        /// it above zero. Together with the in-progress flag, this allows at most one automatic
        /// Play Games re-authentication per process.
        /// </summary>
        private static int reAuthTimes = 1;                                         //сколько осталось попыток перезапуска сервисов
        /// <summary>
        /// Null before the first SMS is sent. After a successful send it holds the token Firebase
        /// returned, and the next PhoneNumberSend passes it back so the request is treated as a
        /// resend.
        /// </summary>
        private static Firebase.Auth.ForceResendingToken phoneResendToken = null;   //ID для возобновления кода подтверждения Firebase Phone
        /// <summary>
        /// AuthUser has no fields, so this one shared instance always reflects whoever auth
        /// currently has signed in.
        /// </summary>
        private static AuthUser _results = new AuthUser();                          //текущий авторизованный пользователь

        public delegate void OnAuthChangedEvent();

        /// <summary>
        /// Класс авторизованного пользователя
        /// </summary>
        public class AuthUser
        {
            public AuthUser()
            {
            }
            /// <summary>
            /// Авторизованный пользователь Firebase.
            /// </summary>
            public FirebaseUser User
            {
                get
                {
                    // Returns null when signed out, so callers such as EmailVerificationSend check
                    // SignedIn before they touch User.
                    return SignedIn ? auth.CurrentUser : null;
                }
            }

            /// <summary>
            /// Результат авторизации.
            /// </summary>
            public bool SignedIn
            {
                get
                {
                    // Checks auth first, so this returns false instead of throwing when it is read
                    // before AuthInit has assigned auth.
                    return auth != null && auth.CurrentUser != null;
                }
            }

            /// <summary>
            /// Провайдеры авторизации связанные с текущим юзером.
            /// </summary>
            public List<AuthProvider> Providers
            {
                get
                {
                    // The list is built fresh on every read. When signed in, the first entry is
                    // ANONYMOUS or FIREBASE, followed by one entry per linked provider. For
                    // example, a Google account with Play Games linked gives FIREBASE, GOOGLE,
                    // GOOGLE_PLAY. When signed out, the list is just OFFLAIN.
                    List<AuthProvider> providers = new List<AuthProvider>();
                    if (SignedIn)
                    {
                        providers.Add(User.IsAnonymous ? AuthProvider.ANONYMOUS : AuthProvider.FIREBASE);
                        foreach (IUserInfo provider in ProviderData)
                        {
                            // This goes through the dictionary indexer, so a provider id that is
                            // missing from the Providers map throws KeyNotFoundException here.
                            providers.Add(GetAuthProvider(provider.ProviderId));
                        }
                    }
                    else
                    {
                        providers.Add(AuthProvider.OFFLAIN);
                    }
                    return providers;
                }
            }
            /// <summary>
            /// Базовая информация о провайдерах авторизации.
            /// </summary>
            public List<IUserInfo> ProviderData
            {
                get
                {
                    // Null when signed out. GetProviderData and Email iterate this directly, so
                    // both must only be used while signed in.
                    return SignedIn ? new List<IUserInfo>(User.ProviderData) : null;
                }
            }
            /// <summary>
            /// Информация о провайдере авторизации по типу
            /// </summary>
            /// <param name="provider">Тип провайдера</param>
            /// <returns>Информация о провайдере</returns>
            public IUserInfo GetProviderData(AuthProvider provider)
            {
                // Maps the enum back to its id string and compares ignoring case, then returns the
                // first linked provider that matches.
                foreach (IUserInfo userInfo in ProviderData)
                    if (String.Equals(userInfo.ProviderId, Auth_FB.GetAuthProvider(provider), StringComparison.OrdinalIgnoreCase))
                        return userInfo;
                // Reached when the user has no linked provider of that type.
                return null;
            }
            public List<string> Email
            {
                get
                {
                    // Produces one string per ProviderData entry, in the same order. Unlike
                    // Providers, it has no extra leading entry for FIREBASE or ANONYMOUS.
                    List<string> email = new List<string>();
                    // When the back-end setting disables email collection, the list holds this
                    // single notice instead of any addresses.
                    if (Auth_FB.GetEmail)
                    {
                        foreach (IUserInfo userInfo in ProviderData)
                        {
                            AuthProvider provider = Auth_FB.GetAuthProvider(userInfo.ProviderId);
                            if(provider == AuthProvider.GOOGLE_PLAY)
                            {
                                // For Play Games with no email on file, reading this property
                                // calls GooglePlayReAuth, which can start an authentication.
                                // "Loading..." is shown when that call starts an attempt or one is
                                // already running. Otherwise the Play Games local user's email is
                                // used, or an empty string if that is empty too.
                                email.Add(!string.IsNullOrEmpty(userInfo.Email)      //если пользователь авторизован
                                          ? userInfo.Email                            //указываем его email
                                          : GooglePlayReAuth() || isInGooglePlayReAuth  //Если в данный момент происходит аунтиефикация или пустую строку
                                                                   ? "Loading..."                //попытка перерегистрации google play
                                                                   : !string.IsNullOrEmpty(((PlayGamesLocalUser)Social.localUser).Email) 
                                                                      ? ((PlayGamesLocalUser)Social.localUser).Email
                                                                      : string.Empty);
                                // Skips the generic add below, so the Play Games entry is added
                                // exactly once.
                                continue;
                            }
                            email.Add(userInfo.Email);
                        }
                    }
                    else
                    {
                        email.Add("Access denied by back-end service settings");
                    }
                    return email;
                }
            }
        }
        /// <summary>
        /// Провайдер авторизации
        /// </summary>
        public enum AuthProvider
        {
            /// <summary>
            /// OFFLAIN is the value that AuthUser.Providers reports when nobody is signed in.
            /// </summary>
            OFFLAIN = 0,
            PASSWORD = 1,
            GOOGLE = 2,
            GOOGLE_PLAY = 3,
            FACEBOOK = 4,
            TWITTER = 5,
            PHONE = 6,
            ANONYMOUS = 7,
            GITHUB = 8,
            FIREBASE = 9
        }
        /// <summary>
        /// Провайдеры авторизации и их id в firebase для вычияления через firebase
        /// </summary>
        public static Dictionary<string, AuthProvider> Providers
        {
            get
            {
                // A new dictionary is allocated on every read. Each enum member appears exactly
                // once as a value, which is what makes the reverse lookup by value in
                // GetAuthProvider(AuthProvider) unambiguous.
                return new Dictionary<string, AuthProvider>
                {
                    { "google.com", AuthProvider.GOOGLE},
                    { "playgames.google.com", AuthProvider.GOOGLE_PLAY},
                    { "facebook.com", AuthProvider.FACEBOOK},
                    { "twitter.com", AuthProvider.TWITTER},
                    {"password", AuthProvider.PASSWORD},
                    {"phone", AuthProvider.PHONE},
                    {"github.com", AuthProvider.GITHUB},
                    {"firebase", AuthProvider.FIREBASE},
                    {"anonymous", AuthProvider.ANONYMOUS},
                    {"offlain", AuthProvider.OFFLAIN}
                };
            }
        }

        /// <summary>
        /// Получить тип провайдера авторизации
        /// </summary>
        /// <param name="authProvider">Тип провайдера авторизации</param>
        /// <returns>provider ID автоизации</returns>
        public static string GetAuthProvider(AuthProvider authProvider)
        {
            // Searches the pairs for a matching value. Since every enum member is mapped, a null
            // Key comes back only for an integer cast outside the enum.
            return Providers.FirstOrDefault(result => result.Value == authProvider).Key;
        }
        /// <summary>
        /// ID проваидера авторизации Firebase в тип провайдера авторизации
        /// </summary>
        /// <param name="providerID">ID провайдера авоторизации</param>
        /// <returns>provider авторизации</returns>
        public static AuthProvider GetAuthProvider(string providerID)
        {
            // The default string comparer is ordinal and case-sensitive. Unlike GetProviderData,
            // "Google.com" would not match here and would throw KeyNotFoundException.
            return Providers[providerID];
        }
        /// <summary>
        /// Авторизованный пользователь и его провайдеры
        /// </summary>
        public static AuthUser Results
        {
            get
            {
                return _results;
            }
            set
            {
                _results = value;
            }
        }
        /// <summary>
        /// Сохранени ли email пользователя при авторизации
        /// </summary>
        public static bool GetEmail
        {
            get
            {
                // Read on every access, with nothing cached. GooglePlayInit, GoogleAuth and
                // AuthUser.Email all branch on it.
                return DS_FB_BaaS_Init.DefaultInstance.getEmail;
            }
        }
        /// <summary>
        /// Инициализация всей авторизации
        /// </summary>
        public static void Init()
        {
            // Play Games is activated first, because a restored user with Play Games linked
            // re-authenticates through it from AuthInit. Every later call uses the static auth
            // that AuthInit assigns.
            GooglePlayInit();
            AuthInit();
            FacebookAuthInit();
            TwitterAuthInit();
        }
        /// <summary>
        /// Выйти из авторизации
        /// </summary>
        public static void SignOut()
        {
            // The provider sign-outs must come before SignOutFirebase. After Firebase signs out,
            // Results.Providers reports only OFFLAIN and the loop would do nothing.
            Debug.Log("Signing out...");

            //выходим из провайдеров авторизации
            foreach (AuthProvider provider in Results.Providers)
                SignOutProvider(provider);
            //выходим из аккаунта firebase
            SignOutFirebase();
            
            Debug.Log("Signed out successful");
        }
        /// <summary>
        /// Выйти из провацдера авторизации
        /// </summary>
        public static void SignOutProvider(AuthProvider provider)
        {
            // PASSWORD, GITHUB, ANONYMOUS, FIREBASE and OFFLAIN have no case here and fall through
            // without any action.
            switch (provider)
            {
                case AuthProvider.GOOGLE:
                    Google.GoogleSignIn.DefaultInstance.SignOut();
                    break;
                case AuthProvider.GOOGLE_PLAY:
                    PlayGamesPlatform.Instance.SignOut();
                    break;
                case AuthProvider.FACEBOOK:
                    // FACEBOOK and TWITTER have no provider session to close in this class.
                    break;
                case AuthProvider.TWITTER:
                    break;
                case AuthProvider.PHONE:
                    // Clears the persisted verification id, so a later PhoneNumberVerify refuses
                    // to use a code from an earlier session.
                    phoneCodeID = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// Выйти из аккаунта Firebase
        /// </summary>
        public static void SignOutFirebase()
        {
            // The StateChanged handler attached in AuthInit then sees the user disappear, logs the
            // sign-out and raises OnAuthChanged.
            auth.SignOut();
        }
        /// <summary>
        /// Авторизация в Google
        /// </summary>
        public static void GoogleAuth()
        {
            // The configuration is rebuilt on every call, so a change to GetEmail takes effect at
            // the next Google sign-in.
            Debug.Log("Google sign-ining...");

            //Конфигурация Google-авторизации
            GoogleSignIn.Configuration = new GoogleSignInConfiguration
            {
                RequestIdToken = true, //Возвращать ключ для запросов к Firebase Authentication?
                RequestEmail = GetEmail,    //возвращать email?
                RequestProfile = true,
                WebClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com"   //auth-клиент в Firebase Authentication
            };

            //Запрос авторизации для Firebase через Google
            GoogleSignIn.DefaultInstance.SignIn().ContinueWith(task => {
                // The Firebase step runs only if the Google sign-in itself completed. Cancellation
                // or an error is just logged.
                if (LogTaskCompletion(task, "Sign-In via Google"))
                {
                    if (!Results.SignedIn)
                    { //если пользователь неавторизован, авторизовываем его
                        // The Firebase credential is built from the Google ID token alone, with
                        // null passed for the access token.
                        auth.SignInWithCredentialAsync(GoogleAuthProvider.GetCredential(task.Result.IdToken, null)).ContinueWith(authTask => {
                            LogTaskCompletion(authTask, "Auth via Google");
                        });
                        
                    }
                    else
                    {   //иначе позволяем пользователю использовать мультиавторизацию
                        // Linking adds Google as another provider on the account already signed
                        // in, for example an anonymous or email user, instead of replacing that
                        // account.
                        Results.User.LinkWithCredentialAsync(GoogleAuthProvider.GetCredential(task.Result.IdToken, null)).
                            ContinueWith(authTask => {
                                LogTaskCompletion(authTask, "Linking with Google");    
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Авторизация в Google через Google Play Games
        /// </summary>
        public static void GooglePlayAuth()
        {
            // Social.localUser is the Play Games user because GooglePlayInit activated that
            // platform. A failed Play Games login only produces the log line.
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("Google play auth..." + (success ? "success" : "failed"));
                //Если вход в Google Games прошел успешно
                if (success)
                {
                    // The choice between sign-in and link follows the same rule as GoogleAuth:
                    // link when someone is already signed in.
                    if (!Results.SignedIn)
                    {
                        auth.SignInWithCredentialAsync(PlayGamesAuthProvider.GetCredential(PlayGamesPlatform.Instance.GetServerAuthCode())).
                            ContinueWith(task => {
                                // Uses the FirebaseUser overload, which dumps the provider data
                                // before the usual completion check.
                                LogSignTaskCompletion(task, "Auth via Google Play");
                            });
                    }
                    else
                    {
                        Results.User.LinkWithCredentialAsync(PlayGamesAuthProvider.GetCredential(PlayGamesPlatform.Instance.GetServerAuthCode())).
                            ContinueWith(task => {
                                LogSignTaskCompletion(task, "Link with Google Play");
                            });
                    }
                }
            });
        }
        /// <summary>
        /// Переавторизация Google Play Services
        /// </summary>
        /// <returns></returns>
        public static bool GooglePlayReAuth()
        {
            // Returns true only when this call starts a new attempt. For example, with Play Games
            // linked but not authenticated and reAuthTimes at 1, the first call starts and returns
            // true, calls during the wait return false, and later calls return false because the
            // count has reached 0.
            bool isReAuth = false;
                  isReAuth =  //если нет проблем с авторизацей Google Play аккаунта
                    Results.Providers.Contains(AuthProvider.GOOGLE_PLAY) && 
                    !PlayGamesPlatform.Instance.localUser.authenticated && 
                    !isInGooglePlayReAuth &&
                    reAuthTimes > 0;
            if (isReAuth)
            {
                // Set before Authenticate is called, so a nested read of AuthUser.Email during the
                // attempt sees it as already in progress.
                isInGooglePlayReAuth = true;
                //пытаемся переавторизовать игрока
                Social.localUser.Authenticate((bool success) =>
                {
                    isInGooglePlayReAuth = false;
                    // The count drops on both success and failure, so a failed retry is not
                    // repeated.
                    reAuthTimes -= 1;
                    Debug.Log("Re Auth to Google Play services... " + (success ? "successful" : "failed"));
                    // A null sender skips the user-tracking branch of AuthStateChanged and only
                    // logs and notifies listeners. This is reached only while signed in, so auth
                    // is already assigned.
                    AuthStateChanged(null, null);
                });
            }
            return isReAuth;
        }

        private static void GooglePlayInit()
        {
            // Two configurations are built and one is chosen. The only difference is that the
            // second one also requests the email scope.
            PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder()
            .RequestServerAuthCode(false)
            .Build();
            PlayGamesClientConfiguration configurationEmail = new PlayGamesClientConfiguration.Builder()
            .RequestServerAuthCode(false) 
            .RequestEmail() //запрос email
            .Build();
            PlayGamesPlatform.InitializeInstance(GetEmail ? configurationEmail : configuration);
            // Activate makes Play Games the active Social platform. The PlayGamesLocalUser casts
            // on Social.localUser elsewhere in this class depend on that.
            PlayGamesPlatform.Activate();
            Debug.Log("google play inited");

        }

        /// <summary>
        /// Авторизация через Facebook достп по нажатию
        /// </summary>
        public static void FacebookAuth()
        {
        }
        /// <summary>
        /// Инициализация Facebook
        /// </summary>
        private static void FacebookAuthInit()
        {
        }

        /// <summary>
        /// Авторизация через twitter - Устарело
        /// </summary>
        public static void TwitterAuth()
        {
        }
        /// <summary>
        /// Авторизация по токену twitter
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="secret">Секретный ключ</param>
        private static void TwitterAuth(string token, string secret)
        {
        }
        /// <summary>
        /// Инициализация Twitter
        /// </summary>
        private static void TwitterAuthInit()
        {
        }
        /// <summary>
        /// Анонимная авторизация
        /// </summary>
        public static void AnonymousAuth()
        {
            // There is no signed-in check here, so calling this while signed in asks Firebase to
            // sign in anonymously rather than link.
            auth.SignInAnonymouslyAsync().ContinueWith(task =>
            {
                LogTaskCompletion(task, "Sign-in Anonymously");
            });
        }

        /// <summary>
        /// Регистрация пользователя по паролю и email
        /// </summary>
        /// <param name="email">email</param>
        /// <param name="password">password</param>
        public static void EmailRegistrate(string email, string password)
        {
            // A new account gets a verification email once it has been created. Linking email and
            // password to an existing user sends no verification email.
            if (!Results.SignedIn)     //если не авторизирова
            {
                //пытаемся зарегистрировать пользователя по email и шифру
                auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
                {
                    //отправляем email подтверждения на почту
                    if (LogTaskCompletion(task, "Email registration")) { EmailVerificationSend(); }
                });
            }
            else    //иначе позволяем пользователю использовать мультиавторизацию
            {
                // Turns the email and password into a credential so the current account gains
                // PASSWORD as a provider.
                Results.User.LinkWithCredentialAsync(EmailAuthProvider.GetCredential(email, password)).
                    ContinueWith(task =>
                    {
                        LogTaskCompletion(task, "Link with email and password");
                    });
            }
        }
        /// <summary>
        /// Авторизация по email и password
        /// </summary>
        /// <param name="email">email</param>
        /// <param name="password">password</param>
        public static void EmailAuth(string email, string password)
        {
            // Always a plain sign-in with no link branch, so any current user is replaced by the
            // email account.
            auth.SignInWithEmailAndPasswordAsync(email, password)
                .ContinueWith(task => { LogTaskCompletion(task, "Auth via email and password"); });
        }
        /// <summary>
        /// Отправить сообщеник подтверждения email
        /// </summary>
        public static void EmailVerificationSend()
        {
            // Sends to the current user's address. EmailRegistrate relies on this: it calls here
            // after creation, once the new account has become the current user.
            if (Results.SignedIn)
            {
                Results.User.SendEmailVerificationAsync().ContinueWith(task =>
                {
                    if (LogTaskCompletion(task, "Email verification sending")){ Debug.Log("Verification email sent successfuly"); }
                });
            }
            else { Debug.Log("Not signed in, unable to send user verification email"); }
        }

        /// <summary>
        /// Обновить email пользователя
        /// </summary>
        /// <param name="email">новый email пользователя</param>
        public static void EmailUpdate(string email)
        {
            if (Results.SignedIn)
            {
                Results.User.UpdateEmailAsync(email).ContinueWith(task =>
                {
                    if (LogTaskCompletion(task, "Email updating")) { Debug.Log("Email updated successfuly"); }
                });
            }
            else { Debug.Log("Not signed in, unable to update user email"); }
        }
        /// <summary>
        /// Обновить шифр пользователя
        /// </summary>
        /// <param name="newPassword">новый шифр пользователя</param>
        public static void EmailPasswordUpdate(string newPassword)
        {
            if (Results.SignedIn)
            {
                Results.User.UpdatePasswordAsync(newPassword).ContinueWith(task =>
                {
                    // Results.User is read when the task finishes, so the logged email belongs to
                    // whoever is signed in at that moment.
                    if (LogTaskCompletion(task, "Password updating")) { Debug.Log("Password for email " + Results.User.Email + " updated successfully."); }
                });
            }
            else { Debug.Log("Not signed in, unable to update user password"); }
        }
        /// <summary>
        /// Сброиь шифра отправкой сообщения на этот email
        /// </summary>
        /// <param name="email">email сброса шифра</param>
        public static void EmailSendPasswordResetEmail(string email)
        {
            // Needs no signed-in user, because the reset is requested purely by address.
            auth.SendPasswordResetEmailAsync(email).ContinueWith(task =>
            {
                if (LogTaskCompletion(task, "Send password reset email")) { Debug.Log("Password reset email sent to " + email + " successfully."); }
            });
        }
        /// <summary>
        /// Вывести провайдеров для этого email в консоль
        /// </summary>
        /// <param name="email">Email</param>
        public void DisplayProvidersForEmail(string email)
        {
            // This is an instance method, so it needs an Auth_FB object even though it only uses
            // the static auth. It prints each provider id Firebase returns for the address.
            auth.FetchProvidersForEmailAsync(email).ContinueWith(authTask =>
            {
                if (LogTaskCompletion(authTask, "Fetching providers"))
                {
                    Debug.Log(String.Format("Email Providers for '{0}':", email));
                    foreach (string provider in authTask.Result)
                    {
                        Debug.Log(provider);
                    }
                }
            });
        }
        /// <summary>
        /// Stored in PlayerPrefs so the verification id survives a restart between sending and
        /// entering the code. PlayerPrefs returns an empty string when the key was never set.
        /// </summary>
        private static string phoneCodeID
        {
            get
            {
                return PlayerPrefs.GetString("phoneCodeID");
            }
            set
            {
                PlayerPrefs.SetString("phoneCodeID", value);
            }
        }
        /// <summary>
        /// Отправить код подтверждения SMS сообщениеями на номер телефона
        /// </summary>
        /// <param name="PhoneNumber">Номер телефона</param>
        /// <param name="action">Пост обработка</param>
        public static void PhoneNumberSend(string PhoneNumber, Action<bool> action)
        {
            // The auto-retrieval timeout in milliseconds: 10000 means ten seconds.
            uint autoResolve = 10000;
            phoneAuthProvider = PhoneAuthProvider.GetInstance(auth);
            // The four callbacks are auto-verified credential (ignored), failure, code sent, and
            // auto-retrieval timeout. The action is only ever invoked with true, and only from the
            // code-sent callback, so the caller gets no callback on failure or timeout.
            phoneAuthProvider.VerifyPhoneNumber(PhoneNumber, autoResolve, phoneResendToken,
            (Firebase.Auth.Credential credential) =>
            {
            },
            (string error) =>
            {
                Debug.Log("Verification failed, the verification code was not sent. Error: " + error);
            },
            (string id, ForceResendingToken token) =>
            {
                // Both values are kept: the id is needed by PhoneNumberVerify, and the token is
                // needed by the next resend.
                phoneCodeID = id;
                phoneResendToken = token;
                Debug.Log("Verification code was successfully sent via SMS\n id: "+ id + "\n token: "+ token);
                action.Invoke(true);
            },
            (string id) =>
            {
                Debug.Log("Auto-sms-retrieval has timed out. Try again");
            });
        }
        /// <summary>
        /// Подтвердить номер телефона
        /// </summary>
        /// <param name="Code">Код от SMS</param>
        public static void PhoneNumberVerify(string Code)
        {
            // Refuses to continue when no SMS id is stored (never sent, or cleared by
            // SignOutProvider) or when the code is empty.
            if (phoneCodeID == string.Empty || Code == string.Empty)
            {
                Debug.Log("Phone Code is empty, try again or open new phone number sending operation");
                return;
            }
            // The code id is kept across starts, the provider is not, so it is fetched here too.
            phoneAuthProvider = PhoneAuthProvider.GetInstance(auth);
            // Signs in when nobody is signed in, otherwise links the phone credential to the
            // current account. Both paths log under the same operation name.
            if (!Results.SignedIn)
            {
                auth.SignInWithCredentialAsync(phoneAuthProvider.GetCredential(phoneCodeID, Code)).ContinueWith(task => {
                    if (LogTaskCompletion(task, "Phone number verification"))
                    {
                        Debug.Log("User " + task.Result.DisplayName + " auth via Phone Number successfully. Phone number: " + task.Result.PhoneNumber );
                    }
                });
            }
            else
            {
                Results.User.LinkWithCredentialAsync(phoneAuthProvider.GetCredential(phoneCodeID, Code)).ContinueWith(task => {
                    if (LogTaskCompletion(task, "Phone number verification"))
                    {
                        Debug.Log("User " + task.Result.DisplayName + " auth via Phone Number successfully. Phone number: " + task.Result.PhoneNumber);
                    }
                });
            }
        }

        
        /// <summary>
        /// Было ли сменено состояние авторизации
        /// </summary>
        private static void AuthChanged()
        {
            // Listeners are not called inline. The invocation is queued through
            // UnityThread.ToUpdate, since this can be reached from task continuations.
            if (OnAuthChanged != null) UnityThread.ToUpdate(() => { OnAuthChanged.Invoke(); });
        }




        /// <summary>
        /// Отвязывание провайдера от текущего пользователя
        /// </summary>
        /// <param name="providerID">ID провайдера</param>
        public static void UnlinkProvider(string providerID)
        {
            // Returns silently when signed out. Any Firebase error is only logged.
            if (!Results.SignedIn) { return; }
            Results.User.UnlinkAsync(providerID).ContinueWith(task =>
            {
                if (LogTaskCompletion(task, "Unlinking " + providerID + " async"))
                {
                    Debug.Log(String.Format("Credentials successfully unlinked from user: {0} ({1})", task.Result.DisplayName, task.Result.UserId));
                }
            });
        }
        /// <summary>
        /// Перезагрузить данные о профиле пользователя
        /// </summary>
        public static void ReloadUser()
        {
            if (!Results.SignedIn)
            {
                Debug.Log("Not signed in, unable to reload user.");
                return;
            }
            Debug.Log("Reload User Data");
            Results.User.ReloadAsync().ContinueWith(task =>
            {
                // After the reload, the refreshed profile is dumped with the same layout
                // AuthStateChanged uses.
                if (LogTaskCompletion(task, "Reload")) { DisplayDetailedUserInfo(Results.User, 1); }
            });
        }

        /// <summary>
        /// Обновить профиль пользователя
        /// </summary>
        /// <param name="newDisplayName">Новое имя пользователя or null - don't update userName</param>
        /// <param name="newPhotoUrl">Новая ссылка на фото пользователя or null - don't update photoURL</param>
        public static void UpdateUserProfile(string newDisplayName = null, string newPhotoUrl = null)
        {
            if (!Results.SignedIn)
            {
                Debug.Log("Not signed in, unable to update user profile");
                return;
            }
            // Null or empty arguments keep the current values, so UpdateUserProfile("Bob") changes
            // only the name. A non-empty photo string is parsed by new Uri, which throws on a
            // malformed address before any request is made.
            UserProfile userProfile = new UserProfile
            {
                DisplayName = !string.IsNullOrEmpty(newDisplayName) ? newDisplayName : Results.User.DisplayName,
                PhotoUrl = !string.IsNullOrEmpty(newPhotoUrl) ? new Uri(newPhotoUrl) : Results.User.PhotoUrl
            };
            Results.User.UpdateUserProfileAsync(userProfile).ContinueWith(task =>
            {
                LogTaskCompletion(task, "Updating user profile");
            });
        }
        /// <summary>
        /// Переавторизация Firebase
        /// </summary>
        /// <param name="credential">Аккаунт для переавторизации</param>
        public static void ReAuthenticate(Firebase.Auth.Credential credential)
        {
            if (!Results.SignedIn)
            {
                Debug.Log("Not signed in, unable to update user profile");
                return;
            }
            // The credential must come from the same user's provider. The result is only logged.
            Results.User.ReauthenticateAsync(credential).ContinueWith(task =>
            {
                LogTaskCompletion(task, "User reauthentication");
            });
        }

        /// <summary>
        /// Получить детали аунтификации текущего пользователя
        /// </summary>
        private void GetUserInfo()
        {
            // Prints the current user through DisplayDetailedUserInfo, or logs a notice and
            // returns when signed out.
            if (!Results.SignedIn)
            {
                Debug.Log("Not signed in, unable to get info.");
                return;
            }
            Debug.Log("Current user info:");
            DisplayDetailedUserInfo(Results.User, 1);
        }


        /// <summary>
        /// Получить Token автоизии пользоватлею Firebase
        /// </summary>
        public void GetUserToken()
        {
            if (!Results.SignedIn)
            {
                Debug.Log("Not signed in, unable to get token.");
                return;
            }
            Debug.Log("Fetching user token");
            // Set before the request and cleared in its continuation, whatever the outcome, so
            // IdTokenChanged is suppressed only while this fetch is running.
            fetchingToken = true;
            // Passing false lets Firebase return the cached token unless it has expired.
            Results.User.TokenAsync(false).ContinueWith(task =>
            {
                fetchingToken = false;
                if (LogTaskCompletion(task, "User token fetch"))
                {
                    Debug.Log("Token received");
                }
            });
        }
        /// <summary>
        /// Удалить текущего пользователя из авторизованных - нужно пересоздание аккаунта с нуля
        /// </summary>
        public static void DeleteAccount()
        {
            if (!Results.SignedIn)
            {
                Debug.Log("Sign-in before deleting user.");
                return;
            }
            Debug.Log(String.Format("Attempting to delete user {0}...", Results.User.UserId));
            // Nothing is deleted locally. The StateChanged handler then observes the user going
            // away.
            Results.User.DeleteAsync().ContinueWith(task =>
            {
                if (LogTaskCompletion(task, "Delete user"))
                {
                    Debug.Log("User deleted successfully.");
                }
            });
        }




        /// <summary>
        /// Removes exactly the handlers AuthInit attached and clears auth, after which methods that
        /// dereference auth would throw until AuthInit runs again.
        /// </summary>
        private void OnDestroy()
        {
            auth.StateChanged -= AuthStateChanged;
            auth.IdTokenChanged -= IdTokenChanged;
            auth = null;
            if (otherAuth != null)
            {
                otherAuth.StateChanged -= AuthStateChanged;
                otherAuth.IdTokenChanged -= IdTokenChanged;
                otherAuth = null;
            }
        }
        /// <summary>
        /// AuthInit creates the secondary app only when all three of these fields are non-empty.
        /// </summary>
        private static AppOptions otherAuthOptions = new AppOptions
        {
            ApiKey = String.Empty,
            AppId = String.Empty,
            ProjectId = String.Empty
        };
        protected static void AuthInit()
        {
            Debug.Log("Setting up Firebase Auth");
            // The default instance is bound to the default FirebaseApp. Its App.Name is the key
            // AuthStateChanged uses in userByAuth.
            auth = FirebaseAuth.DefaultInstance;    

            // The handlers are attached before the first manual AuthStateChanged call below, so no
            // state change between the two is missed.
            auth.StateChanged += AuthStateChanged;
            auth.IdTokenChanged += IdTokenChanged;
            // Попробуем инициировать вторичный объект аутентификации FirebaseAuth
            // для напоминания о том, что в приложении может использоваться более одного объекта FirebaseAuth.
            if (otherAuthOptions != null && !String.IsNullOrEmpty(otherAuthOptions.ApiKey) && !String.IsNullOrEmpty(otherAuthOptions.AppId) && !String.IsNullOrEmpty(otherAuthOptions.ProjectId))
            {
                try
                {
                    // The app is named "Secondary". That name becomes its key in userByAuth.
                    otherAuth = FirebaseAuth.GetAuth(FirebaseApp.Create(otherAuthOptions, "Secondary"));
                    otherAuth.StateChanged += AuthStateChanged;
                    otherAuth.IdTokenChanged += IdTokenChanged;
                }
                catch (Exception)
                {
                    // Failure is only logged. otherAuth keeps its previous value and the main auth
                    // is unaffected.
                    Debug.Log("ERROR: Failed to initialize secondary authentication object.");
                }
            }
            // Called after auth is assigned, because GooglePlayReAuth reads Results.Providers. It
            // acts only when a restored user has Play Games linked but the Play Games user is not
            // authenticated.
            GooglePlayReAuth();
            // Reports the restored session, or the signed-out state, to listeners right away
            // instead of waiting for Firebase to raise an event.
            AuthStateChanged(null, null);
        }

        private static void AuthStateChanged(object sender, System.EventArgs eventArgs)
        {
            FirebaseAuth senderAuth = sender as FirebaseAuth;
            FirebaseUser user = null;
            // A null or non-FirebaseAuth sender leaves user null and skips the lookup.
            if (senderAuth != null) userByAuth.TryGetValue(senderAuth.App.Name, out user);
            // Tracking is updated only for the main auth and only when its current user differs
            // from the stored one. Events from otherAuth still reach the logging and notification
            // below.
            if (senderAuth == auth && senderAuth.CurrentUser != user)
            {
                // For example, if user A was stored and CurrentUser is now null, signedIn is false
                // and "Signed out A" is logged. If CurrentUser is a different non-null user,
                // nothing is logged here.
                bool signedIn = user != senderAuth.CurrentUser && senderAuth.CurrentUser != null;
                if (!signedIn && user != null)
                {
                    Debug.Log("Signed out " + user.UserId);
                }
                user = senderAuth.CurrentUser;
                // The stored entry is replaced even when the new value is null, so the next event
                // compares against the new state.
                userByAuth[senderAuth.App.Name] = user;
            }
            // This always reports the main auth, whichever instance raised the event.
            Debug.Log("Signed in: " + Results.SignedIn);
            if (Results.SignedIn)
            {
                DisplayDetailedUserInfo(Results.User, 1);
            }
            AuthChanged();
        }

        private static void IdTokenChanged(object sender, System.EventArgs eventArgs)
        {
            FirebaseAuth senderAuth = sender as FirebaseAuth;
            // Fetches and logs only for the main auth, only while a user is signed in, and only
            // when GetUserToken is not already fetching.
            if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
            {
                // Only the first eight characters are logged, never the whole token.
                senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
                task =>  Debug.Log(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
            }
        }




        /// <summary>
        /// indentLevel controls the indentation of the user's own fields. Each provider is printed
        /// one level deeper, so level 1 gives two spaces and its providers get four.
        /// </summary>
        private static void DisplayDetailedUserInfo(FirebaseUser user, int indentLevel)
        {
            DisplayUserInfo(user, indentLevel, "-----USER INFO-----");
            // These two lines always use a fixed two-space indent, whatever indentLevel is.
            Debug.Log("  Anonymous: " + user.IsAnonymous);
            Debug.Log("  Email Verified: " + user.IsEmailVerified);
            var providerDataList = new List<IUserInfo>(user.ProviderData);
            if (providerDataList.Count > 0)
            {
                Debug.Log("  Provider Data:");
                for (int i = 0; i < providerDataList.Count; ++i)
                {
                    DisplayUserInfo(providerDataList[i], indentLevel + 1, " -----PROVIDER#" + i + "(" + providerDataList[i].ProviderId + ") INFO");
                }
            }
        }
        private static void DisplayUserInfo(IUserInfo userInfo, int indentLevel, string title = null)
        {
            if(!string.IsNullOrEmpty(title))
                Debug.Log(title);
            // Two spaces per level, for example indentLevel 2 gives four spaces.
            string indent = new String(' ', indentLevel * 2);
            var userProperties = new Dictionary<string, string> {
                {"Display Name", userInfo.DisplayName},
                {"Email", userInfo.Email},
                {"Photo URL", userInfo.PhotoUrl != null ? userInfo.PhotoUrl.ToString() : null},
                {"Provider ID", userInfo.ProviderId},
                {"User ID", userInfo.UserId}
            };
            foreach (var property in userProperties)
            {
                // Null or empty fields are left out, so a user with no photo has no Photo URL
                // line.
                if (!string.IsNullOrEmpty(property.Value))
                {
                    Debug.Log(String.Format("{0}{1}:- {2}", indent, property.Key, property.Value));
                }
            }
        }





        /// <summary>
        /// Подтверждение аунтификации
        /// </summary>
        /// <param name="task">Задача Log</param>
        /// <param name="operation">Отчет</param>
        /// <returns></returns>
        private static bool LogSignTaskCompletion(System.Threading.Tasks.Task<FirebaseUser> task, string operation)
        {
            // The dump happens only on success, because reading Result on a canceled or faulted
            // task throws.
            if (task.Status == TaskStatus.RanToCompletion)
            {
                Debug.Log("------INFO START------");
                var providerDataList = new List<IUserInfo>(task.Result.ProviderData);
                for (int i = 0; i < providerDataList.Count; ++i)
                {
                    
                    Debug.Log(" INFO Provider DATA #" + i);
                    Debug.Log("  DisplayName: " + providerDataList[i].DisplayName);
                    Debug.Log("  Email: " + providerDataList[i].Email);
                    Debug.Log("  PhotoUrl: " + providerDataList[i].PhotoUrl);
                    Debug.Log("  ProviderId: " + providerDataList[i].ProviderId);
                    Debug.Log("  UserId: " + providerDataList[i].UserId);

                }
                // The cast works because GooglePlayInit activated Play Games. This overload is
                // only called from GooglePlayAuth.
                Debug.Log("ADITIONAL EMAIL: " + ((PlayGamesLocalUser)Social.localUser).Email);
                Debug.Log("------INFO END------");
            }
            // The return value is decided by LogTaskCompletion, whether or not the dump ran.
            return LogTaskCompletion(task, operation);
        }
        /// <summary>
        /// Подтверждение аунтификации
        /// </summary>
        /// <param name="task">Задача Log</param>
        /// <param name="operation">Отчет</param>
        /// <returns></returns>
        private static bool LogSignTaskCompletion(System.Threading.Tasks.Task<SignInResult> task, string operation)
        {
            if (task.IsCompleted)
            {
            }
            return LogTaskCompletion(task, operation);
        }
        /// <summary>
        /// Подтверждение операции
        /// </summary>
        /// <param name="task">Проверяемая задача</param>
        /// <param name="operation">Отчет</param>
        /// <returns></returns>
        private static bool LogTaskCompletion(System.Threading.Tasks.Task task, string operation)
        {
            // Returns false unless the task ran to completion.
            bool complete = false;

            // The order matters because IsCompleted is also true for canceled and faulted tasks.
            // Testing it first would report failures as success.
            if (task.IsCanceled)
            {
                Debug.Log(operation + " canceled.");
            }
            else if (task.IsFaulted)
            {
                Debug.Log(operation + " encounted an error.");
                // Flatten unwraps nested AggregateExceptions, so each underlying exception is
                // logged once.
                foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
                {
                    string authErrorCode = "";
                    Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
                    if (firebaseEx != null)
                    {
                        // The Firebase error code is cast to AuthError, and the name of that
                        // member is used as a prefix such as "AuthError.WrongPassword: ".
                        authErrorCode = String.Format("AuthError.{0}: ", ((AuthError)firebaseEx.ErrorCode).ToString());
                    }
                    Debug.Log(authErrorCode + exception.ToString());
                }
            }
            else if (task.IsCompleted)
            {
                // Reached only when the task was neither canceled nor faulted, which means it ran
                // to completion.
                Debug.Log(operation + " completed");
                complete = true;
            }
            return complete;
        }
        /// <summary>
        /// Получить ошибку авторизации
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static string GetErrorMessage(Exception exception)
        {
            // Always logs the full exception before building the message.
            Debug.Log(exception.ToString());
            var firebaseEx = exception as FirebaseException;
            // Firebase errors are turned into a short readable text through the AuthError
            // overload.
            if (firebaseEx != null)
            {
                var errorCode = (AuthError)firebaseEx.ErrorCode;
                Debug.Log(GetErrorMessage(errorCode));
                return GetErrorMessage(errorCode);
            }
            // Any other exception is returned as its full ToString text.
            return exception.ToString();

        }
        /// <summary>
        /// Получить ошибку авторизации
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private static string GetErrorMessage(AuthError errorCode)
        {
            var message = String.Empty;
            Debug.Log(errorCode.ToString());
            // Only the seven listed codes get their own message. Every other AuthError value,
            // including valid ones, falls to the generic text.
            switch (errorCode)
            {
                case AuthError.AccountExistsWithDifferentCredentials: message = "Account Exists With Different Credentials"; break;
                case AuthError.MissingPassword: message = "Missing Password"; break;
                case AuthError.WeakPassword: message = "Weak Password"; break;
                case AuthError.WrongPassword: message = "Wrong Password"; break;
                case AuthError.EmailAlreadyInUse: message = "Email Already In Use"; break;
                case AuthError.InvalidEmail: message = "Invalid Email"; break;
                case AuthError.MissingEmail: message = "Missing Email"; break;
                default: message = "Error occured"; break;
            }
            return message;
        }
    }
}
