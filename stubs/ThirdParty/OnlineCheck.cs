// Stand-in for Crosstales OnlineCheck: internet availability decided by an HTTP GET to the host's check URL, events raised on the main thread.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Crosstales.OnlineCheck {
    public class OnlineCheck : MonoBehaviour {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
        static OnlineCheck instance;
        static bool? known;
        static Task<bool> running;
        static float nextCheck;
        static NetworkReachability reachability;
        static Action<bool> statusChange;
        static Action<bool, NetworkReachability> checkComplete;
        static Action<NetworkReachability> reachabilityChange;

        // Endless mode repeats the check every OnlineCheckInterval seconds (host setting, default 5).
        public static bool isEndlessMode = true;
        public static bool isInternetAvailable { get { Ensure(); return known == true; } }

        public static event Action<bool> OnOnlineStatusChange { add { Ensure(); statusChange += value; } remove { statusChange -= value; } }
        public static event Action<bool, NetworkReachability> OnOnlineCheckComplete { add { Ensure(); checkComplete += value; } remove { checkComplete -= value; } }
        public static event Action<NetworkReachability> OnNetworkReachabilityChange { add { Ensure(); reachabilityChange += value; } remove { reachabilityChange -= value; } }

        public static void Refresh() {
            Ensure();
            if (running != null) return;
            // Online here means one GET to the host's OnlineCheckUrl setting that answers a 2xx
            // status within three seconds, while the real OnlineCheck tries several public sites;
            // a refused connection, a timeout or any other status counts as offline.
            string url = Runtime.Setting("OnlineCheckUrl", "http://127.0.0.1:8765/online");
            running = Task.Run(async () => {
                try { using (var r = await http.GetAsync(url)) return r.IsSuccessStatusCode; }
                catch { return false; }
            });
        }

        static void Ensure() {
            if (instance) return;
            // No live instance: a new player session (the host restarted the game) knows nothing yet.
            known = null; running = null; nextCheck = 0; isEndlessMode = true;
            statusChange = null; checkComplete = null; reachabilityChange = null;
            var go = new GameObject("OnlineCheck");
            instance = go.AddComponent<OnlineCheck>();
            DontDestroyOnLoad(go);
        }

        void Awake() {
            if (instance && instance != this) { Destroy(this); return; }
            instance = this;
            reachability = Application.internetReachability;
        }

        void Start() { Refresh(); }

        void Update() {
            var r = Application.internetReachability;
            if (r != reachability) {
                reachability = r;
                reachabilityChange?.Invoke(r);
                Refresh();
            }
            // As UnityWebRequest.isDone: the answer from this machine gets up to half a second of real time.
            if (running != null && (running.IsCompleted || running.Wait(500))) {
                bool ok = running.Result;
                running = null;
                bool changed = known != ok;
                known = ok;
                nextCheck = Time.realtimeSinceStartup + float.Parse(Runtime.Setting("OnlineCheckInterval", "5"), System.Globalization.CultureInfo.InvariantCulture);
                if (changed) statusChange?.Invoke(ok);
                checkComplete?.Invoke(ok, reachability);
            }
            if (isEndlessMode && running == null && known.HasValue && Time.realtimeSinceStartup >= nextCheck) Refresh();
        }
    }
}
