/*
 * Turns touches on an on-screen directional pad into snake moves. Update raycasts where the first
 * touch begins, and ButtonAction picks the button by the hit collider's name and checks that
 * direction's static flag. It then flashes the matching arrow sprite and asks Game.TrySwipe to
 * move. A successful swipe calls UpdateButtan, which locks the two colliders on the axis just
 * used. The static flags are shared by every instance, so gating one pad gates all of them.
 */
using UnityEngine;

public class DPADController : MonoBehaviour
{
    /// <summary>
    /// While true, presses still move the snake but show no sprite; only ResetButtanGraphic clears
    /// it.
    /// </summary>
    private bool _isInvisible;
	public static bool rightEnabled = true;
	public static bool leftEnabled = true;
	public static bool upEnabled = true;
	public static bool downEnabled = true;

    public static event System.Action<Direction> ButtonDown;

    [SerializeField] private Camera GUICamera;

    [SerializeField] private SpriteRenderer _inactiveSprite;
    [SerializeField] private SpriteRenderer _horizontalSprite;
    [SerializeField] private SpriteRenderer _verticalSprite;

    [SerializeField] private Collider[] _colliders;

    private Game _game;
	/// <summary>
	/// Write-only: sets all four direction flags at once, so false blocks every button until set
	/// back.
	/// </summary>
	public static bool inputEnabled
	{
		set
		{
			rightEnabled = value;
			leftEnabled = value;
			upEnabled = value;
			downEnabled = value;
		}
	}

	/// <summary>
	/// Looks the Game up lazily and caches it; Unity's null check also treats a destroyed Game as
	/// null, so it is searched for again.
	/// </summary>
	private Game game 
	{
		get
		{
			if(_game == null)
			{
				_game = FindObjectOfType<Game>();
			}

			return _game;
		}
	}

	/// <summary>
	/// Each enable starts with all colliders active and only the idle sprite shown.
	/// </summary>
	private void OnEnable()
	{
		UpdateButtan(Direction.None);
        ResetButtanGraphic();
	}

	private void ButtonAction(string buttonName, Vector2 position)
	{
		switch(buttonName)
		{
		    case "UpButton":
				if (upEnabled)
				{
					if (!this._isInvisible)
			        {
			            _inactiveSprite.enabled = false;
			            _verticalSprite.enabled = true;
			            _horizontalSprite.enabled = false;
                        
			            // Cancelling first restarts the 0.35 s timer on rapid presses instead of
			            // stacking several resets.
			            CancelInvoke("ResetButtanGraphic");
			            Invoke("ResetButtanGraphic", 0.35f);
			        }

					// One vertical sprite serves both up and down by rotation: 180 degrees about z
					// for up and zero for down. The horizontal sprite likewise uses zero for left
					// and 180 for right. The rotation is set even while the pad is invisible.
					_verticalSprite.transform.localRotation = Quaternion.Euler(Vector3.forward * 180f);

		            // Colliders change only when Game accepts the swipe, so a refused move leaves
		            // the current axis lockout as it was.
		            if (game.TrySwipe(Direction.Up))
		            {
                        UpdateButtan(Direction.Up);
		            }
				}
		        break;

		    case "DownButton":
				if (downEnabled)
				{
                    if (!this._isInvisible)
					{
						_inactiveSprite.enabled = false;
			            _verticalSprite.enabled = true;
			            _horizontalSprite.enabled = false;
                        
			            CancelInvoke("ResetButtanGraphic");
			            Invoke("ResetButtanGraphic", 0.35f);
			        }

					_verticalSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);

					if (game.TrySwipe(Direction.Down))
					{
						UpdateButtan(Direction.Down);
					}
				}
		        break;

		    case "LeftButton":
				if (leftEnabled)
				{
                    if (!this._isInvisible)
					{
						_inactiveSprite.enabled = false;
                        _verticalSprite.enabled = false;
                        _horizontalSprite.enabled = true;
                        
						CancelInvoke("ResetButtanGraphic");
						Invoke("ResetButtanGraphic", 0.35f);
					}

					_horizontalSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);

					if (game.TrySwipe(Direction.Left))
					{
						UpdateButtan(Direction.Left);
					}
				}
		        break;

		    case "RightButton":
				if (rightEnabled)
				{
                    if (!this._isInvisible)
					{
						_inactiveSprite.enabled = false;
                        _verticalSprite.enabled = false;
                        _horizontalSprite.enabled = true;
                        
						CancelInvoke("ResetButtanGraphic");
						Invoke("ResetButtanGraphic", 0.35f);
					}

					_horizontalSprite.transform.localRotation = Quaternion.Euler(Vector3.forward * 180f);

					if (game.TrySwipe(Direction.Right))
					{
						UpdateButtan(Direction.Right);
					}
				}
		        break;
		}
	}
    
    public Vector3 GetSpriteScale()
    {
        return _inactiveSprite.transform.localScale;
    }

    public Vector3 GetSpritePosition()
    {
        return _inactiveSprite.transform.position;
    }

    public void HideButtonGraphics()
    {
        _inactiveSprite.enabled = false;
        _horizontalSprite.enabled = false;
        _verticalSprite.enabled = false;
        _isInvisible = true;
    }

    public void ResetButtanGraphic()
    {
        _isInvisible = false;
        
        _inactiveSprite.enabled = true;
        _horizontalSprite.enabled = false;
        _verticalSprite.enabled = false;
    }

	/// <summary>
	/// Expects at least four colliders. Indices 0 and 1 are switched off after a horizontal move
	/// and 2 and 3 after a vertical one, so the next accepted press must change axis.
	/// Direction.None or any other value re-enables every collider.
	/// </summary>
	public void UpdateButtan(Direction direction)
	{
		if (direction == Direction.Left || direction == Direction.Right )
		{
			_colliders[0].enabled = false;
			_colliders[1].enabled = false;
			_colliders[2].enabled = true;
			_colliders[3].enabled = true;
		}

		else if (direction == Direction.Down || direction == Direction.Up)
		{
			_colliders[0].enabled = true;
			_colliders[1].enabled = true;
			_colliders[2].enabled = false;
			_colliders[3].enabled = false;
		}

		else
		{
			foreach (Collider collider in _colliders)
			{
				collider.enabled = true;
			}
		}
	}

    void Update()
    {
        // Handle input
        if (ButtonDown != null)
        {
            // Input is handled only while ButtonDown has a subscriber, and only the first touch is
            // read.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    var ray = GUICamera.ScreenPointToRay(Input.GetTouch(0).position);

                    RaycastHit hit;
                    // The mask 1 << layer limits hits to colliders on this object's layer, and the
                    // hit collider's name is the button key.
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << gameObject.layer))
                    {
                        ButtonAction(hit.collider.name, hit.point);
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    // Lifting or cancelling the touch drops the pending timed reset and restores
                    // the idle sprite at once, unless the pad was hidden.
                    if (!_isInvisible)
                    {
                        CancelInvoke("ResetButtanGraphic");
                        ResetButtanGraphic();
                    }
                }
            }
        }
    }
}
