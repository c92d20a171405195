using UnityEngine;

/// <summary>
/// Price label of the world-purchase popup. SnakeStore fetches a price only for the char token
/// (see PriceTag), none per world, so this label shows what PriceTag shows while no price is
/// known: the empty price.
/// </summary>
public class PriceTagWorld : MonoBehaviour
{
    public void UpdatePriceTag(int world)
    {
        // Cleared on each popup, so a reused popup never shows another offer's price.
        GetComponent<TextMesh>().text = string.Empty;
    }
}
