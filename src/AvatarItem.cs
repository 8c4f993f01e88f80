/*
 * Holds inspector-assigned UI references for one avatar entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarItem : MonoBehaviour
{
    public GameObject pnlAccept;
    public Button btnAccept;
    public Image img;
    public OnDragButtonInScroll onDragButtonInScroll;
}
