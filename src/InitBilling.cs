/*
 * On Start, calls Init on the UI_MENU component attached to the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitBilling : MonoBehaviour
{

  void Start()
  {
    GetComponent<UI_MENU>().Init();
  }
}
