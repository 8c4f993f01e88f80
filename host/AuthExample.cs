using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Auth;
using JalleLix.GoogleFirebase;
using JalleLix.Tools;
using UnityEngine;

/// <summary>
/// The host command "auth", a caller of the sign-in library Auth_FB. Each call starts on a
/// main-thread task scheduler, so Auth_FB's ContinueWith steps run here, in order, before the
/// command answers; OnAuthChanged arrives through UnityThread in the next frame.
/// </summary>
public static class AuthExample {
    public const string Help = "auth init | anonymous | register EMAIL PASSWORD | signin EMAIL PASSWORD | verify EMAIL | name NAME | google | playgames | signout | delete | user";
    public static int Changes;
    static FirebaseAuth inited;   // each start of the host has a new one
    static readonly MainThread scheduler = new MainThread();

    public static string Run(string action, string a, string b) {
        UnityThread.Init();
        var lines = new List<string>();
        var handler = Debug.Handler;
        Debug.Handler = (t, m) => { lines.Add(m); handler(t, m); };
        try {
            if (inited != FirebaseAuth.DefaultInstance && action != "user") {
                if (inited == null) Auth_FB.OnAuthChanged += () => { Changes++; Debug.Log("auth changed: " + State()); };
                inited = FirebaseAuth.DefaultInstance;
                scheduler.Run(Auth_FB.Init);
            }
            switch (action) {
                case "init": case "user": break;
                case "anonymous": scheduler.Run(Auth_FB.AnonymousAuth); break;
                case "register": scheduler.Run(() => Auth_FB.EmailRegistrate(a, b)); break;
                case "signin": scheduler.Run(() => Auth_FB.EmailAuth(a, b)); break;
                // The player opens the link of the verification mail, then the app reloads the user.
                case "verify": FirebaseAuth.DefaultInstance.VerifyEmail(a); scheduler.Run(Auth_FB.ReloadUser); break;
                case "name": scheduler.Run(() => Auth_FB.UpdateUserProfile(a)); break;
                case "google": scheduler.Run(Auth_FB.GoogleAuth); break;
                case "playgames": scheduler.Run(Auth_FB.GooglePlayAuth); break;
                case "signout": scheduler.Run(Auth_FB.SignOut); break;
                case "delete": scheduler.Run(Auth_FB.DeleteAccount); break;
                default: return Help;
            }
            Commands.Step(1);
        } finally { Debug.Handler = handler; }
        var results = lines.Where(l => l.EndsWith(" completed") || l.Contains(" canceled") || l.Contains("encounted an error") || l.StartsWith("AuthError.") || l.StartsWith("Not signed in") || l.StartsWith("Sign-in before") || l.StartsWith("auth changed"));
        return string.Join("\n", results.Concat(new[] { State() }));
    }

    /// <summary>The signed-in user as the library reports it.</summary>
    public static string State() {
        var r = Auth_FB.Results;
        if (!r.SignedIn) return "signed out";
        return "signed in:" + (r.User.DisplayName != null ? " " + r.User.DisplayName : "") + (r.User.Email != null ? " <" + r.User.Email + ">" : "") + (r.User.IsEmailVerified ? " verified" : "") +
            " providers " + string.Join(",", r.Providers) + " emails " + string.Join(",", r.Email);
    }

    /// <summary>Runs tasks queued to it on the calling (main) thread until none are left.</summary>
    class MainThread : TaskScheduler {
        readonly Queue<Task> queue = new Queue<Task>();
        protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool queued) { return false; }
        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

        public void Run(Action call) {
            var first = Task.Factory.StartNew(call, CancellationToken.None, TaskCreationOptions.None, this);
            for (;;) {
                Task next;
                lock (queue) { if (queue.Count == 0) break; next = queue.Dequeue(); }
                TryExecuteTask(next);
            }
            if (first.IsFaulted) Debug.LogError(first.Exception.InnerException.ToString());
        }
    }
}
