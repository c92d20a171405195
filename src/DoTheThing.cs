using UnityEngine;

/// <summary>
/// Simple monobehaviour to trigger methods in inspector
/// </summary>
[ExecuteInEditMode]
public class DoTheThing : MonoBehaviour
{

    /// <summary>
    /// Empty hook that the inspector can call; it has no effect.
    /// </summary>
    public void TheThing()
    {

    }
}
