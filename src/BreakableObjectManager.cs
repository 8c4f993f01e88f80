/*
 * Repairs a fixed list of breakable objects, either when REPAIR is ticked (it is checked every
 * frame) or when ResetObjects is called directly.
 */
using UnityEngine;

public class BreakableObjectManager : MonoBehaviour
{
    public bool REPAIR;
    public GameObject[] BreakableObjects;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (REPAIR)
            ResetObjects();

    }

    public void ResetObjects()
    {
        for (int i = 0; i < BreakableObjects.Length; i++)
        {
            // Null or destroyed entries and objects without BreakableV2 are skipped.
            if (BreakableObjects[i] && BreakableObjects[i].GetComponent<BreakableV2>())
            {
                BreakableObjects[i].GetComponent<BreakableV2>().Reset();
            }
        }
        REPAIR = false;
    }
}
