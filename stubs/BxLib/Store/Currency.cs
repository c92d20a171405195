// Stands in for the maker's store currency (BxLib.Store.Currency): an in-game money balance.

namespace BxLib.Store
{
    /// <summary>
    /// An in-game currency and how much of it the player holds; the store that owns it changes
    /// the stock.
    /// </summary>
    public class Currency
    {
        public Currency(string id, float stock)
        {
            this.stock = stock;
        }

        public float stock { get; set; }
    }
}
