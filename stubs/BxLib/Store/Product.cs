// Stands in for the maker's store product (BxLib.Store.Product): an item the player can own.

namespace BxLib.Store
{
    /// <summary>
    /// A store item: an id, a shown name, whether the player owns it and, for an owned
    /// character, whether it is equipped (in the pool the game picks characters from).
    /// </summary>
    public class Product
    {
        private readonly string _id;
        private readonly string _name;
        private bool _bought;

        /// <summary>
        /// The id provider, description and quantity belong to the real shop's catalogue;
        /// nothing here reads them.
        /// </summary>
        public Product(string id, IAPIdProvider iaps, string name, string description, float quantity)
        {
            _id = id;
            _name = name;
        }

        public string id
        {
            get { return _id; }
        }

        public string name
        {
            get { return _name; }
        }

        public bool equipped { get; set; }

        public bool IsBought()
        {
            return _bought;
        }

        /// <summary>
        /// Called by the store once the item is paid for, granted or loaded as owned.
        /// </summary>
        public void MarkBought()
        {
            _bought = true;
        }
    }
}
