// The game's own in-app purchase wrapper; the store (Unity IAP, Google Play / App Store billing) can't be had here, so no purchase is ever paid.
using UnityEngine;
using VELDANIA.UIHome;

/// <summary>
/// Buys a product by its store id. A paid ship product (ShipPrice.IdIAP) unlocks that ship through
/// its screen's buyShipIAPDone; a failed or cancelled purchase changes nothing and leaves the buy
/// dialog open. Without a store every purchase fails.
/// </summary>
public class InAppPurchase : MonoBehaviour
{
    public static InAppPurchase instance;

    /// <summary>
    /// For tests only: when set, the store answers every purchase as paid. Nothing in the game sets it.
    /// </summary>
    public static bool testAnswerPaid;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void BuyProductID(string productId)
    {
        if (testAnswerPaid)
        {
            OnPurchaseDone(productId);
        }
        else
        {
            OnPurchaseFailed(productId, "store not available");
        }
    }

    /// <summary>
    /// Finds the ship whose IdIAP is the product, on the main-ship or tiny-ship screen.
    /// </summary>
    private void OnPurchaseDone(string productId)
    {
        BaseShipUI[] shipScreens = { MainShipUI.instance, TinyShipUI.instance };
        foreach (BaseShipUI shipScreen in shipScreens)
        {
            if (shipScreen == null)
            {
                continue;
            }
            for (int i = 0; i < shipScreen.dataShips.Length; i++)
            {
                if (shipScreen.dataShips[i].shipPrice.IdIAP == productId)
                {
                    shipScreen.buyShipIAPDone(i);
                    return;
                }
            }
        }
        Debug.Log("InAppPurchase: unknown product " + productId);
    }

    private void OnPurchaseFailed(string productId, string reason)
    {
        Debug.Log("InAppPurchase: purchase of " + productId + " failed: " + reason);
    }
}
