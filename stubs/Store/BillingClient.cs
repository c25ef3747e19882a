// Stand-in for the platform store's billing service: the products of Store/products.json; no purchase is paid unless a test pays it, and the answers arrive in the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Store
{
    public class Product
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
        public bool Consumable { get; set; }
    }

    public static class BillingClient
    {
        static readonly List<Product> s_products;
        // The store's side: the products each install (its data folder) owns for good.
        static readonly Dictionary<string, HashSet<string>> s_owned = new Dictionary<string, HashSet<string>>();
        static List<Action> s_pending = new List<Action>();
        static bool s_purchasing;
        static bool s_payNext;

        static BillingClient()
        {
            using (var data = typeof(BillingClient).Assembly.GetManifestResourceStream("Store.products.json"))
                s_products = JsonSerializer.Deserialize<List<Product>>(data);
            Engine.s_tickers.Add(Tick);
            Engine.s_resetters.Add(() =>
            {
                s_pending.Clear();
                s_purchasing = s_payNext = false;
            });
        }

        public static bool IsBillingSupported { get { return true; } }

        /// <summary>Test call: the player pays the next purchase.</summary>
        public static void PayNextPurchase() { s_payNext = true; }

        public static Product GetProduct(string id) { return s_products.FirstOrDefault(p => p.Id == id); }

        /// <summary>Answers whether the store sells every product asked for.</summary>
        public static void QueryProducts(IList<string> ids, Action<bool, string> done)
        {
            s_pending.Add(() =>
            {
                var unknown = ids.Where(id => GetProduct(id) == null).ToList();
                done(unknown.Count == 0, unknown.Count == 0 ? null : "Unknown products: " + string.Join(", ", unknown));
            });
        }

        /// <summary>False when the product is unknown or another purchase is open; else done gets paid, code, error.</summary>
        public static bool Purchase(string id, Action<bool, int, string> done)
        {
            var product = GetProduct(id);
            if (product == null || s_purchasing) return false;
            s_purchasing = true;
            s_pending.Add(() =>
            {
                s_purchasing = false;
                bool paid = s_payNext;
                s_payNext = false;
                if (paid && !product.Consumable) Owned().Add(id);
                if (paid) done(true, 0, null);
                else done(false, 1, "Not paid");
            });
            return true;
        }

        /// <summary>Hands back each product this install owns, then whether there was any.</summary>
        public static void Restore(Action<string> restored, Action<bool, string> done)
        {
            s_pending.Add(() =>
            {
                var owned = Owned().ToList();
                owned.ForEach(restored);
                done(owned.Count > 0, owned.Count > 0 ? null : "Nothing to restore");
            });
        }

        static HashSet<string> Owned()
        {
            HashSet<string> owned;
            if (!s_owned.TryGetValue(Application.persistentDataPath, out owned)) s_owned[Application.persistentDataPath] = owned = new HashSet<string>();
            return owned;
        }

        static void Tick()
        {
            var due = s_pending;
            s_pending = new List<Action>();
            foreach (var answer in due) answer();
        }
    }
}
