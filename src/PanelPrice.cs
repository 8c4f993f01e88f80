/*
 * Shows a price in one of two currency slots and owns the buy button's handler and interactable
 * state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelPrice : MonoBehaviour
{
    [SerializeField] private GameObject coins;
    [SerializeField] private GameObject cash;

    [SerializeField] private TextMeshProUGUI txtCoins;
    [SerializeField] private TextMeshProUGUI txtCash;

    [SerializeField] private Button btnBuy;

    public void Set(Points price, string format = null) {
        // Both slots are hidden first, so a currency other than COINS or CASH leaves the panel
        // without a price.
        coins.SetActive(false);
        cash.SetActive(false);        
        switch(price.currency){
            case CURRENCY.COINS: {
                coins.SetActive(true);
                // format goes straight to ToString; null gives the default formatting.
                txtCoins.text = price.value.ToString(format);            
            } break;
            case CURRENCY.CASH: {
                cash.SetActive(true);
                txtCash.text = price.value.ToString(format);            
            } break;
        }
    }
    public void Visible(bool value){
        gameObject.SetActive(value);
    }
    public void AddListener(UnityAction call){
        // Each call replaces the earlier handler, so the button never has more than one.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(call);
    }
    public void Interactable(bool value){
        btnBuy.interactable = value;
    }
}
