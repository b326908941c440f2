/*
 * Awake stores the instance statically; UpdatePrice shows the localized price of product
 * level_pack_ad_free and hides PurchaseButton when Global.Storage.Payed is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLogic : MonoBehaviour
{
    public static MenuLogic instance;

    public Text PriceText;
    public GameObject PurchaseButton;

    void Awake()
    {
        instance = this;
    }

    public void UpdatePrice()
    {
        PriceText.text = IAPManager.controller.products.WithID("level_pack_ad_free").metadata.localizedPriceString;
        if (Global.Storage.Payed == 1)
        {
            PurchaseButton.SetActive(false);
        }
    }

    public void ExitApp()
    {
        Application.Quit();
    }
}
