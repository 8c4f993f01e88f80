/*
 * Gives other code read-only access to a car's controller, customisation, effects, sync, colliders
 * and rigidbody. Whenever the object is enabled, it applies the current graphics level to the
 * car's effects. SetSettings uses CORE.InMenu and CORE.InGame to pick menu-only or in-game
 * effects.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CarManager : MonoBehaviour
{
    [SerializeField] RCCCarControllerV2 carControllerV2;

    [SerializeField] CUSTOMIZATION customization;
    [SerializeField] EFFECTS effects;

    [SerializeField] PlayerSync playerSync;

    [SerializeField] List<Collider> colliders;
    [SerializeField] Rigidbody _rigidbody;

    /// <summary>
    /// Steering angle in degrees shown in the menu; 40 sets both front wheel colliders to local Y
    /// rotation -40.
    /// </summary>
    public float frontWheelAngleMenu = 40f;

    void OnEnable()
    {
        SetSettings(Settings.Graphics);
    }

    void LateUpdate ()
    {
    }

    public RCCCarControllerV2 CarControllerV2
    { get { return carControllerV2; } }

    public CUSTOMIZATION Customization
    { get { return customization; } }

    public EFFECTS Effects
    { get { return effects; } }

    public PlayerSync PlayerSync
    { get { return playerSync; } }

    public List<Collider> Colliders
    { get { return colliders; } }

    public Rigidbody Rigidbody
    { get { return _rigidbody; } }

    public void SetSettings(Settings.GraphicLevels graphics)
    {
        if (CORE.InMenu) SetWheelPositions();

        // Exhaust objects are shown on every graphics level except LOW.
        carControllerV2.exhaustGas.ToList().ForEach(x => x.gameObject.SetActive(graphics != Settings.GraphicLevels.LOW));

        effects.LightsEnable(graphics != Settings.GraphicLevels.LOW);
        // Front and rear lights are switched on only while in the menu.
        effects.LightsFront(CORE.InMenu);
        effects.LightsRear(CORE.InMenu);

        if(CORE.InGame) effects.FireSmokeLoad();

        // In game, fire and smoke are loaded on every level but enabled only above MEDIUM.
        effects.FireEnable(CORE.InGame && graphics > Settings.GraphicLevels.MEDIUM);
        effects.SmokeEnable(CORE.InGame && graphics > Settings.GraphicLevels.MEDIUM);

        // This cast works by numeric value, so the order of the two enums must match.
        effects.DetonationQuality = (EFFECTS.DETONATION_QUALITY)graphics;
        if (CORE.InGame) effects.DetonationLoad();
    }

    void SetWheelPositions()
    {
        CarControllerV2.FrontLeftWheelCollider.transform.localEulerAngles = new Vector3(0f, -frontWheelAngleMenu, 0f);
        CarControllerV2.FrontRightWheelCollider.transform.localEulerAngles = new Vector3(0f, -frontWheelAngleMenu, 0f);
    }
}
