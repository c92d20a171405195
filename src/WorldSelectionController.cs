using System.Collections;
using UnityEngine;

/// <summary>
/// GuiElement to choose the world where game is going to be played
/// </summary>
public class WorldSelectionController : GuiBehaviour
{

    #region private fields

    /// <summary>
    /// Cached camera for raycast
    /// </summary>
    private Camera _mainCamera;

    /// <summary>
    /// if dragging and previous velocity
    /// </summary>
    private bool _isDragging;
    /// <summary>
    /// _velocity is declared but not read by any method in this class.
    /// </summary>
    private float _velocity;

    /// <summary>
    /// Snapping coroutine info
    /// </summary>
    private bool _snapping;
    private Coroutine _snapCoroutine;
    
    #endregion

    #region public fields
    /// <summary>
    /// Animator for the map appereance
    /// </summary>
    public Animator worldSelectAnimator;
    #endregion

    #region private serialized fields
    /// <summary>
    /// Selected world by raycast, if user clicked the center map you change selected world
    /// </summary>
    public int _currentIndex;

    /// <summary>
    /// Prefab with map animations
    /// </summary>
    [SerializeField]
    private GameObject worldSelector;
    [SerializeField]
    private TextMeshTranslator textMesh;
    #endregion

    #region real private fields
    /// <summary>
    /// Instance of the created map prefab
    /// </summary>
    private GameObject worldSelectorInstance;

    /// <summary>
    /// While true, every input handler here ignores taps and drags. Only the purchase and
    /// connection callbacks in TryBuyWorld clear it.
    /// </summary>
    private bool _waitingForPurchase;

    private bool hiding;
    #endregion

    /// <summary>
    /// Name of the collider hit when a touch began. A tap counts only if the same touch ends over a
    /// collider with the same name.
    /// </summary>
    string lastClicked = string.Empty;

    /// <summary>
    /// Set visible Input and instantiate world selector model
    /// </summary>
    /// <param name="value">Visible</param>
    public override void SetGuiActive(bool value)
    {
        if (value)
        {
            base.SetGuiActive(value);
            textMesh.stringID = "tap_to_play";
            textMesh.UpdateText();
            // Destroy any earlier map first, so reopening the screen never leaves two maps in the
            // scene.
            if (worldSelectorInstance) 
            {
                Destroy(worldSelectorInstance);
            }


            worldSelectorInstance = Instantiate(worldSelector);
            worldSelectAnimator = worldSelectorInstance.gameObject.GetComponent<Animator>();

            //Force default world so the game displays the starting state (native world)
            WorldController.instance.ChangeWorld(-1);

           

            // The scene was reset to the default world just above; now show the saved world on the
            // map.
            _currentIndex = PrefsManager.instance.currentWorld;
            ChangeWorld(_currentIndex);

            Game game = FindObjectOfType<Game>();

            // Copy each snake node's mesh into the matching child of the map's first three
            // children, then hide the real node. Each of those three children needs at least
            // NodeCount children.
            for (int j = 0; j < game.snake.NodeCount; j++)
            {
                GameObject node = game.snake.GetNode(j).gameObject;

                for (int i = 0; i < 3; i++)
                {
                    worldSelectAnimator.transform.GetChild(i).GetChild(j)
                        .GetComponentInChildren<MeshFilter>().sharedMesh =
                        node.GetComponentInChildren<MeshFilter>().sharedMesh;
                }

                // Hidden nodes are turned back on when the screen hides or when play starts from
                // the buy button.
                node.SetActive(false);
            }


            //Check automatic world unlock buy characters
            if (SnakeStore.instance.GetCharacterOwnedCount() >= Common.world1Price)
            {
                if (!SnakeStore.instance.IsWorldOwned(1))
                {
                    SnakeStore.instance.BuyWorld(1);
                }
            }

            //Check automatic world unlock buy score
            if (PrefsManager.instance.GetMaxScore() >= Common.world2Price)
            {
                if (!SnakeStore.instance.IsWorldOwned(2))
                {
                    SnakeStore.instance.BuyWorld(2);
                }
            }
        }
        else
        {
            // Hiding undoes showing in reverse order: remove the map, show the snake nodes again,
            // then hide the GUI.
            if (worldSelectorInstance) 
                Destroy(worldSelectorInstance);
            
            Game game = FindObjectOfType<Game>();

            for (int j = 0; j < game.snake.NodeCount; j++)
            {
                game.snake.GetNode(j).gameObject.SetActive(true);
            }

            base.SetGuiActive(value);
        }
    }
    #region private methods
    /// <summary>
    /// Wait to exit selection world animation 
    /// </summary>
    /// <param name="callback">Callback to call after it</param>
    /// <returns>Coroutine</returns>
    private IEnumerator WaitToExit(System.Action callback)
    {
        //wait until input dissapear
        while (hiding)
        {
            yield return new WaitForSeconds(0.1f);
        }

        //react to input when finish
        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    
    #region Callbacks

    /// <summary>
    /// Escape key pressed listener
    /// </summary>
    private void OnEscapeKeyDown()
    {
        //Hide panel if no popup is showing
        if (!GUIManager.instance.isAnyPopupShowing)
        {
            bt_world_OnClick();
		}
    }

    #region UI
    #region button

    /// <summary>
    /// Callback when world is selected
    /// </summary>
    private void bt_world_OnClick()
    {
        SoundManager.instance.PlayUI((int)UiSfx.START);
        // The sound plays before the guard, so even ignored taps are heard. Clearing inputActive
        // stops repeated taps during the exit animation.
        if (inputActive && !_waitingForPurchase)
        {
            inputActive = false;
            // An owned world plays the exit state, waits up to 10 s for "Start", then applies the
            // world and saves it as current.
            if (SnakeStore.instance.IsWorldOwned(_currentIndex))
            {
                worldSelectAnimator.SetInteger("selected", 0);

                //Start to hide panel and ground only in game world selected
                string[] stateName = new[] { "Start" };
                StartCoroutine(WaitForAnimationState(stateName, 10f, () =>
                {
                    //Change world
                    WorldController.instance.ChangeWorld(_currentIndex);
                    PrefsManager.instance.currentWorld = _currentIndex;

                    //Reset camera and change game state to mean menu
                    Camera.main.GetComponent<CameraAnimator>().ResetCamera(.5f, null);
                    GameStateManager.instance.ChangeGameState(GameState.MainMenu, null);
                }));

            }
            else
            {
                // A locked world fades the panel and animates back to the saved world at double
                // speed. The saved world is left unchanged.
                StartCoroutine(GetComponent<GUIAnimationController>().FadeOutCoroutine(0.5f,null));
                worldSelectAnimator.speed = 2;
                ChangeWorldDisplay(PrefsManager.instance.currentWorld, () =>
               {
                   worldSelectAnimator.speed = 2;
                   worldSelectAnimator.SetInteger("selected", 0);

                   //Start to hide panel and ground only in game world selected
                   string[] stateName = new [] {"Start"};
                   StartCoroutine(WaitForAnimationState(stateName, 10f, () =>
                   {
                       //Change world
                       WorldController.instance.ChangeWorld(PrefsManager.instance.currentWorld);
                    
                       //Reset camera and change game state to mean menu
                       Camera.main.GetComponent<CameraAnimator>().ResetCamera(.5f, null);
                       GameStateManager.instance.ChangeGameState(GameState.MainMenu, null);
                   }));

               });
            }
        }
    }

    /// <summary>
    /// Wait for animation state on selection world map
    /// </summary>
    /// <param name="stateName">State of the animation to change</param>
    /// <param name="timeOut">Max wait time for the state</param>
    /// <param name="callback">Callback to call after completion</param>
    /// <returns>Coroutine</returns>
    private IEnumerator WaitForAnimationState(string[] stateNames, float timeOut, System.Action callback)
    {
        // Unscaled time keeps the timeout counting even when timeScale is 0. The callback runs
        // both on a state match and on timeout.
        float startTime = Time.unscaledTime;
        bool end = false;
        while (!end && Time.unscaledTime - startTime < timeOut)
        {
            yield return new WaitForSeconds(0.1f);

            foreach (string stateName in stateNames)
            {
                if (worldSelectAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
                {
                    end = true;
                    break;
                }
            }
        }

        //react to input when finish
        if (callback != null)
        {
            callback();
        }
    }
    #endregion
    /// <summary>
    /// Every path below must clear _waitingForPurchase, or all input on this screen stays blocked.
    /// </summary>
    private void TryBuyWorld(int index)
    {
        _waitingForPurchase = true;
        SnakeStore.instance.CheckConnection((bool connectionResult) =>
        {
            if (connectionResult)
            {
                //Try to buy world with specific
                if (!SnakeStore.instance.BuyWorldIAP(index, (bool result) =>
                {
                    if (result)
                    {
                        textMesh.stringID = "tap_to_play";
                        textMesh.UpdateText();

                        //Show sucess purchased message
                        GUIManager.instance.ShowPopUp("inappBoughtSuccessTitle", "inappBoughtSuccessMessage", false,
                            3 + index, null);
                    }
                    _waitingForPurchase = false;
                }))
                {
                    //Purchase failed
                    _waitingForPurchase = false;
                }
            }
            else
            {
                //Show popup user has no connection
                GUIManager.instance.ShowPopUp("connectionErrorTitle", "connectionErrorMessage", false,
                    7, (bool result) =>
                    {
                        //Stop waiting once the popup is answered
                        _waitingForPurchase = false;

                    });
            }
        });
    }

    /// <summary>
    /// Callback when world selection is tried to buy
    /// </summary>
    private void bt_buy_world_OnClick()
    {
        if (inputActive && !_waitingForPurchase)
        {
            inputActive = false;
            // An owned world destroys the preview and re-enables the snake nodes itself before
            // switching straight to InGame.
            if (SnakeStore.instance.IsWorldOwned(_currentIndex))
            {
                SoundManager.instance.PlayUI((int)UiSfx.TAP);
                worldSelectAnimator.SetInteger("selected", 0);
               
                //Start to hide panel and ground only in game world selected
                string[] stateName = new[] { "Start" };
                StartCoroutine(WaitForAnimationState(stateName, 10f, () =>
                {
                    //Destroy map preview
                    if (worldSelectorInstance)
                    {
                        Destroy(worldSelectorInstance);
                    }

                    // Revert snake default appearance
                    Game game = FindObjectOfType<Game>();

                    for (int j = 0; j < game.snake.NodeCount; j++)
                    {
                        game.snake.GetNode(j).gameObject.SetActive(true);
                    }

                    //Change world
                    WorldController.instance.ChangeWorld(_currentIndex);
                    PrefsManager.instance.currentWorld = _currentIndex;

                    //Reset camera and change game state to mean menu
                    Camera.main.GetComponent<CameraAnimator>().ResetCamera(.5f, null);
                    GameStateManager.instance.ChangeGameState(GameState.InGame, null);
                }));
            }
            else
            {
                SoundManager.instance.PlayUI((int) UiSfx.START);

                //Try buy IAP or buy by gold
                if (_currentIndex == 0)
                {
                    //default world
                    SnakeStore.instance.BuyWorld(_currentIndex);
                }
                else if (_currentIndex == 1)
                {
                    //gold world
                    int remainingPrize = Common.world1Price - SnakeStore.instance.GetCharacterOwnedCount();
                    if (remainingPrize > 1)
                    {
                        GUIManager.instance.ShowPopUp("lblPopUpWorldLockedTitle", "lblPopUpWorld1Locked", true,
                            4, (bool result) =>
                            {
                                if (result)
                                {
                                    TryBuyWorld(1);
                                }

                            }, "#needed", remainingPrize.ToString("n0"), _currentIndex);
                    }
                    else
                    {
                        GUIManager.instance.ShowPopUp("lblPopUpWorldLockedTitle", "lblPopUpWorld1LockedSingle", true,
                            4, (bool result) =>
                            {
                                if (result)
                                {
                                    TryBuyWorld(1);
                                }

                            }, null, null, _currentIndex);
                    }
                }
                else if (_currentIndex == 2)
                {
                    //score world
                    GUIManager.instance.ShowPopUp("lblPopUpWorldLockedTitle", "lblPopUpWorld2Locked", true,
                        5, (bool result) =>
                        {
                            if (result)
                            {
                                TryBuyWorld(2);
                            }

                        },  null, null, _currentIndex);
                }
                // Input returns at once on the locked path. Purchase confirmation is then guarded
                // by _waitingForPurchase instead.
                inputActive = true;
            }
        }
    }
    #endregion
    #region advanced panel
    /// <summary>
    /// Change world displayed in the map
    /// </summary>
    /// <param name="index">Index of the world to display</param>
    /// <param name="callback">Callback to call after animation</param>
    private void ChangeWorldDisplay(int index, System.Action callback)
    {
        SoundManager.instance.PlayUI((int)UiSfx.TAP);
        WorldController.instance.ChangeBackground(index);
        // The animator's "selected" value is index + 1, because 0 drives the exit transition. The
        // state to wait for has that same number as its name.
        worldSelectAnimator.SetInteger("selected", index + 1);
        // For these small indices "n0" gives "1", "2" or "3", with no separators.
        string[] stateName = new[] { (index+1).ToString("n0") };
        StartCoroutine(WaitForAnimationState(stateName, 5f, callback));
        
    }

    /// <summary>
    /// Helper field for drag control
    /// </summary>
    private bool dragging = false;
    /// <summary>
    /// Start X position for dragging
    /// </summary>
    float startX = 0f;
    /// <summary>
    /// Drag the bottom panel listener
    /// </summary>
    /// <param name="args"></param>
    private void area_drag_OnPointerDown(PointerEventArgs args)
    {
        if (inputActive && !_waitingForPurchase)
        {
            dragging = true;
            // The drag origin is in GUI camera world units, not pixels.
            startX = GUIManager.instance.guiCamera.ScreenToWorldPoint(args.position).x;
        }
    }

    /// <summary>
    /// Drag the bottom panel listener
    /// </summary>
    private void area_drag_OnPointerUp()
    {
        dragging = false;
    }
    /// <summary>
    /// Drag the bottom panel listener
    /// </summary>
    /// <param name="args">Pointer drag args for dragging area for promo item selection</param>
    private void area_drag_OnPointerHold(DragEventArgs args)
    {
        if (inputActive && dragging && !_waitingForPurchase)
        {
            float worldPosX = GUIManager.instance.guiCamera.ScreenToWorldPoint(args.position).x;

            float deltaPosX = worldPosX - startX;

            // Every 3 units of travel steps one world, and the origin resets so a long drag can
            // step several times. Dragging right goes to the previous world.
            if (deltaPosX > 3f)
            {
                startX = worldPosX;
                bt_world_prev_OnClick();
            }
            else if (deltaPosX < -3f)
            {
                startX = worldPosX;
                bt_world_next_OnClick();
            }
        }
    }
    /// <summary>
    /// Callback when next world is selected
    /// </summary>
    private void bt_world_next_OnClick()
    {
        if (inputActive && !_waitingForPurchase)
        {
            //Next world index
            _currentIndex++;
            // Three worlds, indices 0 to 2, wrap around in both directions.
            if (_currentIndex > 2)
            {
                _currentIndex = 0;
            }

            ChangeWorld(_currentIndex);
        }
    }
    /// <summary>
    /// Callback when previous world is selected
    /// </summary>
    private void bt_world_prev_OnClick()
    {
        if (inputActive && !_waitingForPurchase)
        {
            //previous world index
            _currentIndex--;
            if (_currentIndex < 0)
            {
                _currentIndex = 2;
            }

            ChangeWorld(_currentIndex);
        }
    }

    public void ChangeWorld(int index)
    {
        _currentIndex = index;
        // Input stays off until the display animation ends. The callback turns it back on even if
        // the wait times out.
        inputActive = false;

        // The id is cleared first so the old text id is not kept while the map animates.
        textMesh.stringID = string.Empty;
        ChangeWorldDisplay(_currentIndex, () =>
         {
             if (SnakeStore.instance.IsWorldOwned(_currentIndex))
             {
                 //Show simple play message is the player already has the world
                 textMesh.stringID = "tap_to_play";
                 textMesh.UpdateText();
             }
             else 
             {
                 //Different messages and prizes for different worlds
                 switch (_currentIndex)
                 {
                     case 0:
                         textMesh.stringID = "tap_to_play";
                         textMesh.UpdateText();
                         break;
                     case 1:
                         textMesh.stringID = "lblWorld1Locked";
                         textMesh.UpdateText();
                         textMesh.textMesh.text = textMesh.textMesh.text.Replace("#owned",
                             SnakeStore.instance.GetCharacterOwnedCount().ToString("n0"));
                         textMesh.textMesh.text = textMesh.textMesh.text.Replace("#needed", Common.world1Price.ToString("n0"));
                         textMesh.textMesh.text = textMesh.textMesh.text.Replace("#charIcon", string.Empty);
                         break;
                     case 2:
                         textMesh.stringID = "lblWorld2Locked";
                         textMesh.UpdateText();
                         textMesh.textMesh.text = textMesh.textMesh.text.Replace("#needed", Common.world2Price.ToString("n0"));
                         textMesh.textMesh.text = textMesh.textMesh.text.Replace("#scoreIcon", string.Empty);
                         break;
                 }
             }
             inputActive = true;
         });
    }
    #endregion
    /// <summary>
    /// Map clicked callback
    /// </summary>
    /// <param name="name">Name of the map object selected</param>
    private void OnMapClicked(string name)
    {
        //Ignore touches is a popup is in usage
        if (GUIManager.instance.isAnyPopupShowing) return;

        // Collider names world1 to world3 map to indices 0 to 2. Other names are ignored.
        switch (name)
        {
            case "world1":
                if (_currentIndex != 0)
                {
                    ChangeWorld(0);
                }
                break;
            case "world2":
                if (_currentIndex != 1)
                {
                    ChangeWorld(1);
                }
                break;
            case "world3":
                if (_currentIndex != 2)
                {
                    ChangeWorld(2);
                }
                break;
        }
    }
    #endregion

    #region MonoBehaviour
    private void Update()
    {
        if (inputActive && !_waitingForPurchase)
        {
            // Only the first touch is tracked.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                   
                        RaycastHit hit;
                        // Mask 1 << 8 limits hits to colliders on layer 8.
                        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane,
                            1 << 8))
                        {
                            lastClicked = hit.collider.name;
                        }
                   
                  
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    // A touch that began off every map collider is ignored when it ends.
                    if (lastClicked != string.Empty)
                    {
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane,
                            1 << 8))
                        {
                            if (lastClicked == hit.collider.name)
                            {
                                OnMapClicked(lastClicked);
                            }
                        }
                        // Cleared after every qualifying end, so each tap starts fresh.
                        lastClicked = string.Empty;
                    }

                }
            }
        }

    }
    #endregion
}
