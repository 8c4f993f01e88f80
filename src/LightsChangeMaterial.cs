using UnityEngine;

/// <summary>
/// Lights the lamp mesh of a car light: its material glows while the light is on.
/// </summary>
public class LightsChangeMaterial : MonoBehaviour {

    [SerializeField] Renderer meshLamp;
    [SerializeField] int matLamp = 0;
    [SerializeField] string property = "_EmissionColor";
    [SerializeField] Color colorOn = Color.white;
    [SerializeField] Color colorOff = Color.black;

    public void Enable(bool active) {
        if (!meshLamp) return;
        meshLamp.materials[matLamp].SetColor(property, active ? colorOn : colorOff);
    }
}
