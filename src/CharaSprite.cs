using UnityEngine;

/// <summary>
/// Owned/equipped marker over a character of the carousel. The marker, made from spritePrefab
/// on first use, shows over owned characters only: in full colour while the character is
/// equipped (in the pool the game picks characters from), greyed while it is not.
/// </summary>
public class CharaSprite : MonoBehaviour
{
    public GameObject spritePrefab;

    private GameObject _marker;

    private void Start()
    {
        // The carousel sets spritePrefab only after AddComponent returns, so the first label
        // waits for Start.
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        // The carousel names each character after its product, whose store id is "char" + name.
        BxLib.Store.Product product = SnakeStore.instance.FindProduct("char" + gameObject.name);
        bool bought = product != null && product.IsBought();
        UpdateLabel(bought, bought && product.equipped);
    }

    public void UpdateLabel(bool bought, bool selected)
    {
        if (_marker == null)
        {
            if (spritePrefab == null)
            {
                return;
            }

            _marker = Instantiate(spritePrefab);
            _marker.transform.parent = transform;
            _marker.transform.localPosition = spritePrefab.transform.localPosition;
            // The character is turned to face the camera at an angle; the marker keeps the
            // prefab's own facing.
            _marker.transform.rotation = spritePrefab.transform.rotation;
        }

        _marker.SetActive(bought);
        foreach (SpriteRenderer sprite in _marker.GetComponentsInChildren<SpriteRenderer>(true))
        {
            sprite.color = selected ? Color.white : Color.grey;
        }
    }
}
