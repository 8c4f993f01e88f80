/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class UI_MENU_CONTROLLER : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

}
