// Stand-in for the App Store in-app purchase plugin: no purchase is ever paid; each one fails through the callback.
using System;

public class IosIap
{
    private static IosIap instance;
    private Action<bool, string> purchased;

    public static IosIap GetInstance()
    {
        if (instance == null)
        {
            instance = new IosIap();
        }
        return instance;
    }

    /// <summary>callback(paid, productId) answers each BuyConsumable; null to ignore the answers.</summary>
    public void Init(Action<bool, string> callback)
    {
        purchased = callback;
    }

    public void BuyConsumable(string productId)
    {
        if (purchased != null)
        {
            purchased(false, productId);
        }
    }
}
