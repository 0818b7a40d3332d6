// Stands in for the store plug-in (UM_InAppPurchaseManager): connects, and every product is unpaid unless a test's own call marked it paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_InAppProduct
{
    public string id;
}

public class GooglePurchaseTemplate
{
    public string PackageName, SKU, Token;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
}

public static class UM_InAppPurchaseManager
{
    public static class Client
    {
        static readonly HashSet<string> paidForTest = new HashSet<string>();
        public static event Action<UM_BillingConnectionResult> OnServiceConnected;
        public static event Action<UM_PurchaseResult> OnPurchaseFinished;
        public static bool IsConnected { get; private set; }

        static Client() { EngineHost.OnReset += () => { paidForTest.Clear(); OnServiceConnected = null; OnPurchaseFinished = null; IsConnected = false; }; }

        // Only a test's own call marks a product paid; nothing else does.
        public static void MarkPaidForTest(string productId) => paidForTest.Add(productId);

        public static void Connect()
        {
            // The stub connects at once and always reports success, while the real plug-in can
            // report a failed connection.
            IsConnected = true;
            OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
        }

        public static bool IsProductPurchased(string productId) => paidForTest.Contains(productId);

        // The store answers one frame later.
        public static void Purchase(string productId)
        {
            Console.WriteLine("[store] purchase " + productId);
            NextFrame.Run(() =>
            {
                // Here the result depends only on MarkPaidForTest, where the real store runs its
                // own purchase flow.
                bool paid = paidForTest.Contains(productId);
                var result = new UM_PurchaseResult { isSuccess = paid, product = new UM_InAppProduct { id = productId } };
                if (paid) result.Google_PurchaseInfo = new GooglePurchaseTemplate { PackageName = "local.test", SKU = productId, Token = Guid.NewGuid().ToString("N") };
                Console.WriteLine("[store] purchase " + productId + (paid ? " paid" : " not paid"));
                OnPurchaseFinished?.Invoke(result);
            });
        }
    }
}
