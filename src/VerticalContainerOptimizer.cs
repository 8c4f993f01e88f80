/*
 * When play starts, resizes a ScrollRect's content to fit its children: the height spans the first
 * child through one average gap past the last child, plus extra height. The width grows by
 * extraWidth. The content needs at least one child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class VerticalContainerOptimizer : MonoBehaviour
{

    public enum HeightType
    {
        FULL,
        ROW
    }
    public int columns;

    ScrollRect scrollRect;
    RectTransform container;
    RectTransform firstItemRect;
    RectTransform lastItemRect;
    int count;

    public float extraWidth;
    public float extraHeight;

    public HeightType extraHeightType;

    void Start()
    {
        ContentSizeOptimize();
    }
    void ContentSizeOptimize()
    {
        scrollRect = GetComponent<ScrollRect>();
        container = scrollRect.content;
        firstItemRect = container.GetChild(0).GetComponent<RectTransform>();

        // In the scene named "Game", first and last are both child 0 and count stays 0, so the gap
        // works out to 0.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            lastItemRect = container.GetChild(0).GetComponent<RectTransform>();
        }
        else
        {
            lastItemRect = container.GetChild(container.childCount - 1).GetComponent<RectTransform>();
             count = container.childCount;
        }
       

        // Average step between items: first y 0, last y -400 and count 5 give 100; a single item
        // gives no step.
        float gap = ((lastItemRect.anchoredPosition.y - firstItemRect.anchoredPosition.y) / Mathf.Max(count - 1, 1)) * -1;
        // FULL adds extraHeight once; ROW adds it per child, for example 10 × 5 = 50.
        float ex = extraHeightType == HeightType.FULL ? extraHeight : extraHeight * container.childCount;
        float sizeWidth = container.sizeDelta.x + extraWidth;
        // With y values falling downward, first 0, last -400, gap 100 and extra 0 give 500.
        float sizeHeight = -lastItemRect.anchoredPosition.y + gap + firstItemRect.anchoredPosition.y + ex;
        container.sizeDelta = new Vector2(sizeWidth, sizeHeight);
    }
}
