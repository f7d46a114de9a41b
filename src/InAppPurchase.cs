// The game's own in-app purchase wrapper; the store (Unity IAP, Google Play / App Store billing) can't be had here, so no purchase is ever paid.
using UnityEngine;

/// <summary>
/// Buys a product by its store id. Without a store every purchase fails, which changes nothing
/// and leaves the buy dialog open.
/// </summary>
public class InAppPurchase : MonoBehaviour
{
    public static InAppPurchase instance;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void BuyProductID(string productId)
    {
        OnPurchaseFailed(productId, "store not available");
    }

    private void OnPurchaseFailed(string productId, string reason)
    {
        Debug.Log("InAppPurchase: purchase of " + productId + " failed: " + reason);
    }
}
