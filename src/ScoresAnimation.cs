/*
 * Styles a floating score text once in Start, then fades it out. Start picks color, position, font
 * size and text from description and scores. Update lowers alpha every frame so the text vanishes
 * over duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoresAnimation : MonoBehaviour 
{
	[HideInInspector]
	public RectTransform rTrans;
	[HideInInspector]
	public Text textComponent;
	Color textColor;
	[HideInInspector]
	public int scores;
	[HideInInspector]
	public string description;
	[HideInInspector]
	public float duration;
	public float speed;
	Vector2 x = new Vector2(300, 0);

	void Start ()
	{
		// An empty description gives a random x position and a color graded by score band.
		if (description == string.Empty)
		{
			rTrans.position = new Vector2(Random.Range(50, 500), 0);
			if (scores < 50)
			{
				textColor = Color.Lerp(Color.white, Color.green, (float)scores/50);
			}
			if (scores >= 50 && scores < 100)
			{
				// Each band divides scores by its upper bound, so 75 gives t 0.75 from green
				// toward yellow.
				textColor = Color.Lerp(Color.green, Color.yellow, (float)scores/100);
			}
			if (scores >= 100 && scores < 150)
			{
				textColor = Color.Lerp(Color.yellow, Color.red, (float)scores/150);
			}
			if (scores >= 150 && scores < 200)
			{
				textColor = Color.Lerp(Color.red, Color.blue, (float)scores/200);
			}
			if (scores >= 200)
			{
				// Past 500 the factor exceeds 1, and Lerp clamps to pure black.
				textColor = Color.Lerp(Color.blue, Color.black, (float)scores/500);
			}
			textComponent.text = description + " +" + scores;
		}
		else
			if (description == "x")
			{
				textColor = new Color(197f/255f, 112f/255f, 0f, 1);
				rTrans.position = new Vector2(800, 0);
				textComponent.fontSize += 20;
				textComponent.text = description + scores;
			}
			else
			{
				textColor = new Color(173f/255f, 0, 32f/255f, 1);
				rTrans.position = new Vector2(1200, 0);
				textComponent.fontSize += 5;
				textComponent.text = description + " +" + scores;
			}
	}

	void Update () 
	{
		textColor.a -= Time.deltaTime / duration;
		textComponent.color = textColor;
	}
}
