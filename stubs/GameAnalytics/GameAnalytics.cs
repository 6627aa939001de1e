// Stand-in for the GameAnalytics SDK, an analytics service: prints each event as
// "analytics: KIND fields…".
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source = 1, Sink = 2 }
    public enum GAProgressionStatus { Start = 1, Complete = 2, Fail = 3 }
    public enum GAErrorSeverity { Debug = 1, Info = 2, Warning = 3, Error = 4, Critical = 5 }

    public static class GameAnalytics
    {
        /// <summary>
        /// Events are only printed through Debug.output in this stub, whereas the SDK queues them
        /// and sends them to the service.
        /// </summary>
        static void Print(string kind, params object[] fields) => Debug.output("analytics: " + kind + " " + string.Join(" ", fields));
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
            Print("business", currency, amount, itemType, itemId, cartType);
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Print("resource", flowType, currency, amount, itemType, itemId);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) =>
            Print("progression", status, progression01);
        public static void NewErrorEvent(GAErrorSeverity severity, string message) => Print("error", severity, message);
        public static void NewDesignEvent(string eventName, float eventValue) => Print("design", eventName, eventValue);
    }
}
