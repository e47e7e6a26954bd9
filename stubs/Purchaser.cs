// Stand-in for the billing service (in-app purchases), written from its callers in the game code: the store answers unpaid.
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    public const string Product3MagicHats = "3_magic_hats";
    public const string ProductRemoveAds = "remove_ads";

    public void Buy3MagicHats()
    {
        Refuse(Product3MagicHats);
    }

    public void BuyRemoveAds()
    {
        Refuse(ProductRemoveAds);
    }

    void Refuse(string productId)
    {
        Debug.Log("Store: purchase refused (" + productId + ")");
    }
}
