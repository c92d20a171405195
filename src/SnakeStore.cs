using System;
using System.Collections;
using System.Reflection;
using BxLib.Store;
using UnityEngine;

/// <summary>
/// The game's store: the "cash" currency, a product "char" + name for each character, the three
/// worlds, remove-ads and the character token. Free grants happen here; money purchases go to
/// the billing service and grant only when it answers paid. Everything is kept in PlayerPrefs so
/// it survives a restart.
/// </summary>
public class SnakeStore : MonoBehaviour
{
    private const string CashId = "cash";
    private const string CharPrefix = "char";
    // PrefsManager also falls back to "Cow" as the selected character.
    private const string DefaultCharacter = "Cow";
    private const string RemoveAdsId = "removeads";
    private const string WorldIdPrefix = "world";
    private const string CharTokenId = "chartoken";
    private const int WorldCount = 3;

    private const string CashKey = "StoreCash";
    private const string CharOwnedKey = "StoreCharOwned_";
    private const string CharEquippedKey = "StoreCharEquipped_";
    private const string WorldKey = "StoreWorld_";
    private const string RemoveAdsKey = "StoreRemoveAds";

    private static SnakeStore _instance;

    public event Action<float> OnCashChanged;
    public event Action<IAPProduct[]> OnPriceFetched;

    // Set by the scene to the names of PrefabList's characters, in the same order; the character
    // selection lines its carousel up with these products by index.
    [SerializeField] private string[] _characterNames;

    private Currency _cash;
    private Product[] _charaProducts;
    private bool[] _worldsOwned;
    private bool _removeAdsPurchased;
    private IAPProduct _charTokenProduct;

    /// <summary>
    /// Null until the store's Awake has run; the loading screen and the money label wait for it.
    /// </summary>
    public static SnakeStore instance
    {
        get { return _instance; }
    }

    public bool isRemoveAdsPurchased
    {
        get { return _removeAdsPurchased; }
    }

    /// <summary>
    /// The single money purchase that buys any one character; its price is shown on the
    /// character selection screen.
    /// </summary>
    public IAPProduct charTokenProduct
    {
        get { return _charTokenProduct; }
    }

    void Awake()
    {
        // A second copy removes only itself, like the game's other singletons.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        _instance = this;
        // Created by the loading scene and used by every later scene.
        DontDestroyOnLoad(gameObject);

        _charTokenProduct = CreateIAPProduct(CharTokenId, "Character token");
        Load();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public Currency FindCurrency(string id)
    {
        return id == CashId ? _cash : null;
    }

    /// <summary>
    /// Adds coins, keeps the new balance at once and announces it.
    /// </summary>
    public void GiveCash(int amount)
    {
        _cash.stock += amount;
        PlayerPrefs.SetInt(CashKey, (int)_cash.stock);
        RaiseCashChanged();
    }

    /// <summary>
    /// The character products in the order of the scene's character names.
    /// </summary>
    public Product[] GetAllCharaProducts()
    {
        return (Product[])_charaProducts.Clone();
    }

    /// <summary>
    /// A character product by id ("char" + name), or null when there is no such character.
    /// </summary>
    public Product FindProduct(string id)
    {
        foreach (Product product in _charaProducts)
        {
            if (product.id == id)
            {
                return product;
            }
        }
        return null;
    }

    public int GetCharacterOwnedCount()
    {
        int count = 0;
        foreach (Product product in _charaProducts)
        {
            if (product.IsBought())
            {
                count++;
            }
        }
        return count;
    }

    public bool HasAllCharacters()
    {
        return GetCharacterOwnedCount() == _charaProducts.Length;
    }

    /// <summary>
    /// Grants a product with coins: when free, or when the balance covers the price, it becomes
    /// owned and equipped and the price (unless free) is taken. Otherwise nothing changes.
    /// </summary>
    public void BuyProduct(Product product, int price, bool free)
    {
        if (product == null)
        {
            return;
        }

        if (!free)
        {
            if (_cash.stock < price)
            {
                return;
            }
            _cash.stock -= price;
        }

        product.MarkBought();
        product.equipped = true;
        Save();

        if (!free)
        {
            RaiseCashChanged();
        }
    }

    public bool IsWorldOwned(int index)
    {
        return index >= 0 && index < WorldCount && _worldsOwned[index];
    }

    /// <summary>
    /// Unlocks a world without money. The callers check its condition first (world 1: enough
    /// characters owned, world 2: a high enough score).
    /// </summary>
    public void BuyWorld(int index)
    {
        if (index < 0 || index >= WorldCount)
        {
            return;
        }

        _worldsOwned[index] = true;
        Save();
    }

    /// <summary>
    /// Buys a world with money. Returns false when there is nothing to buy (then the callback does
    /// not run); otherwise the callback answers whether it was paid, and only then is the world
    /// unlocked.
    /// </summary>
    public bool BuyWorldIAP(int index, Action<bool> callback)
    {
        if (index <= 0 || index >= WorldCount)
        {
            return false;
        }

        return Billing.Purchase(WorldIdPrefix + index, delegate(bool paid)
        {
            if (paid)
            {
                _worldsOwned[index] = true;
                Save();
            }
            if (callback != null)
            {
                callback(paid);
            }
        });
    }

    /// <summary>
    /// Buys remove-ads with money; it is granted only when the callback answers paid.
    /// </summary>
    public bool BuyRemoveAds(Action<bool> callback)
    {
        return Billing.Purchase(RemoveAdsId, delegate(bool paid)
        {
            if (paid)
            {
                _removeAdsPurchased = true;
                Save();
            }
            if (callback != null)
            {
                callback(paid);
            }
        });
    }

    /// <summary>
    /// Buys the character with the given product id through the character token; the character
    /// is granted only when the callback answers paid. An unknown id answers false at once.
    /// </summary>
    public void BuyCharToken(string productId, Action<bool> callback)
    {
        Product product = FindProduct(productId);
        if (product == null)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        Billing.Purchase(_charTokenProduct.id, delegate(bool paid)
        {
            if (paid)
            {
                product.MarkBought();
                product.equipped = true;
                Save();
            }
            if (callback != null)
            {
                callback(paid);
            }
        });
    }

    public void CheckConnection(Action<bool> callback)
    {
        Billing.CheckConnection(callback);
    }

    /// <summary>
    /// Asks for the character token's price after the delay; OnPriceFetched is raised only when a
    /// price arrives.
    /// </summary>
    public void CheckPrices(float delay = 0)
    {
        StartCoroutine(CheckPricesCoroutine(delay));
    }

    /// <summary>
    /// Whether an "all characters" purchase now covers characters added since. Nothing in the game
    /// sells that purchase (CarouselController.OnBuyAllCharsToken has no caller), so there is never
    /// one to extend.
    /// </summary>
    public bool CheckPurchaseAll()
    {
        return false;
    }

    /// <summary>
    /// Writes cash, characters (owned and equipped), worlds and remove-ads. Equip changes are made
    /// on the products directly, so they are kept only by this call.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt(CashKey, (int)_cash.stock);

        foreach (Product product in _charaProducts)
        {
            PlayerPrefs.SetInt(CharOwnedKey + product.name, product.IsBought() ? 1 : 0);
            PlayerPrefs.SetInt(CharEquippedKey + product.name, product.equipped ? 1 : 0);
        }

        for (int i = 0; i < WorldCount; i++)
        {
            PlayerPrefs.SetInt(WorldKey + i, _worldsOwned[i] ? 1 : 0);
        }

        PlayerPrefs.SetInt(RemoveAdsKey, _removeAdsPurchased ? 1 : 0);
    }

    private void Load()
    {
        _cash = new Currency(CashId, PlayerPrefs.GetInt(CashKey, 0));

        string[] names = _characterNames != null ? _characterNames : new string[0];
        _charaProducts = new Product[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Product product = new Product(CharPrefix + names[i], null, names[i], string.Empty, 1f);
            // The default character is owned from the start; a newly owned one starts equipped.
            if (names[i] == DefaultCharacter || PlayerPrefs.GetInt(CharOwnedKey + names[i], 0) == 1)
            {
                product.MarkBought();
                product.equipped = PlayerPrefs.GetInt(CharEquippedKey + names[i], 1) == 1;
            }
            _charaProducts[i] = product;
        }

        _worldsOwned = new bool[WorldCount];
        for (int i = 0; i < WorldCount; i++)
        {
            // World 0 is the default world, owned from the start.
            _worldsOwned[i] = i == 0 || PlayerPrefs.GetInt(WorldKey + i, 0) == 1;
        }

        _removeAdsPurchased = PlayerPrefs.GetInt(RemoveAdsKey, 0) == 1;
    }

    private IEnumerator CheckPricesCoroutine(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        string price = Billing.GetPrice(_charTokenProduct.id);
        if (!string.IsNullOrEmpty(price))
        {
            _charTokenProduct.priceValue = price;
            if (OnPriceFetched != null)
            {
                OnPriceFetched(new IAPProduct[] { _charTokenProduct });
            }
        }
    }

    private void RaiseCashChanged()
    {
        if (OnCashChanged != null)
        {
            OnCashChanged(_cash.stock);
        }
    }

    /// <summary>
    /// IAPProduct's only constructor is private (it keeps priceValue empty until a price
    /// arrives), so the store reaches it by reflection, as a catalogue loader would.
    /// </summary>
    private static IAPProduct CreateIAPProduct(string id, string name)
    {
        ConstructorInfo constructor = typeof(IAPProduct).GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic, null,
            new Type[] { typeof(string), typeof(IAPIdProvider), typeof(string), typeof(string), typeof(float) }, null);
        return (IAPProduct)constructor.Invoke(new object[] { id, null, name, string.Empty, 1f });
    }
}
