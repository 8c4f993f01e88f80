/*
 * At Start, restyles each Button under this object to use sprite swapping, with one shared sprite
 * state and the same default image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialButton : MonoBehaviour
{
  [Header("UI Buttons")]
  private Button[] buttonsAll;
  public SpriteState buttonsSprites;
  public Sprite buttonsDefault;

  void Start()
  {

    // GetComponentsInChildren also returns a Button on this object itself.
    buttonsAll = gameObject.GetComponentsInChildren<Button>();

    foreach (Button uiButton in buttonsAll)
    {
      uiButton.transition = Selectable.Transition.SpriteSwap;
      uiButton.spriteState = buttonsSprites;
      uiButton.GetComponent<Image>().sprite = buttonsDefault;
    }

  }
}
