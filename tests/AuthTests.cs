/*
 * Tests the Auth_FB sign-in library through the host's "auth" command. Each reply ends with the
 * current sign-in state, such as "signed out" or "signed in: ... providers ... emails ...". Start
 * gives each run its own device Google account and returns the base address for email
 * registration. The Google account's address is that base with a "g" in front. Tests check
 * providers, emails, error texts and the count of auth state changes through Results and
 * AuthExample.Changes.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Auth;
using GooglePlayGames;
using JalleLix.GoogleFirebase;
using Xunit;
using static JalleLix.GoogleFirebase.Auth_FB;

/// <summary>The sign-in library Auth_FB through the host's "auth" command.</summary>
public class AuthTests {
    /// <summary>Starts the host with its own device Google account; the sign-in services keep their accounts per run.</summary>
    static string Start() {
        // Eight hex digits of a new GUID keep the accounts of separate runs apart, because the
        // sign-in services keep accounts for the whole run.
        var id = Guid.NewGuid().ToString("N").Substring(0, 8);
        HostRun.Start(true, new Dictionary<string, string> { { "GoogleAccount", "g" + id + "@example.com" } });
        // Every test begins signed out, whatever a previous start left behind.
        Assert.EndsWith("signed out", HostRun.Do("auth signout"));
        return id + "@example.com";
    }

    [Fact]
    public void SignInLibraryRunsEveryProviderFromTheHostCommand() {
        var email = Start();
        int changes = AuthExample.Changes;
        // An anonymous user has no email, so the emails list after "emails " is empty.
        Assert.EndsWith("signed in: providers ANONYMOUS emails ", HostRun.Do("auth anonymous"));
        Assert.Equal(new List<AuthProvider> { AuthProvider.ANONYMOUS }, Results.Providers);
        Assert.Equal(changes + 1, AuthExample.Changes);
        HostRun.Do("auth signout");

        var r = HostRun.Do("auth register " + email + " secret1");
        Assert.Contains("Email verification sending completed", r);
        // Registering signs the user in with the FIREBASE and PASSWORD providers and sends a
        // verification mail, which the outbox records.
        Assert.EndsWith("<" + email + "> providers FIREBASE,PASSWORD emails " + email, r);
        Assert.Contains("verify " + email, FirebaseAuth.Outbox);
        Assert.Contains("<" + email + "> verified", HostRun.Do("auth verify " + email));
        Assert.Contains("signed in: Ann <", HostRun.Do("auth name Ann"));

        HostRun.Do("auth signout");
        r = HostRun.Do("auth signin " + email + " wrong12");
        // A wrong password reports the error and leaves the user signed out.
        Assert.Contains("AuthError.WrongPassword", r);
        Assert.EndsWith("signed out", r);
        Assert.Contains("Auth via email and password completed", HostRun.Do("auth signin " + email + " secret1"));
        Assert.Equal(changes + 5, AuthExample.Changes);

        Assert.Contains("Linking with Google completed", HostRun.Do("auth google"));
        r = HostRun.Do("auth playgames");
        // Linking Google and Play Games adds both providers, and the Google account's address
        // appears once for each of them.
        Assert.Contains("providers FIREBASE,PASSWORD,GOOGLE,GOOGLE_PLAY emails " + email + ",g" + email + ",g" + email, r);
        Assert.Equal("g" + email, Results.GetProviderData(AuthProvider.GOOGLE).Email);

        Assert.EndsWith("signed out", HostRun.Do("auth signout"));
        // Signing out also signs out of Google and Play Games.
        Assert.Null(Google.GoogleSignIn.DefaultInstance.CurrentUser);
        Assert.False(PlayGamesPlatform.Instance.localUser.authenticated);
        // Both replies are joined, so the delete confirmation is found whichever reply holds it.
        Assert.Contains("Delete user completed", HostRun.Do("auth signin " + email + " secret1") + HostRun.Do("auth delete"));
        Assert.Contains("AuthError.UserNotFound", HostRun.Do("auth signin " + email + " secret1"));
    }

    [Fact]
    public void SignedInUserStaysSignedInAtTheNextStartOfThatPhone() {
        var email = Start();
        // HostRun.Prefs holds this phone's stored preferences, so they can be put back after
        // another start.
        var phone = HostRun.Prefs;
        HostRun.Do("auth register " + email + " secret1");
        Start();   // another phone
        // A different phone has no stored sign-in, so init ends signed out.
        Assert.EndsWith("signed out", HostRun.Do("auth init"));
        HostRun.Prefs = phone;
        HostRun.Start(false);
        // Putting the first phone's preferences back and starting without a fresh install restores
        // its signed-in user.
        Assert.EndsWith("signed in: <" + email + "> providers FIREBASE,PASSWORD emails " + email, HostRun.Do("auth init"));
    }

    [Fact]
    public void ProvidersEmailsAndErrors() {
        Assert.Equal("playgames.google.com", GetAuthProvider(AuthProvider.GOOGLE_PLAY));
        Assert.Equal(AuthProvider.PASSWORD, GetAuthProvider("password"));
        Assert.Equal("Wrong Password", GetErrorMessage(new FirebaseException((int)AuthError.WrongPassword, "")));
        // Only some error codes have their own text; UserNotFound gets the generic "Error
        // occured", and an exception that is not from Firebase comes back as its ToString().
        Assert.Equal("Error occured", GetErrorMessage(new FirebaseException((int)AuthError.UserNotFound, "")));
        Assert.Equal(new InvalidOperationException("x").ToString(), GetErrorMessage(new InvalidOperationException("x")));

        var email = Start();
        // Before any sign-in the provider list holds only OFFLAIN.
        Assert.Equal(new List<AuthProvider> { AuthProvider.OFFLAIN }, Results.Providers);
        // A three-character password is rejected as weak.
        Assert.Contains("AuthError.WeakPassword", HostRun.Do("auth register " + email + " 123"));
        HostRun.Do("auth register " + email + " secret1");
        HostRun.Do("auth signout");
        Assert.Contains("AuthError.EmailAlreadyInUse", HostRun.Do("auth register " + email + " secret2"));
        var settings = DS_FB_BaaS_Init.DefaultInstance;
        try {
            HostRun.Do("auth signin " + email + " secret1");
            settings.getEmail = false;
            // With getEmail off, the Email list holds the denial text instead of addresses.
            Assert.Equal(new List<string> { "Access denied by back-end service settings" }, Results.Email);
            settings.getEmail = true;
            HostRun.Do("auth signout");

            // The player cancels Google's account picker, then Play Games sign-in fails.
            Google.GoogleSignIn.DenySignIn = PlayGamesPlatform.DenySignIn = true;
            Assert.Contains("Sign-In via Google canceled", HostRun.Do("auth google"));
            Assert.EndsWith("signed out", HostRun.Do("auth playgames"));
            Google.GoogleSignIn.DenySignIn = PlayGamesPlatform.DenySignIn = false;

            // Google signs in a new account; Play Games with the same address then meets it.
            Assert.Contains("Auth via Google completed", HostRun.Do("auth google"));
            HostRun.Do("auth signout");
            var r = HostRun.Do("auth playgames");
            // Play Games signs in with the same device Google address, which now belongs to the
            // Google-only account, so the sign-in fails and stays signed out.
            Assert.Contains("AuthError.AccountExistsWithDifferentCredentials", r);
            Assert.EndsWith("signed out", r);
        } finally {
            // The switches are static, so they are restored even when an assertion fails.
            settings.getEmail = true;
            Google.GoogleSignIn.DenySignIn = PlayGamesPlatform.DenySignIn = false;
        }
    }
}
