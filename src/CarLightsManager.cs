/*
 * Holds the front and rear CarLight lists assigned in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarLightsManager : MonoBehaviour
{
    public List<CarLight> frontLights, rearLights;
}
