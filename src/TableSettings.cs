/*
 * In Awake, copies one font, style, size, color and alignment onto every active Text in this
 * object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableSettings : MonoBehaviour 
{
	public Font font;
	public FontStyle fontStyle;
	public int fontSize;
	public Color fontColor;
	public TextAnchor textAnchor;
	public float textFieldWidth;
	Text[] textSettings;
	
	void Awake()
	{
		textSettings = new Text[GetComponentsInChildren<Text>().Length];
		textSettings = GetComponentsInChildren<Text>();
		foreach (var item in textSettings)
		{
			item.font = font;
			item.fontStyle = fontStyle;
			item.fontSize = fontSize;
			item.color = fontColor;
			item.alignment = textAnchor;
			// textFieldWidth sets each field's height (sizeDelta y), and the width is kept.
			item.GetComponent<RectTransform>().sizeDelta = new Vector2(item.GetComponent<RectTransform>().sizeDelta.x, textFieldWidth);
		}
	}
}
