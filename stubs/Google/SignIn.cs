// Stand-in for Google Sign-In and Google Play Games plugins (Google, GooglePlayGames): one local test account; issued tokens are redeemed by the Firebase.Auth stand-in.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace Google
{
    // Tokens and auth codes handed out by the Google stand-ins, with the account they stand for.
    internal static class IssuedTokens
    {
        internal class Account { public string Provider, Uid, Email, DisplayName; public bool OneUse; }
        static readonly Dictionary<string, Account> issued = new Dictionary<string, Account>();

        internal static string Issue(Account account)
        {
            // Tokens are random lookup keys known only to this process, not the Google-signed JWTs
            // that the real services issue.
            string token = (account.OneUse ? "4/" : "eyJ.") + Guid.NewGuid().ToString("N");
            lock (issued) issued[token] = account;
            return token;
        }

        internal static Account Redeem(string provider, string token)
        {
            lock (issued)
            {
                if (token == null || !issued.TryGetValue(token, out var a) || a.Provider != provider) return null;
                if (a.OneUse) issued.Remove(token);
                return a;
            }
        }

        // The device's account: host setting GoogleAccount, else player@localhost; its id is stable per address.
        internal static string DeviceAccount { get { return Runtime.Setting("GoogleAccount", "player@localhost"); } }

        internal static string StableId(string email)
        {
            ulong h = 14695981039346656037;
            foreach (char c in email.ToLowerInvariant()) h = (h ^ c) * 1099511628211;
            return h.ToString("D20");
        }
    }

    public class GoogleSignInConfiguration
    {
        public bool RequestIdToken { get; set; }
        public bool RequestEmail { get; set; }
        public bool RequestProfile { get; set; }
        public string WebClientId { get; set; }
    }

    public class GoogleSignInUser
    {
        public string IdToken { get; internal set; }
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static bool DenySignIn;   // host/tests: the player cancels the account picker (task canceled)
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();
        public GoogleSignInUser CurrentUser { get; private set; }

        public Task<GoogleSignInUser> SignIn()
        {
            // The task is already finished when SignIn returns, while the plugin completes it only
            // after the account picker closes.
            var source = new TaskCompletionSource<GoogleSignInUser>();
            var config = Configuration ?? new GoogleSignInConfiguration();
            if (DenySignIn) { source.SetCanceled(); return source.Task; }
            string email = IssuedTokens.DeviceAccount, name = email.Split('@')[0];
            string uid = IssuedTokens.StableId(email);
            var user = new GoogleSignInUser { UserId = uid, Email = config.RequestEmail ? email : null, DisplayName = config.RequestProfile ? name : null };
            if (config.RequestIdToken)
                user.IdToken = IssuedTokens.Issue(new IssuedTokens.Account { Provider = "google.com", Uid = uid, Email = user.Email, DisplayName = user.DisplayName });
            CurrentUser = user;
            source.SetResult(user);
            return source.Task;
        }

        public void SignOut() { CurrentUser = null; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool requestAuthCode, requestEmail;

        public class Builder
        {
            readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
            public Builder RequestServerAuthCode(bool forceRefresh) { config.requestAuthCode = true; return this; }
            public Builder RequestEmail() { config.requestEmail = true; return this; }
            public PlayGamesClientConfiguration Build() { return config; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;
        internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }
        public bool authenticated { get; internal set; }
        internal string id;
        public string Email { get; internal set; }

        /// <summary>
        /// The callback runs before Authenticate returns, while the plugin answers after the Play
        /// Games sign-in flow finishes.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = !PlayGamesPlatform.DenySignIn;
            string email = Google.IssuedTokens.DeviceAccount;
            id = authenticated ? "g" + Google.IssuedTokens.StableId("playgames:" + email) : null;
            Email = authenticated && platform.config.requestEmail ? email : string.Empty;
            callback?.Invoke(authenticated);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DenySignIn;   // host/tests: Play Games sign-in fails (Authenticate answers false)
        static PlayGamesPlatform instance;
        internal readonly PlayGamesClientConfiguration config;
        readonly PlayGamesLocalUser user;

        PlayGamesPlatform(PlayGamesClientConfiguration config) { this.config = config; user = new PlayGamesLocalUser(this); }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build())); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(configuration); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public PlayGamesLocalUser localUser { get { return user; } }
        ILocalUser ISocialPlatform.localUser { get { return user; } }

        public string GetServerAuthCode()
        {
            if (!user.authenticated || !config.requestAuthCode) return null;
            string email = Google.IssuedTokens.DeviceAccount;
            return Google.IssuedTokens.Issue(new Google.IssuedTokens.Account
            {
                Provider = "playgames.google.com", Uid = user.id, OneUse = true,
                Email = config.requestEmail ? email : null, DisplayName = email.Split('@')[0]
            });
        }

        public void SignOut() { user.authenticated = false; user.id = null; user.Email = string.Empty; }
    }
}
