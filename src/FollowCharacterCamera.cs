/*
 * Keeps the camera at an offset from the snake's first node in each LateUpdate while its own
 * enabled field is true. SetCamera stores the offset, rotation and mode and picks the head at
 * once. If the target is lost, LateUpdate looks it up again through the cached Game and resumes
 * moving from the next frame. With followRotation the offset runs along the head's own axes,
 * otherwise along world axes.
 */
using UnityEngine;

/// <summary>
/// Follow snake head in our game
/// </summary>
public class FollowCharacterCamera: MonoBehaviour
{

    #region Private properties
    /// <summary>
    /// cached reference
    /// </summary>
    private Game _game;
    #endregion

    #region private fields
    /// <summary>
    /// Game active reference
    /// </summary>
    [SerializeField] private Transform target;
    #endregion

    #region public fields
    /// <summary>
    /// Local position to follow snake head
    /// </summary>
    [SerializeField]
    private Vector3 localPosition = new Vector3(0f, 3.57f, -3.13f);
    /// <summary>
    /// Local rotation we want to keep (euler)
    /// </summary>
    [SerializeField]
    private Vector3 localRotation = new Vector3(35f,0f,0f);
    #endregion
    /// <summary>
    /// Hides Behaviour.enabled, so setting it to false stops only the following, not the LateUpdate
    /// calls.
    /// </summary>
    public bool enabled;
    public bool followRotation;


    private Game game
    {
        get
        {
            if (_game == null)
            {
                _game = FindObjectOfType<Game>();
            }

            return _game;
        }
    }
    #region MonoBehaviour


    /// <summary>
    /// Initialize values, must match with scene
    /// </summary>
    void Start()
    {
        lastTarget = transform.parent;
    }

    public void SetCamera(Vector3 position, Vector3 rotation, bool followRotation)
    {
        enabled = true;
        localPosition = position;
        localRotation = rotation;
        // Needs a Game whose snake has node 0 at call time; this lookup skips the cached game
        // property.
        target = FindObjectOfType<Game>().snake.GetNode(0).gameObject.transform;
        this.followRotation = followRotation;
    }
    private Transform lastTarget;
    /// <summary>
    /// Follow target position with our settings
    /// </summary>
    void LateUpdate()
    {
        if (enabled)
        {
            if (target != null)
            {
                if (target != lastTarget)
                {
                    lastTarget = target;
                    transform.rotation = Quaternion.Euler(localRotation);
                }
                if (followRotation)
                {
                    // With the default offset (0, 3.57, -3.13), the camera sits 3.57 along the
                    // head's up and 3.13 behind it, so it turns with the head.
                    transform.position = target.position + (target.forward * localPosition.z) +
                                         (target.right * localPosition.x) + (target.up * localPosition.y);
                    transform.rotation = target.rotation * Quaternion.Euler(localRotation);
                }
                else
                {
                    // The offset is in world axes here, so the camera keeps its heading when the
                    // head turns.
                    transform.position = target.position + localPosition;
                    transform.rotation = Quaternion.Euler(localRotation);
                }
            }
            else
            {
                Snake snake = game.snake;
                // Each link is checked so that a missing snake or head only delays following to a
                // later frame.
                if (snake != null && snake.GetNode(0) != null && snake.GetNode(0).gameObject != null)
                {
                    target = snake.GetNode(0).gameObject.transform;
                }
            }
        }
    }
    #endregion
    
}
