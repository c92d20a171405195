// Stands in for the maker's store id provider (BxLib.Store.IAPIdProvider), which maps a product to the app stores' ids.

namespace BxLib.Store
{
    /// <summary>
    /// Maps a product to its ids in the app stores. There are no app stores here, so it carries
    /// nothing; products are created with none.
    /// </summary>
    public class IAPIdProvider
    {
    }
}
