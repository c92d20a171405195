// Stands in for the app store's billing service behind the maker's store: connected, no prices, every purchase unpaid.
using System;
using UnityEngine;

namespace BxLib.Store
{
    /// <summary>
    /// Money purchases. The connection check answers yes, no prices are known and every purchase
    /// answers unpaid, so nothing bought with money is ever granted. Answers come back
    /// synchronously, inside the call. Only a test may make purchases pay (SetPurchasesPaid).
    /// </summary>
    public static class Billing
    {
        private static bool _purchasesPaid;

        public static void CheckConnection(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// The shown price of a product; empty, as no price list can be fetched here.
        /// </summary>
        public static string GetPrice(string productId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Starts a purchase and answers through the callback whether it was paid. Returns true:
        /// the purchase was started, so the callback runs.
        /// </summary>
        public static bool Purchase(string productId, Action<bool> callback)
        {
            bool paid = _purchasesPaid;
            Debug.Log("Billing: Purchase " + productId + (paid ? " paid" : " unpaid"));
            if (callback != null)
            {
                callback(paid);
            }
            return true;
        }

        /// <summary>
        /// For tests only: makes the following purchases pay (true) or go back to unpaid (false).
        /// </summary>
        public static void SetPurchasesPaid(bool paid)
        {
            _purchasesPaid = paid;
        }
    }
}
