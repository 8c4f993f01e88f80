using UnityEngine;

/// <summary>
/// Firebase sign-in settings asset (Resources/DS_FB_BaaS_Init); defaults are used when it is absent.
/// </summary>
public class DS_FB_BaaS_Init : ScriptableObject {

    const string resourceName = "DS_FB_BaaS_Init";

    static DS_FB_BaaS_Init _defaultInstance;

    /// <summary>
    /// Ask the sign-in providers for the player's email.
    /// </summary>
    public bool getEmail = true;

    public static DS_FB_BaaS_Init DefaultInstance {
        get {
            if (!_defaultInstance) {
                _defaultInstance = Resources.Load<DS_FB_BaaS_Init>(resourceName);
                if (!_defaultInstance)
                    _defaultInstance = CreateInstance<DS_FB_BaaS_Init>();
            }
            return _defaultInstance;
        }
    }

}
