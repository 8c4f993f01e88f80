// Stand-in for the app store's in-app billing: a product catalogue with price texts and a purchase that answers paid or unpaid.
using System;
using System.Collections.Generic;

public static class Billing
{
    static readonly HashSet<string> products = new HashSet<string>();
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

    // Only a test's own code sets this; every purchase answers unpaid otherwise.
    public static bool TestAnswerPaid;

    public static void Init(string[] productIds)
    {
        products.Clear();
        foreach (string id in productIds) products.Add(id);
    }

    public static void SetPrice(string productId, string price) { prices[productId] = price; }

    public static string GetPrice(string productId)
    {
        string price;
        return prices.TryGetValue(productId, out price) ? price : "$0.99";
    }

    // An unknown product or a declined payment answers false; the store charges nothing then.
    public static void Purchase(string productId, Action<bool> answer)
    {
        answer(products.Contains(productId) && TestAnswerPaid);
    }
}
