/*
 * Demo controller: an immediate-mode GUI steps through Prefabs, sets the Sun light's intensity,
 * and toggles whether a click spawns the current prefab where a mouse ray hits a collider. Layout
 * sizes scale with screen DPI. Clicks over the GUI areas are ignored by testing two screen
 * rectangles.
 */
using UnityEngine;

public class Test : MonoBehaviour 
{
    public GameObject[] Prefabs;
    public Light Sun;
    private int currentNumber;
    private GameObject currentInstance;
    private float sunIntensity;

    GUIStyle guiStyleHeader = new GUIStyle();
    /// <summary>
    /// This is 1 below 200 dpi, otherwise dpi/200. At 400 dpi it is 2, so header text is 30 points
    /// and every GUI rect doubles.
    /// </summary>
    float dpiScale;

    void Start () 
    {
        if (Screen.dpi < 1)
        {
            dpiScale = 1;
        }
        if (Screen.dpi < 200)
        {
            dpiScale = 1;
        }
        else
        {
            dpiScale = Screen.dpi / 200f;
        }

        guiStyleHeader.fontSize = (int)(15f * dpiScale);
        guiStyleHeader.normal.textColor = new Color(0.15f, 0.15f, 0.15f);

        sunIntensity = Sun.intensity;

        // Input.mousePosition measures y from the bottom, so checkRect covers the top 250 ×
        // dpiScale pixels, where the controls sit. checkRect2 is an unscaled 260×180 block at the
        // bottom-left.
        checkRect = new Rect(0, Screen.height - 250*dpiScale, 800 * dpiScale, 250 * dpiScale);
        checkRect2 = new Rect(0, 0, 260, 180);
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(10 * dpiScale, 15 * dpiScale, 135 * dpiScale, 37 * dpiScale), "PREVIOUS EFFECT"))
        {
            ChangeCurrent(-1);
        }
        if (GUI.Button(new Rect(160 * dpiScale, 15 * dpiScale, 135 * dpiScale, 37 * dpiScale), "NEXT EFFECT"))
        {
            ChangeCurrent(1);
        }

        // The slider's 0–1 value is written to the light on every GUI event.
        sunIntensity = GUI.HorizontalSlider(new Rect(10 * dpiScale, 70 * dpiScale, 285 * dpiScale, 15 * dpiScale), sunIntensity, 0f, 1f);
        Sun.intensity = sunIntensity;

        GUI.Label(new Rect(300 * dpiScale, 70 * dpiScale, 30 * dpiScale, 30 * dpiScale), "SUN INTENSITY", guiStyleHeader);

        GUI.Label(new Rect(400 * dpiScale, 15 * dpiScale, 100 * dpiScale, 20 * dpiScale), "Prefab name is \"" + Prefabs[currentNumber].name + "\"  " + "\r\n" +
            "Hold any mouse button that would move the camera", guiStyleHeader);

        exlodeSystem = GUI.Toggle(new Rect(10 * dpiScale, 100 * dpiScale, 100 * dpiScale, 20 * dpiScale), exlodeSystem, exlodeSystem ? "KriptoFX" : "Detonator Explosion Framework", guiStyleHeader);
    }

    /// <summary>
    /// Wraps around: with 3 prefabs, 2 + 1 gives 0 and 0 − 1 gives 2. The wrap assumes a step of
    /// one.
    /// </summary>
    void ChangeCurrent(int delta)
    {
        currentNumber += delta;

        if (currentNumber > Prefabs.Length - 1)
        {
            currentNumber = 0;
        }
        else if (currentNumber < 0)
        {
            currentNumber = Prefabs.Length - 1;
        }
    }

    private Rect checkRect;
    private Rect checkRect2;

    /// <summary>
    /// When true, left clicks outside both GUI rectangles spawn prefabs; the toggle label changes
    /// with this value.
    /// </summary>
    public bool exlodeSystem;


    #region KriptoFX

    void Explode_KriptoFX()
    {
        Ray shotPosition = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(shotPosition, out hit, 1000f))
        {
            // Spawns the prefab 3 units above a hit within 1000 units of the camera and removes it
            // after 3 seconds.
            GameObject newObj = Instantiate(Prefabs[currentNumber], hit.point + (Vector3.up * 3f), new Quaternion());
            Destroy(newObj, 3f);
        }
    }

    #endregion

    void Update()
    {
        // Only a press made in this frame counts, so holding the button down spawns a single
        // instance.
        if (!checkRect.Contains(Input.mousePosition) && !checkRect2.Contains(Input.mousePosition))
        {
            if (Input.GetMouseButtonDown(0) && exlodeSystem)
            {
                Explode_KriptoFX();
            }
        }
    }
}
