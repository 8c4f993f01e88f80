/*
 * Static helpers that report the running mobile platform, a device identifier and the app's
 * launcher icon as a Sprite, all read from Unity's Application and SystemInfo. On Android the icon
 * comes through JNI: the current activity's package manager is handed to a Java plugin class,
 * which returns the icon as encoded image bytes.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace JalleLix.Tools
{
    public class App
    {

        public enum Platforms
        {
            ANDROID,
            IOS,
			UNEXPECTED_PLATFORM
        }

        public enum Versions
        {
            FREE,
            PAID
        }

        public static Platforms Platform
        {
            get
            {
                // Editor and desktop players fall through to UNEXPECTED_PLATFORM.
                return Application.platform == RuntimePlatform.Android ? Platforms.ANDROID : Application.platform == RuntimePlatform.IPhonePlayer ? Platforms.IOS : Platforms.UNEXPECTED_PLATFORM;
            }
        }

        public static string DeviceID
        {
            get
            {
                // Every branch returns the same value, the upper-cased
                // SystemInfo.deviceUniqueIdentifier.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:

                        return SystemInfo.deviceUniqueIdentifier.ToUpper();

                    case RuntimePlatform.IPhonePlayer:

                        return SystemInfo.deviceUniqueIdentifier.ToUpper();

                    default:

                        return SystemInfo.deviceUniqueIdentifier.ToUpper();

                }
            }

        }
        public static Sprite AppIcon
        {
            get
            {
                // Starts as a 1x1 texture; on iOS and other platforms nothing is loaded into it,
                // so the sprite is built from this placeholder.
                Texture2D iconTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        break;
                    case RuntimePlatform.Android:
                        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                        AndroidJavaClass androidAppIcon = new AndroidJavaClass("com.ds.plugins.AppIcon");
                        byte[] iconBytes = androidAppIcon.CallStatic<byte[]>("getIcon", packageManager, Application.identifier);
                        // LoadImage decodes the PNG or JPG bytes and resizes the texture to the
                        // image's dimensions.
                        iconTexture.LoadImage(iconBytes);
                        break;
                }

                // The rect covers the whole texture as it stands after loading, and the pivot
                // (0.5, 0.5) centres the sprite.
                return Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
