/*
 * Handles clicks on a TextMeshPro text by finding which link, if any, lies under the mouse and
 * switching on its link ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
public class FollowObject : MonoBehaviour, IPointerClickHandler
{
  [SerializeField]
  private TextMeshProUGUI txtTest;

  public void OnPointerClick(PointerEventData eventData)
  {
    // Returns -1 when the pointer is over no link; otherwise the index selects from the text's
    // linkInfo array.
    int linkIndex = TMP_TextUtilities.FindIntersectingLink(txtTest, Input.mousePosition, Camera.main);

    Debug.Log("Clicked text " + linkIndex);

    if (linkIndex != -1)
    { // was a link clicked?
      TMP_LinkInfo linkInfo = txtTest.textInfo.linkInfo[linkIndex];

      switch (linkInfo.GetLinkID())
      {
        case "id_1":

          break;
        case "id_2":

          break;
      }
    }
  }

}
