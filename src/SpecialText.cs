/*
 * At Start, overrides the sibling Text's font and size only when they are set (a font is assigned,
 * the size is nonzero), and always applies fontColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialText : MonoBehaviour
{
    public int fontSize;
    public Font font;
    public Color fontColor;
    private Text textObj;

  void Start()
  {
    textObj = GetComponent<Text>();

    if (font)
    {
      textObj.font = font;
    }

    if (fontSize != 0)
    {
      textObj.fontSize = fontSize;
    }

    textObj.color = fontColor;
  }
}
