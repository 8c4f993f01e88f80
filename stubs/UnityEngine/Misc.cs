// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms), the Android Java bridge (AndroidJavaObject/AndroidJavaClass) and RectOffset.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
    // The engine's built-in platform, active until a plug-in (Play Games) replaces Social.Active.
    public class Local : ISocialPlatform
    {
        readonly Impl.LocalUser user = new Impl.LocalUser();
        public ILocalUser localUser => user;
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser => Active.localUser;
    }

    // Java calls answer default values; methods returning a Java object answer a proxy for it, so call chains work.
    // getLaunchIntentForPackage(id) answers an intent only for ids in InstalledPackages (set by host/tests).
    public class AndroidJavaObject
    {
        public static readonly List<string> InstalledPackages = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { }
        static T Answer<T>(string member, object[] args)
        {
            if (member == "getLaunchIntentForPackage")
                return args.Length > 0 && InstalledPackages.Contains(args[0] as string) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
