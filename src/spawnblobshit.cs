using UnityEngine;

public class spawnblobshit : MonoBehaviour
{
    [SerializeField] private GameObject shadowPrefab;
    
    // Start is called before the first frame update
    void Start()
    {
        GameObject shadow = Instantiate(shadowPrefab);
        // Parents under the first child, so the object needs at least one child or GetChild
        // throws.
        shadow.transform.parent = transform.GetChild(0);
        // Puts the shadow one unit above that child's origin, in local space.
        shadow.transform.localPosition = Vector3.up;
    }
}
