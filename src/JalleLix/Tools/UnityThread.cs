using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalleLix.Tools
{
    /// <summary>
    /// Hidden persistent object that runs queued actions on the main thread in its next Update.
    /// </summary>
    public class UnityThread : MonoBehaviour
    {
        static UnityThread instance;
        static readonly List<Action> queue = new List<Action>();

        /// <summary>
        /// Must be called from the main thread before work from other threads is queued.
        /// </summary>
        public static void Init()
        {
            if (instance) return;
            GameObject go = new GameObject("UnityThread");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityThread>();
        }

        /// <summary>
        /// Thread-safe; the action runs on the main thread in the next Update.
        /// </summary>
        public static void ToUpdate(Action action)
        {
            if (action == null) return;
            lock (queue) queue.Add(action);
        }

        internal static Coroutine Run(IEnumerator routine)
        {
            Init();
            return instance.StartCoroutine(routine);
        }

        void Update()
        {
            Action[] actions;
            lock (queue)
            {
                if (queue.Count == 0) return;
                actions = queue.ToArray();
                queue.Clear();
            }
            // Actions queued while these run wait for the next Update.
            foreach (Action action in actions)
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }
    }
}
