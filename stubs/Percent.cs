// Stands in for the Percent SDK (UUID loader, tracker) and the Google Analytics plug-in's SendEventHit: each prints a line.
using System;

namespace Percent
{
    public static class UUIDLoader
    {
        // No device identifier exists here.
        public static bool hasUUID() => false;
        public static string tryGetUUID() => null;
    }

    public class PercentTracker
    {
        public void triggerInAppPurchase(string productId) => Console.WriteLine("[tracker] in-app purchase " + productId);
    }
}

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static class Client
        {
            public static void SendEventHit(string category, string action, string label = null, int value = -1, bool interactive = true)
                => Console.WriteLine($"[analytics] {category} / {action} / {label} / {value}");
        }
    }
}
