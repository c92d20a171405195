using System.Collections.Generic;
using BxLib.Store;
using UnityEngine;

/// <summary>
/// Registry of the prefabs the game spawns. Characters, coins and fonts are set in the scene; the
/// obstacle, consumable and effect lists belong to the current world and are swapped by
/// WorldController.ChangeWorld. A character prefab's name is its id, and its store product is
/// "char" + name.
/// </summary>
public class PrefabList : MonoBehaviour
{
    private static PrefabList _instance;
    public static PrefabList instance
    {
        get { return _instance; }
    }

    public SerializablePrefabList obstacleList;
    public SerializablePrefabList consumableList;
    public SerializablePrefabList effectList;

    // The default character comes first.
    [SerializeField] private List<GameObject> _characters = new List<GameObject>();
    // "Coming soon" entries of the character selection; never playable.
    [SerializeField] private List<GameObject> _lockedCharacters = new List<GameObject>();
    // 0 = coin, 1 = moving cash, 2 = the cash drop that flies to the money counter.
    [SerializeField] private GameObject[] _coins;
    // 0 = default, 1 = Cyrillic (Russian); each font with its material.
    [SerializeField] private Font[] _fonts;
    [SerializeField] private Material[] _fontMaterials;

    private List<GameObject> _usableCharacters;

    void Awake()
    {
        // Only this component is destroyed; its GameObject stays.
        if (_instance != null)
        {
            Destroy(this);
        }
        else
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Whether a character with this id exists, so an unknown id is never saved as the selection.
    /// </summary>
    public bool CheckCharID(string charId)
    {
        return GetCharacter(charId) != null;
    }

    public GameObject GetCharacter(string charId)
    {
        foreach (GameObject character in _characters)
        {
            if (character != null && character.name == charId)
            {
                return character;
            }
        }
        return null;
    }

    public GameObject GetCoin(int index)
    {
        return _coins[index];
    }

    public GameObject GetConsumable(int index)
    {
        return consumableList.objectList[index];
    }

    public GameObject GetEffect(int index)
    {
        return effectList.objectList[index];
    }

    public Font GetFont(int index)
    {
        return _fonts[index];
    }

    public Material GetFontMaterial(int index)
    {
        return _fontMaterials[index];
    }

    public List<GameObject> GetLockedCharacters()
    {
        return _lockedCharacters;
    }

    public GameObject GetRandomObstacle()
    {
        List<GameObject> obstacles = obstacleList.objectList;
        return obstacles[Random.Range(0, obstacles.Count)];
    }

    /// <summary>
    /// A random character the player does not own yet, or null when every one is owned.
    /// </summary>
    public GameObject GetRandomCharacterNotOwned()
    {
        return GetRandomCharacterNotOwned(null);
    }

    /// <summary>
    /// A random character the player does not own yet and whose name is not in the list, or null
    /// when there is none.
    /// </summary>
    public GameObject GetRandomCharacterNotOwned(List<string> exclude)
    {
        List<GameObject> candidates = new List<GameObject>();
        foreach (GameObject character in _characters)
        {
            if (exclude != null && exclude.Contains(character.name))
            {
                continue;
            }

            // A character the store does not sell could not be granted, so it is not offered.
            Product product = FindProduct(character);
            if (product != null && !product.IsBought())
            {
                candidates.Add(character);
            }
        }

        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// A random owned and equipped character other than excludeName, so the food and the starting
    /// body do not repeat the previous character. With a single usable character it is returned
    /// anyway: both callers need a character at once.
    /// </summary>
    public GameObject GetRandomUsableCharacter(string excludeName)
    {
        if (_usableCharacters == null)
        {
            UpdateUsableCharacters();
        }

        List<GameObject> candidates = new List<GameObject>();
        foreach (GameObject character in _usableCharacters)
        {
            if (character.name != excludeName)
            {
                candidates.Add(character);
            }
        }

        if (candidates.Count == 0)
        {
            return _usableCharacters.Count > 0 ? _usableCharacters[0] : null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Rebuilds the pool of usable characters from the store: owned and equipped. The character
    /// selection can unequip every one, and Game uses its pick at once, so then the owned
    /// characters stand in, and the default character as a last resort.
    /// </summary>
    public void UpdateUsableCharacters()
    {
        _usableCharacters = new List<GameObject>();
        foreach (GameObject character in _characters)
        {
            Product product = FindProduct(character);
            if (product != null && product.IsBought() && product.equipped)
            {
                _usableCharacters.Add(character);
            }
        }

        if (_usableCharacters.Count == 0)
        {
            foreach (GameObject character in _characters)
            {
                Product product = FindProduct(character);
                if (product != null && product.IsBought())
                {
                    _usableCharacters.Add(character);
                }
            }
        }

        if (_usableCharacters.Count == 0 && _characters.Count > 0)
        {
            _usableCharacters.Add(_characters[0]);
        }
    }

    private Product FindProduct(GameObject character)
    {
        if (SnakeStore.instance == null)
        {
            return null;
        }
        return SnakeStore.instance.FindProduct("char" + character.name);
    }
}
