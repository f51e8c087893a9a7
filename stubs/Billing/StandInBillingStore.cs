// Stand-in for the platform billing store behind Unity IAP (not rebuilt): answers on the next frame, unpaid:
// every asked product is listed, a purchase fails and a restore finds nothing, unless a test's own call switches it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StandInBillingStore
{
    public const decimal ListedPrice = 1.99m;
    public const string ListedCurrency = "USD";

    private static readonly List<Action> _answers = new List<Action>();
    private static readonly HashSet<string> _owned = new HashSet<string>();
    private static bool _approvePurchases;

    static StandInBillingStore()
    {
        Engine.Updated += dt =>
        {
            var answers = _answers.ToArray();
            _answers.Clear();
            Array.ForEach(answers, a => a());
        };
        Engine.Resetting += () =>
        {
            _answers.Clear();
            _owned.Clear();
            _approvePurchases = false;
        };
    }

    /// <summary>From now until Engine.Reset every purchase succeeds (and the product is owned).</summary>
    public static void ApprovePurchasesForTest()
    {
        _approvePurchases = true;
    }

    /// <summary>The product counts as bought before, so a restore finds it.</summary>
    public static void OwnForTest(string productId)
    {
        _owned.Add(productId);
    }

    public static void Connect(string publicKey, string[] productIds,
        Action<List<(string Id, decimal Price, string Currency)>> onConnected)
    {
        Debug.Log("BillingStore: connect with key " + publicKey + ": " + string.Join(", ", productIds));
        var products = new List<(string Id, decimal Price, string Currency)>();
        foreach (var id in productIds)
            products.Add((id, ListedPrice, ListedCurrency));
        _answers.Add(() => onConnected(products));
    }

    public static void Purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
    {
        Debug.Log("BillingStore: purchase " + productId + (_approvePurchases ? " approved" : " declined"));
        if (_approvePurchases)
        {
            _owned.Add(productId);
            _answers.Add(() => onPurchased(productId));
        }
        else
        {
            _answers.Add(() => onFailed(productId, "PaymentDeclined"));
        }
    }

    public static void Restore(Action<string[]> onRestored)
    {
        var owned = new string[_owned.Count];
        _owned.CopyTo(owned);
        Debug.Log("BillingStore: restore found " + owned.Length);
        _answers.Add(() => onRestored(owned));
    }
}
