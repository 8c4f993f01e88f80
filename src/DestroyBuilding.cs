/*
 * Replaces an intact building with its destroyed model once one side's pipes are all broken. Each
 * DestroyPipe reports through CheckPipes, which marks its index in pipesB, the flag list Start
 * fills with one false per controller. Indices 0 to 4 are the left side and the rest are the
 * right.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyBuilding : MonoBehaviour
{
    public GameObject destructed;
    public GameObject original;
    public List<DestroyPipe> pipesControllers;
    public List<bool> pipesB;
    void Start()
    {
        foreach (var item in pipesControllers)
        {
            pipesB.Add(false);
        }
    }

    public void CheckPipes(GameObject g)
    {
        for (int i = 0; i < pipesControllers.Count; i++)
        {
            if(pipesControllers[i].gameObject == g)
            {
                pipesB[i] = true;
            }
        }
        int leftSide = 0;
        int rightSide = 0;
        for (int i = 0; i < pipesB.Count; i++)
        {


            if (i < 5)
            {
                if (pipesB[i] == false)
                {
                    leftSide++;
                }
            }
            if (i > 4)
            {
                if (pipesB[i] == false)
                {
                    rightSide++;
                }
            }
        }
        // With five or fewer pipes, rightSide stays 0, so the first reported break brings the
        // building down.
        if (leftSide == 0 || rightSide == 0)
        {
            //Destroy
            DestroyAll();
        }
    }

    void DestroyAll()
    {
        foreach (var item in pipesControllers)
        {
            item.DestroyPipes();
        }
        original.SetActive(false);
        destructed.SetActive(true);
    }
}
