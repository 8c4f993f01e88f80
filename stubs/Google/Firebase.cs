// Stand-in for Firebase Unity SDK (FirebaseApp, Firebase.Auth, Firebase.Analytics): accounts per app (the default app's kept in a file across starts), tasks completed at once, events logged in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Firebase
{
    public class AppOptions
    {
        public string ApiKey { get; set; }
        public string AppId { get; set; }
        public string ProjectId { get; set; }
    }

    public class FirebaseApp
    {
        static readonly Dictionary<string, FirebaseApp> apps = new Dictionary<string, FirebaseApp>();
        public string Name { get; }
        FirebaseApp(string name) { Name = name; }

        public static FirebaseApp DefaultInstance { get { return Create(null, "__FIRAPP_DEFAULT"); } }

        /// <summary>
        /// options is ignored in this stub; the Firebase SDK configures the app from them.
        /// </summary>
        public static FirebaseApp Create(AppOptions options, string name)
        {
            lock (apps)
            {
                if (!apps.TryGetValue(name, out var app)) apps[name] = app = new FirebaseApp(name);
                return app;
            }
        }
    }

    public class FirebaseException : Exception
    {
        public int ErrorCode { get; }
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }
}

namespace Firebase.Auth
{
    /// <summary>
    /// Only part of the SDK's AuthError list, and the numbers follow this order, so the
    /// FirebaseException.ErrorCode values differ from those the Firebase SDK gives.
    /// </summary>
    public enum AuthError
    {
        None, AccountExistsWithDifferentCredentials, CredentialAlreadyInUse, EmailAlreadyInUse, InvalidCredential,
        InvalidEmail, InvalidPhoneNumber, InvalidVerificationCode, InvalidVerificationId, MissingEmail, MissingPassword,
        NoSuchProvider, ProviderAlreadyLinked, UserMismatch, UserNotFound, WeakPassword, WrongPassword
    }

    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    class ProviderInfo : IUserInfo
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public Uri PhotoUrl { get; set; }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
    }

    public class Credential
    {
        internal readonly string provider, a, b;
        internal Credential(string provider, string a, string b) { this.provider = provider; this.a = a; this.b = b; }
    }

    public static class EmailAuthProvider { public static Credential GetCredential(string email, string password) { return new Credential("password", email, password); } }
    public static class GoogleAuthProvider { public static Credential GetCredential(string idToken, string accessToken) { return new Credential("google.com", idToken, accessToken); } }
    public static class PlayGamesAuthProvider { public static Credential GetCredential(string serverAuthCode) { return new Credential("playgames.google.com", serverAuthCode, null); } }

    public class ForceResendingToken { }

    public class PhoneAuthProvider
    {
        static readonly Dictionary<string, (string phone, string code)> sent = new Dictionary<string, (string, string)>();
        static readonly Random random = new Random();
        public static string LastSmsCode { get; private set; }   // host/tests: the code of the last SMS (also in FirebaseAuth.Outbox)
        readonly FirebaseAuth auth;
        PhoneAuthProvider(FirebaseAuth auth) { this.auth = auth; }

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth) { return new PhoneAuthProvider(auth); }

        /// <summary>
        /// Unlike Firebase, autoVerifyTimeOutMs is ignored, verificationCompleted and
        /// codeAutoRetrievalTimeOut are never called, and the code goes only to LastSmsCode and
        /// Outbox, not into a real SMS.
        /// </summary>
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceResendingToken,
            Action<Credential> verificationCompleted, Action<string> verificationFailed,
            Action<string, ForceResendingToken> codeSent, Action<string> codeAutoRetrievalTimeOut)
        {
            string digits = phoneNumber?.StartsWith("+") == true ? phoneNumber.Substring(1) : null;
            if (digits == null || digits.Length < 6 || digits.Length > 15 || !digits.All(char.IsDigit))
            {
                verificationFailed?.Invoke("The format of the phone number provided is incorrect.");
                return;
            }
            string id, code;
            lock (sent)
            {
                id = "vid-" + Guid.NewGuid().ToString("N");
                code = random.Next(0, 1000000).ToString("D6");
                sent[id] = (phoneNumber, code);
            }
            LastSmsCode = code;
            FirebaseAuth.Post("sms " + phoneNumber + " " + code);
            codeSent?.Invoke(id, new ForceResendingToken());
        }

        public Credential GetCredential(string verificationId, string verificationCode) { return new Credential("phone", verificationId, verificationCode); }

        internal static string PhoneFor(string id, string code, out AuthError error)
        {
            lock (sent)
            {
                error = !sent.TryGetValue(id ?? "", out var s) ? AuthError.InvalidVerificationId : s.code != code ? AuthError.InvalidVerificationCode : AuthError.None;
                return s.phone;
            }
        }
    }

    public class UserProfile
    {
        public string DisplayName { get; set; }
        public Uri PhotoUrl { get; set; }
    }

    public class SignInResult { }

    public class FirebaseUser : IUserInfo
    {
        internal FirebaseAuth auth;
        [JsonInclude] internal List<ProviderInfo> providers = new List<ProviderInfo>();
        [JsonInclude] internal string password, token;
        [JsonInclude] internal bool deleted, verificationPending, verifiedOnServer;
        internal FirebaseUser(FirebaseAuth auth) { this.auth = auth; UserId = Guid.NewGuid().ToString("N").Substring(0, 28); }
        [JsonConstructor] FirebaseUser() { }

        [JsonInclude] public string UserId { get; private set; }
        public string ProviderId { get { return "firebase"; } }
        [JsonInclude] public string Email { get; internal set; }
        [JsonInclude] public string DisplayName { get; internal set; }
        [JsonInclude] public Uri PhotoUrl { get; internal set; }
        [JsonInclude] public string PhoneNumber { get; internal set; }
        [JsonInclude] public bool IsAnonymous { get; internal set; }
        [JsonInclude] public bool IsEmailVerified { get; internal set; }
        [JsonIgnore] public IEnumerable<IUserInfo> ProviderData { get { lock (auth.gate) return providers.ToList<IUserInfo>(); } }

        internal ProviderInfo Provider(string providerId) { return providers.FirstOrDefault(p => p.ProviderId == providerId); }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential) { return auth.Link(this, credential); }
        public Task ReauthenticateAsync(Credential credential) { return auth.Reauthenticate(this, credential); }
        public Task<FirebaseUser> UnlinkAsync(string providerId) { return auth.Unlink(this, providerId); }
        public Task DeleteAsync() { return auth.Delete(this); }
        public Task ReloadAsync() { return auth.Reload(this); }
        public Task SendEmailVerificationAsync() { return auth.SendVerification(this); }
        public Task UpdateEmailAsync(string email) { return auth.UpdateEmail(this, email); }
        public Task UpdatePasswordAsync(string password) { return auth.UpdatePassword(this, password); }
        public Task UpdateUserProfileAsync(UserProfile profile) { return auth.UpdateProfile(this, profile); }
        public Task<string> TokenAsync(bool forceRefresh) { return auth.Token(this, forceRefresh); }
    }

    public class FirebaseAuth
    {
        static readonly Dictionary<FirebaseApp, FirebaseAuth> byApp = new Dictionary<FirebaseApp, FirebaseAuth>();
        public static readonly List<string> Outbox = new List<string>();   // host/tests: mails and SMS sent ("verify <email>", "reset <email>", "sms <phone> <code>")
        static string stateFile;
        internal readonly object gate = new object();
        /// <summary>
        /// All accounts live in this object, and in StateFile for the default app, rather than on
        /// the Firebase server.
        /// </summary>
        readonly List<FirebaseUser> users = new List<FirebaseUser>();
        int tokens;

        public FirebaseApp App { get; }
        public FirebaseUser CurrentUser { get; private set; }
        public event EventHandler StateChanged;
        public event EventHandler IdTokenChanged;

        FirebaseAuth(FirebaseApp app)
        {
            App = app;
            if (!Kept || !File.Exists(StateFile)) return;
            var lines = File.ReadAllLines(StateFile);
            users.AddRange(JsonSerializer.Deserialize<List<FirebaseUser>>(lines[1]));
            foreach (var u in users) u.auth = this;
            CurrentUser = users.FirstOrDefault(u => u.UserId == lines[0]);
        }

        // host: the file the phone keeps the default app's accounts and signed-in user in; setting it is a new start of the app
        public static string StateFile { get { return stateFile; } set { lock (byApp) { stateFile = value; byApp.Clear(); } } }
        bool Kept { get { return StateFile != null && App == FirebaseApp.DefaultInstance; } }

        void Save()
        {
            if (Kept) lock (gate) File.WriteAllLines(StateFile, new[] { CurrentUser?.UserId ?? "", JsonSerializer.Serialize(users) });
        }

        public static FirebaseAuth DefaultInstance { get { return GetAuth(FirebaseApp.DefaultInstance); } }

        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            lock (byApp)
            {
                if (!byApp.TryGetValue(app, out var auth)) byApp[app] = auth = new FirebaseAuth(app);
                return auth;
            }
        }

        internal static void Post(string mail) { lock (Outbox) Outbox.Add(mail); }

        // host/tests: the player opens the link of the verification mail; the app sees it after ReloadAsync or the next sign-in
        public bool VerifyEmail(string email)
        {
            lock (gate)
            {
                var user = users.FirstOrDefault(u => u.verificationPending && Same(u.Email, email));
                if (user == null) return false;
                user.verificationPending = false;
                user.verifiedOnServer = true;
                Save();
                return true;
            }
        }

        static bool Same(string a, string b) { return !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        static Task<T> Fail<T>(AuthError e) { return Task.FromException<T>(new FirebaseException((int)e, System.Text.RegularExpressions.Regex.Replace(e.ToString(), "(?<!^)([A-Z])", " $1"))); }
        static Task Fail(AuthError e) { return Fail<bool>(e); }
        FirebaseUser UserByEmail(string email, FirebaseUser except = null) { return users.FirstOrDefault(u => u != except && Same(u.Email, email)); }

        static AuthError CheckEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) return AuthError.MissingEmail;
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && at < email.Length - 1 && !email.Any(char.IsWhiteSpace) ? AuthError.None : AuthError.InvalidEmail;
        }

        static AuthError CheckPassword(string password)
        {
            return string.IsNullOrEmpty(password) ? AuthError.MissingPassword : password.Length < 6 ? AuthError.WeakPassword : AuthError.None;
        }

        // What a credential proves: provider id, the account id at that provider and what the provider tells about it.
        class Identity { public string provider, uid, email, name, phone, password; }

        static Identity Resolve(Credential c, out AuthError error)
        {
            error = AuthError.None;
            switch (c?.provider)
            {
                case "password":
                    error = CheckEmail(c.a);
                    if (error == AuthError.None && string.IsNullOrEmpty(c.b)) error = AuthError.MissingPassword;
                    return new Identity { provider = "password", uid = c.a, email = c.a, password = c.b };
                case "phone":
                    string phone = PhoneAuthProvider.PhoneFor(c.a, c.b, out error);
                    return new Identity { provider = "phone", uid = phone, phone = phone };
                case "google.com":
                case "playgames.google.com":
                    var id = Google.IssuedTokens.Redeem(c.provider, c.a);
                    if (id == null) { error = AuthError.InvalidCredential; return null; }
                    return new Identity { provider = c.provider, uid = id.Uid, email = id.Email, name = id.DisplayName };
            }
            error = AuthError.InvalidCredential;
            return null;
        }

        /// <summary>
        /// A plain counter string, not the signed JWT that Firebase issues as an ID token.
        /// </summary>
        void NewToken(FirebaseUser user) { user.token = "idt." + user.UserId + "." + (++tokens); }

        void Raise(bool state)
        {
            Save();
            if (state) StateChanged?.Invoke(this, EventArgs.Empty);
            IdTokenChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns a task that has already completed, whereas the SDK's tasks complete only after
        /// the server answers.
        /// </summary>
        Task<FirebaseUser> SignIn(FirebaseUser user)
        {
            bool changed;
            lock (gate)
            {
                changed = CurrentUser != user;
                CurrentUser = user;
                user.IsEmailVerified = user.verifiedOnServer;
                NewToken(user);
            }
            Raise(changed);
            return Task.FromResult(user);
        }

        FirebaseUser NewUser(Identity id, bool anonymous)
        {
            var user = new FirebaseUser(this) { IsAnonymous = anonymous };
            if (id != null) AddProvider(user, id);
            users.Add(user);
            return user;
        }

        static void AddProvider(FirebaseUser user, Identity id)
        {
            user.providers.Add(new ProviderInfo { ProviderId = id.provider, UserId = id.uid, Email = id.email, DisplayName = id.name });
            user.IsAnonymous = false;
            if (string.IsNullOrEmpty(user.Email) && !string.IsNullOrEmpty(id.email))
            {
                user.Email = id.email;
                user.verifiedOnServer = user.IsEmailVerified = id.provider != "password";
            }
            if (string.IsNullOrEmpty(user.DisplayName)) user.DisplayName = id.name;
            if (id.phone != null) user.PhoneNumber = id.phone;
            if (id.password != null) user.password = id.password;
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            FirebaseUser user;
            lock (gate)
            {
                var e = CheckEmail(email);
                if (e == AuthError.None) e = CheckPassword(password);
                if (e == AuthError.None && UserByEmail(email) != null) e = AuthError.EmailAlreadyInUse;
                if (e != AuthError.None) return Fail<FirebaseUser>(e);
                user = NewUser(new Identity { provider = "password", uid = email, email = email, password = password }, false);
            }
            return SignIn(user);
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return SignInWithCredentialAsync(EmailAuthProvider.GetCredential(email, password));
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            FirebaseUser user;
            lock (gate) user = CurrentUser != null && CurrentUser.IsAnonymous ? CurrentUser : NewUser(null, true);
            return SignIn(user);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            FirebaseUser user;
            lock (gate)
            {
                var id = Resolve(credential, out var e);
                if (e != AuthError.None) return Fail<FirebaseUser>(e);
                user = users.FirstOrDefault(u => u.providers.Any(p => p.ProviderId == id.provider && (id.provider == "password" ? Same(p.UserId, id.uid) : p.UserId == id.uid)));
                if (id.provider == "password")
                {
                    if (user == null) return Fail<FirebaseUser>(UserByEmail(id.email) != null ? AuthError.WrongPassword : AuthError.UserNotFound);
                    if (user.password != id.password) return Fail<FirebaseUser>(AuthError.WrongPassword);
                }
                else if (user == null)
                {
                    if (UserByEmail(id.email) != null) return Fail<FirebaseUser>(AuthError.AccountExistsWithDifferentCredentials);
                    user = NewUser(id, false);
                }
            }
            return SignIn(user);
        }

        public Task<IEnumerable<string>> FetchProvidersForEmailAsync(string email)
        {
            var e = CheckEmail(email);
            if (e != AuthError.None) return Fail<IEnumerable<string>>(e);
            lock (gate) return Task.FromResult<IEnumerable<string>>(users.Where(u => Same(u.Email, email)).SelectMany(u => u.providers.Select(p => p.ProviderId)).ToList());
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            var e = CheckEmail(email);
            lock (gate) if (e == AuthError.None && UserByEmail(email) == null) e = AuthError.UserNotFound;
            if (e != AuthError.None) return Fail(e);
            // The reset mail is only recorded in Outbox; nothing is sent.
            Post("reset " + email);
            return Task.CompletedTask;
        }

        public void SignOut()
        {
            lock (gate)
            {
                if (CurrentUser == null) return;
                CurrentUser = null;
            }
            Raise(true);
        }

        internal Task<FirebaseUser> Link(FirebaseUser user, Credential credential)
        {
            lock (gate)
            {
                if (user.deleted) return Fail<FirebaseUser>(AuthError.UserNotFound);
                var id = Resolve(credential, out var e);
                if (e == AuthError.None && user.Provider(id.provider) != null) e = AuthError.ProviderAlreadyLinked;
                if (e == AuthError.None && id.provider == "password")
                {
                    e = CheckPassword(id.password);
                    if (e == AuthError.None && UserByEmail(id.email, user) != null) e = AuthError.EmailAlreadyInUse;
                }
                if (e == AuthError.None && users.Any(u => u != user && u.providers.Any(p => p.ProviderId == id.provider && p.UserId == id.uid)))
                    e = AuthError.CredentialAlreadyInUse;
                if (e != AuthError.None) return Fail<FirebaseUser>(e);
                AddProvider(user, id);
                NewToken(user);
            }
            if (CurrentUser == user) Raise(false);
            return Task.FromResult(user);
        }

        internal Task Reauthenticate(FirebaseUser user, Credential credential)
        {
            lock (gate)
            {
                var id = Resolve(credential, out var e);
                if (e != AuthError.None) return Fail(e);
                var p = user.Provider(id.provider);
                if (id.provider == "password")
                {
                    if (p == null || !Same(p.UserId, id.uid)) return Fail(AuthError.UserMismatch);
                    if (user.password != id.password) return Fail(AuthError.WrongPassword);
                }
                else if (p == null || p.UserId != id.uid) return Fail(AuthError.UserMismatch);
                return Task.CompletedTask;
            }
        }

        internal Task<FirebaseUser> Unlink(FirebaseUser user, string providerId)
        {
            lock (gate)
            {
                var p = user.Provider(providerId);
                if (p == null) return Fail<FirebaseUser>(AuthError.NoSuchProvider);
                user.providers.Remove(p);
                if (providerId == "password") user.password = null;
                if (providerId == "phone") user.PhoneNumber = null;
                NewToken(user);
            }
            if (CurrentUser == user) Raise(false);
            return Task.FromResult(user);
        }

        /// <summary>
        /// No recent-sign-in check is made here, unlike Firebase, which rejects deleting a user who
        /// has not signed in recently.
        /// </summary>
        internal Task Delete(FirebaseUser user)
        {
            bool wasCurrent;
            lock (gate)
            {
                if (user.deleted) return Fail(AuthError.UserNotFound);
                user.deleted = true;
                users.Remove(user);
                wasCurrent = CurrentUser == user;
                if (wasCurrent) CurrentUser = null;
            }
            if (wasCurrent) Raise(true);
            return Task.CompletedTask;
        }

        internal Task Reload(FirebaseUser user)
        {
            lock (gate)
            {
                if (user.deleted) return Fail(AuthError.UserNotFound);
                user.IsEmailVerified = user.verifiedOnServer;
                Save();
                return Task.CompletedTask;
            }
        }

        internal Task SendVerification(FirebaseUser user)
        {
            lock (gate)
            {
                if (user.deleted) return Fail(AuthError.UserNotFound);
                if (string.IsNullOrEmpty(user.Email)) return Fail(AuthError.MissingEmail);
                user.verificationPending = true;
                Save();
            }
            Post("verify " + user.Email);
            return Task.CompletedTask;
        }

        internal Task UpdateEmail(FirebaseUser user, string email)
        {
            lock (gate)
            {
                var e = user.deleted ? AuthError.UserNotFound : CheckEmail(email);
                if (e == AuthError.None && UserByEmail(email, user) != null) e = AuthError.EmailAlreadyInUse;
                if (e != AuthError.None) return Fail(e);
                user.Email = email;
                user.IsEmailVerified = user.verifiedOnServer = user.verificationPending = false;
                var p = user.Provider("password");
                if (p != null) p.UserId = p.Email = email;
                Save();
                return Task.CompletedTask;
            }
        }

        internal Task UpdatePassword(FirebaseUser user, string password)
        {
            lock (gate)
            {
                var e = user.deleted ? AuthError.UserNotFound : CheckPassword(password);
                if (e == AuthError.None && user.Provider("password") == null && string.IsNullOrEmpty(user.Email)) e = AuthError.MissingEmail;
                if (e != AuthError.None) return Fail(e);
                if (user.Provider("password") == null) AddProvider(user, new Identity { provider = "password", uid = user.Email, email = user.Email });
                user.password = password;
                Save();
                return Task.CompletedTask;
            }
        }

        internal Task UpdateProfile(FirebaseUser user, UserProfile profile)
        {
            lock (gate)
            {
                if (user.deleted) return Fail(AuthError.UserNotFound);
                if (profile.DisplayName != null) user.DisplayName = profile.DisplayName;
                if (profile.PhotoUrl != null) user.PhotoUrl = profile.PhotoUrl;
                Save();
                return Task.CompletedTask;
            }
        }

        internal Task<string> Token(FirebaseUser user, bool forceRefresh)
        {
            lock (gate)
            {
                if (user.deleted) return Fail<string>(AuthError.UserNotFound);
                if (forceRefresh || user.token == null) NewToken(user);
                return Task.FromResult(user.token);
            }
        }
    }
}

namespace Firebase.Analytics
{
    /// <summary>
    /// Events are only appended to Logged and never sent to Firebase; only these two of the SDK's
    /// LogEvent overloads exist.
    /// </summary>
    public static class FirebaseAnalytics
    {
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> Logged = new List<(string, Dictionary<string, object>)>();   // host/tests: events logged, in order

        public static void LogEvent(string name) { lock (Logged) Logged.Add((name, new Dictionary<string, object>())); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { lock (Logged) Logged.Add((name, new Dictionary<string, object> { { parameterName, parameterValue } })); }
    }
}
