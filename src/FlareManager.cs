/*
 * Drives a LensFlare on the same object from the angle between the object's forward axis and the
 * main camera. The flare brightens as the camera moves toward the forward axis, within a window
 * set by angle_cone and lightSpot in radians. Update recomputes the brightness every frame, in the
 * editor as well, and exposes it through getActBrightness. The gizmo methods clamp the two angles
 * and draw them.
 */
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode]
public class FlareManager : MonoBehaviour
{

  /// <summary>
  /// Found once in Start; if the object has no LensFlare it stays null, and Update then only clamps
  /// angle_cone.
  /// </summary>
  protected LensFlare flare;

  public Color mColor = Color.white;
  /// <summary>
  /// Multiplies the computed factor; with the default of 0 the flare stays disabled.
  /// </summary>
  public float maxBrightness = 0f;
  /// <summary>
  /// Last brightness computed by Update; a value from setActBrightness lasts only until the next
  /// Update.
  /// </summary>
  float actualBrightness;
  /// <summary>
  /// Both are radians; divided by π/2 they become dot-product thresholds between 0 and 1.
  /// </summary>
  public float angle_cone = 0f, lightSpot = 0f;

  /// <summary>
  /// When true, the angle handles are drawn even while the object is not selected.
  /// </summary>
  public bool persistentHandlesDraw = false;

  //camera state
  protected Vector3 cam_dir = Vector3.zero;

  // Use this for initialization
  void Start()
  {
    flare = GetComponent<LensFlare>();
    if (flare == null)
    {
      return;
    }
  }

  public float getActBrightness()
  {
    return actualBrightness;
  }

  public void setActBrightness(float f)
  {
    actualBrightness = f;
  }

  void OnDrawGizmos()
  {
    if (persistentHandlesDraw)
    {
      OnDrawGizmosSelected();
    }
  }

  void OnDrawGizmosSelected()
  {
    // The clamp order keeps 0 ≤ angle_cone ≤ lightSpot ≤ π/2 while the object is selected.
    if (angle_cone < 0f)
    {
      angle_cone = 0f;
    }
    else if (angle_cone > lightSpot)
    {
      angle_cone = lightSpot;
    }

    if (lightSpot < angle_cone)
    {
      lightSpot = angle_cone;
    }
    else if (lightSpot > Mathf.PI / 2f)
    {
      lightSpot = Mathf.PI / 2f;
    }

    Gizmos.color = Color.blue;
    Gizmos.DrawLine(transform.position, transform.position + transform.forward);

    Gizmos.color = Color.cyan;
    // Each pair of lines is mirrored across forward at the given angle from the right axis: at 0
    // the lines lie along ±right, and at π/2 both meet forward.
    Gizmos.DrawLine(transform.position, transform.position + transform.forward * Mathf.Sin(angle_cone) + transform.right * Mathf.Cos(angle_cone));
    Gizmos.DrawLine(transform.position, transform.position + transform.forward * Mathf.Sin(angle_cone) - transform.right * Mathf.Cos(angle_cone));

    Gizmos.color = Color.magenta;
    Gizmos.DrawLine(transform.position, transform.position + transform.forward * Mathf.Sin(lightSpot) + transform.right * Mathf.Cos(lightSpot));
    Gizmos.DrawLine(transform.position, transform.position + transform.forward * Mathf.Sin(lightSpot) - transform.right * Mathf.Cos(lightSpot));
  }

  // Update is called once per frame
  void Update()
  {

    if (angle_cone < 0f)
    {
      angle_cone = 0f;
    }
    else if (angle_cone > Mathf.PI / 2f)
    {
      angle_cone = Mathf.PI / 2f;
    }



    if (flare == null)
    {
      return;
    }
    else
    {
      Vector3 light_dir = transform.forward;

      Camera cam = Camera.main;
      // Without a main camera, the flare is blacked out and an error is logged every frame.
      if (cam == null)
      {
        flare.color = new Color(0f, 0f, 0f);
        flare.brightness = 0f;
        Debug.LogError("camera is null");
        return;
      }

      cam_dir = Vector3.Normalize(cam.transform.position - transform.position);
      light_dir = Vector3.Normalize(light_dir);
      float dot = Vector3.Dot(cam_dir, light_dir);

      float temp_dot = dot - angle_cone / (Mathf.PI / 2f);
      if (temp_dot < 0)
      {
        temp_dot = 0;
      }

      // The dot product is clamped into the normalized window, then shifted and scaled. With
      // angle_cone π/4 (0.5) and lightSpot π/2 (1), a dot of 0.8 gives (0.8 − 0.5) × 0.5 = 0.15,
      // so brightness is 0.15 × maxBrightness. Any dot at or below 0.5 gives 0.
      dot = Mathf.Clamp(dot, angle_cone / (Mathf.PI / 2f), lightSpot / (Mathf.PI / 2f));

      float reduce = Mathf.Abs(lightSpot / (Mathf.PI / 2f) - angle_cone / (Mathf.PI / 2f));
      dot = (dot - angle_cone / (Mathf.PI / 2f)) * (reduce);
      temp_dot = dot;

      float brightness = actualBrightness = temp_dot * maxBrightness;
      // The component is switched only when its state differs: off at zero or below, on above
      // zero.
      if (actualBrightness <= 0f && flare.enabled == true)
      {
        flare.enabled = false;
      }
      else if (actualBrightness > 0f && flare.enabled == false)
      {
        flare.enabled = true;
      }
      // The colour is grey scaled by brightness, then tinted by mColor.
      flare.color = new Color(brightness, brightness, brightness) * mColor;
      flare.brightness = brightness;
    }
  }
}
