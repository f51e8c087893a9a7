using System;
using Store;
using Zenject;

/// <summary>
/// The full version unlocks all content; OnUnlockAll follows its purchase or restore.
/// </summary>
public class ContentService : IContentService
{
    private InAppDictionary _inAppDictionary;

    public event Action OnUnlockAll = delegate { };

    public bool IsPaidVersion
    {
        get { return ((NonConcumableProductData) _inAppDictionary.GetObject(InAppProduct.FullVersion)).IsPurchased.Value; }
    }

    public bool IsUnlockAll
    {
        get { return IsPaidVersion; }
    }

    [Inject]
    private void Construct(InAppDictionary inAppDictionary, InAppController inAppController)
    {
        _inAppDictionary = inAppDictionary;
        inAppController.OnPurchaseSuccesses += product =>
        {
            if (product == InAppProduct.FullVersion)
                OnUnlockAll();
        };
    }
}
