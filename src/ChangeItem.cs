/*
 * On Start it spawns the car whose id is saved under the PlayerPrefs key "selectcar" and reads the
 * arena index from "gamearena". A car change runs LoadCar, then the StartLoading coroutine, then
 * CreateCar, which replaces ContentManager.instance.carCurrent and clears isLoading. An arena
 * change only updates CurrentArenaID, wrapping over ContentManager's arenas array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeItem : MonoBehaviour
{
    public static ChangeItem instance = null;
    public Transform transformPos;
    public int CurrentCarID;
    public int CurrentArenaID;
    private bool isLoading = false;
    public float brightnessFlares;

    private void Awake()
    {
        // The first instance is kept; a later duplicate removes only this component, not its
        // GameObject.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        InitCars();
        InitArenas();
    }

    private void InitCars()
    {
        CreateCar(SelectedCar);
    }

    public void LoadCar(int id)
    {
        // isLoading blocks a second load while the coroutine waits. CreateCar clears it.
        if (CurrentCarID == id || isLoading)
            return;
        isLoading = true;
        StartCoroutine(StartLoading(id));
    }

    IEnumerator StartLoading(int id)
    {
        // The old car is hidden at once, then destroyed after the next fixed step, and only then
        // is the new one created.
        ContentManager.instance.carCurrent.gameObject.SetActive(false);
        yield return new WaitForFixedUpdate();
        Destroy(ContentManager.instance.carCurrent.gameObject);
        CreateCar(id);
    }

    private void CreateCar(int id)
    {
        GameObject go;
        // An id past the end of the name list loads the "NEW" prefab; for example, with 48 names,
        // id 48 loads Prefabs/Vehicles/NEW.
        go = Instantiate(Resources.Load("Prefabs/Vehicles/" + (id < ContentManager.NamesCar.Count ? ContentManager.NamesCar[id] : "NEW"))) as GameObject;
        Rigidbody rb = go.GetComponent<Rigidbody>();
        // With X and Z position frozen, the car can only move vertically and rotate on its display
        // spot.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        if (go.GetComponent<RCCCarControllerV2>())
        {
            // hjRbs is filled by FinishHingeJoint.Awake in the Menu scene, which runs during
            // Instantiate, so the hinged parts are already listed here and also get their rotation
            // frozen.
            foreach (Rigidbody rbs in go.GetComponent<RCCCarControllerV2>().hjRbs)
            {
                rbs.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            }
        }
        ContentManager.instance.carCurrent = go.transform;

        ContentManager.instance.carCurrent.SetParent(ContentManager.instance.transform);
        ContentManager.instance.carCurrent.SetPositionAndRotation(transformPos.position, transformPos.rotation);
        
        CurrentCarID = id;
        isLoading = false;
    }

    public void CarPlus()
    {
        // Ids cycle from 0 to NamesCar.Count inclusive: 47 goes to 48 (the NEW prefab), then back
        // to 0; CarMinus goes from 0 to 48.
        LoadCar(CurrentCarID < ContentManager.NamesCar.Count ? CurrentCarID + 1 : 0);
    }
    public void CarMinus()
    {
        LoadCar(CurrentCarID > 0 ? CurrentCarID - 1 : ContentManager.NamesCar.Count);
    }

    int SelectedCar
    {
        get
        {
            // GetInt returns 0 when the key is absent, so car 0 is the default.
            return PlayerPrefs.GetInt("selectcar");
        }
    }
    int SelectedArena
    {
        get
        {
            return PlayerPrefs.GetInt("gamearena");
        }
    }

    private void InitArenas()
    {
        CurrentArenaID = SelectedArena;
    }

    public void ArenaPlus()
    {
        ArenaSet(CurrentArenaID < ContentManager.instance.arenas.Length - 1 ? CurrentArenaID + 1 : 0);
    }
    public void ArenaMinus()
    {
        ArenaSet(CurrentArenaID > 0 ? CurrentArenaID - 1 : ContentManager.instance.arenas.Length - 1);
    }

    public void ArenaSet(int id)
    {
        if (CurrentArenaID == id)
            return;
        CurrentArenaID = id;
    }


    [ContextMenu("RUN")]
    void RUN()
    {
        PlayerPrefs.DeleteKey("noads");
    }
}
