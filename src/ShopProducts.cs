/*
 * Keeps the shop catalogue in one persistent component, keyed by product ID string. Load clears
 * the dictionary and parses each entry. It drops any product whose diamond, coin or cash price
 * comes out negative, stores the rest, and then sets loaded. GetProduct looks a product up by an
 * enum code.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopProducts : MonoBehaviour
{
    public bool loaded = false;
    public Dictionary<string, Product> products = new Dictionary<string,Product>();

    private static ShopProducts _instance = null;
    public static ShopProducts Instance
    {
        get
        {
            if (!_instance)
            {
                // search for any existing Mbe
                _instance = FindObjectOfType(typeof(ShopProducts)) as ShopProducts;
                if (!_instance)
                {
                    // create new instance & config
                    GameObject obj = new GameObject("ShopProducts");
                    _instance = obj.AddComponent(typeof(ShopProducts)) as ShopProducts;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    public void Load(List<object> product_list)
    {
        products.Clear();

        foreach (Dictionary<string, object> product_object in product_list)
        {
            Product p = new Product();

            p.product_id = JsonUtil.ReadString(product_object, "productID", string.Empty);
            p.title = JsonUtil.ReadString(product_object, "title", string.Empty);
            p.description = JsonUtil.ReadString(product_object, "description", string.Empty);
            // Each price reader is given -1 as its third argument, so the check below drops a
            // product whose price is read as -1.
            p.price_diamond = JsonUtil.ReadInt(product_object, "price_diamond", -1);
            p.price_coin = JsonUtil.ReadInt(product_object, "price_coin", -1);
            p.price_cash = JsonUtil.ReadFloat(product_object, "price_cash", -1f);

            if (p.price_diamond < 0 || p.price_coin < 0 || p.price_cash < 0) {
                // ドットcashのみの商品は一旦、商品一覧に載せない
                continue;
            }

            // Indexer assignment makes a later entry with the same ID replace an earlier one
            // instead of throwing as Add would.
            products[p.product_id] = p;
        }

        // loaded is set even when the list was empty or every product was dropped.
        loaded = true;
    }

    public Product GetProduct(ProductCode code){
        // The enum's integer value becomes the key, e.g. a code whose value is 12 looks up "12".
        string code_str = ((int)code).ToString();

        if (products.ContainsKey(code_str))
        {
            return products[code_str];
        }

        // An unknown code gives default(Product) rather than an exception.
        return default(Product);
    }

}
