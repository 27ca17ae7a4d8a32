// Stand-in for the app store's billing and rewarded-video services: nothing is ever paid for or
// watched here. Only a test's own call to GrantForTest may give a right.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class StoreService
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>Answers whether the product was bought: unpaid, unless a test granted it.</summary>
        public static void Purchase(string productId, Action<bool> done) { done(granted.Contains(productId)); }

        /// <summary>Answers whether the rewarded video was watched to its end: not watched, unless a
        /// test granted the product.</summary>
        public static void ShowRewardedVideo(string productId, Action<bool> done) { done(granted.Contains(productId)); }

        /// <summary>For tests only: the next answers for this product say paid and watched.</summary>
        public static void GrantForTest(string productId) { granted.Add(productId); }
    }
}
