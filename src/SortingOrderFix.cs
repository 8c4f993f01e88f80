using UnityEngine;

/// <summary>
/// Once at Start, assigns the canvas its own current sortingOrder.
/// </summary>
public class SortingOrderFix : MonoBehaviour
{
    [SerializeField] Canvas canvas;

    // Start is called before the first frame update
    void Start()
    {        
        canvas.sortingOrder = canvas.sortingOrder;
    }
}
