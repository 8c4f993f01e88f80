/*
 * When something on the "Vehicle" layer that has a PlayerInfo hits it, picks a hit colour: about
 * one time in five the vehicle's body colour, otherwise a random opaque grey.
 */
using UnityEngine;

public class MUD : MonoBehaviour {

    public Texture2D decal;

    [Range(0f, 10f)]
    public float size;

    void OnCollisionEnter(Collision other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle") && other.gameObject.GetComponent<PlayerInfo>()) {
            // The integer Range excludes its maximum, so the grey level runs from 128 to 254, over
            // 255.
            var grey = UnityEngine.Random.Range(128, 255) / 255f;
            var hitColor = UnityEngine.Random.value > 0.8f ? other.gameObject.GetComponent<PlayerInfo>().data.vehicle.bodyColor : new Color(grey, grey, grey, 1f);

        }
    }

}
