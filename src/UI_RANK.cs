/*
 * Fills one standings row with position, name, kills and damage score, tints all four texts with
 * one color, and keeps a background that turns black when selected and returns to white when the
 * row is hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_RANK : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtPosition;
    [SerializeField] private TextMeshProUGUI txtName;
    [SerializeField] private TextMeshProUGUI txtKills;
    [SerializeField] private TextMeshProUGUI txtScores;
    [SerializeField] private Image imgBG;
    //-----------------------------------------------
    public void Set(Standings value, Color color)
    {
        txtPosition.text = value.Position.ToString();
        txtName.text = value.Name;
        txtKills.text = value.Kills.ToString();
        // Groups thousands and keeps a single 0 for zero, e.g. 1234567 becomes "1,234,567" in a
        // culture that uses commas.
        txtScores.text = value.Damage.ToString("###,###,##0");
        //-----------------------------------------------
        txtPosition.color = color;
        txtName.color = color;
        txtKills.color = color;
        txtScores.color = color;
    }
    //-----------------------------------------------
    public void Disable()
    {
        // Resets the Select highlight so a reused row comes back unselected.
        imgBG.color = Color.white;
        gameObject.SetActive(false);
    }
    //-----------------------------------------------
    public void Enable()
    {
        gameObject.SetActive(true);
    }
    //-----------------------------------------------
    public void Select()
    {
        imgBG.color = Color.black;
    }
}
