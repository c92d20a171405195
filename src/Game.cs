/*
 * Runs one snake round on a 15 by 15 grid. Swipe, button and touch events become a buffered
 * direction, the snake steps every moveRate seconds, and each step resolves what the head lands on
 * through gameMatrix, the shared grid of cell codes and objects. Food grows the snake and speeds
 * it up, coins and a fleeing moving cash add money, ice slows it, lightning cuts the tail, and
 * bombs clear a 3 by 3 area, chained bombs going off one per frame. OnGameStateChanged starts a
 * round with ClearField then InitGame; the round ends through Suicide and SetGameOver, which
 * reports the score, achievements and play-style flags. A scripted tutorial gates input by
 * _tutorialPhase and advances through camera and message callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BxLib.BxAds;
using Random = UnityEngine.Random;

public class Game : MonoBehaviour
{
    #region MEMBERS
    #region SNAKE SETTINGS
    // Snake's current status
    private Snake _theSnake;
    // Snake's current move direction
    private Direction _previousDirection = Direction.None;
    /// <summary>
    /// The direction used by the last step. Update shifts _nextDirection into it at each step, and
    /// _previousDirection keeps the one before, which AdvanceTutorial(11) uses to rule out turning
    /// back.
    /// </summary>
    [SerializeField]
    private Direction _currentDirection = Direction.None;
    /// <summary>
    /// _nextDirection is the turn to take on the coming step, and _queuedDirection is a second turn
    /// entered before that step; after each step Update moves the queued one into next, giving a
    /// two-input buffer. Example: heading Up, pressing Left then Down within one interval gives
    /// next Left and queued Down.
    /// </summary>
    [SerializeField]
    private Direction _nextDirection = Direction.None;
    private Direction _queuedDirection = Direction.None;
    #endregion

    #region GAME STATUS
    /// <summary>
    /// Set once the head cannot move; while it is true, each Update step calls Suicide instead of
    /// moving the snake.
    /// </summary>
    private bool _suiciding = false;
    /// <summary>
    /// Why the head could not move: 0 for a Limit cell, 1 for an Obstacle, 3 for any other block,
    /// which is a body node. AdvanceTutorial(11) picks its message from it, and Suicide picks its
    /// sound and achievements.
    /// </summary>
    private int _deathCause = 0;
    /// <summary>
    /// True before InitGame and after any ending. While it is set, Update skips movement,
    /// OnInGameTouch ignores touches and the spawn coroutines leave their loops.
    /// </summary>
    private bool _gameOver = true;
    /// <summary>
    /// True from ClearField until WaitForInitialize finishes. While it is set, Update does not
    /// step, and outside the tutorial TrySwipe only turns the head in place.
    /// </summary>
    private bool _initializing = false;
    #endregion

    #region SPEED SETTINGS
    // Move Rate
    [SerializeField]
    private float moveRate = 1f;
    /// <summary>
    /// moveRate, above, is the number of seconds between grid steps, so a lower value is faster.
    /// Each round starts it at startMoveRate * 0.85, and every food and ice pickup clamps it
    /// between minMoveRate and startMoveRate. With the initializer values 0.3 and 0.1 it starts at
    /// 0.255 and stays within 0.1 to 0.3.
    /// </summary>
    public float startMoveRate = 0.3f;
    public float minMoveRate = 0.1f;
    /// <summary>
    /// The largest speed-up per food, scaled by speedCurve at _points / 100; an ice pickup adds
    /// three times this back.
    /// </summary>
    public float moveIncrement = 0.1f;
    /// <summary>
    /// Sampled at _points / 100, so 50 points reads the curve at 0.5; the result multiplies
    /// moveIncrement.
    /// </summary>
    [SerializeField]
    private AnimationCurve speedCurve;
    #endregion

    #region ITEM SETTINGS
    /// <summary>
    /// Seconds between spawn checks in SpawnConsumablesRoutine; a spawn also needs at least one
    /// object charge.
    /// </summary>
    public float consumableSpawnTime = 5f;
    public float minConsumableSpawnTime = 1f;
    /// <summary>
    /// Outside the tutorial each food adds objectChargesPerCollection and cashChargesPerCollection
    /// to these charges, and each spawn spends one. With 1 and 0.5, an item can follow every food
    /// and cash every second food.
    /// </summary>
    [SerializeField]
    private float currentObjectSpawnCharges = 0f;
    [SerializeField]
    private float currentCashSpawnCharges = 0f;
    /// <summary>
    /// Seconds between spawn checks in SpawnCashRoutine.
    /// </summary>
    public float cashSpawnRate = 15f;
    /// <summary>
    /// Chance, from 0 to 1, that a cash spawn is the moving cash rather than a coin; only one
    /// moving cash exists at a time.
    /// </summary>
    public float bigCashSpawnChance = 0.5f;
    public float objectChargesPerCollection = 1f;
    // The scene's value, from which each game starts.
    private float _baseObjectChargesPerCollection;
    public float cashChargesPerCollection = 0.5f;
    public float autoDestroyCashTime = 15f;
    /// <summary>
    /// Seconds an ice or lightning item stays on the board before AutoDestroy removes it.
    /// </summary>
    public float autoDestroyPowerUpTime = 15f;
    /// <summary>
    /// Passed to each BombController as its explosionTime; bombs get no AutoDestroy.
    /// </summary>
    public float bombExplosionTime = 5f;
    #endregion

    // Timer to control Snake Move Rate
    private float currentTime = 0f;

    #region VISUAL MEMBERS
    //graphics
    public int _points = 0;

    /// <summary>
    /// The grid size. InitTable makes rows and columns 0 and 14 Limit cells, leaving 1 to 13 to
    /// play on. The int Random.Range(1, maxX) gives 1 to 14, so a draw can land on the border, and
    /// the probe loops then walk past it.
    /// </summary>
    private const int maxX = 15;
    private const int maxY = 15;

    /// <summary>
    /// _coins and _coinCount both gain 3 per coin and 50 per moving cash; InitGame resets them.
    /// </summary>
    [SerializeField]
    private int _coins = 0;
    private int _coinCount = 0;

    /// <summary>
    /// Effects and thrown-off nodes left in the scene; ClearField destroys them when the next round
    /// is set up.
    /// </summary>
    private List<GameObject> _toDestroy;

    /// <summary>
    /// One guide sprite per snake node, in node order; UpdateGraphics moves and tints them and
    /// removes any beyond NodeCount.
    /// </summary>
    private List<SpriteRenderer> _guideList;
    /// <summary>
    /// The head's cell at round start. ClearField puts the two body nodes at y + 1 and y + 2, which
    /// is why Up is refused during the countdown.
    /// </summary>
    [SerializeField]
    private PositionVector startPosition;
    [SerializeField]
    private GameObject guidePrefab;
    [SerializeField]
    private InGameUIController _ingameUI;


    #region CASH SETTINGS
    /// <summary>
    /// Bombs still waiting to explode; Update polls their exploded flag and hands at most one per
    /// frame to OnBombExplosion.
    /// </summary>
    private List<BombController> _bombList;

    /// <summary>
    /// The cell of the single moving cash, or null when there is none; SpawnCashRoutine only spawns
    /// another while it is null.
    /// </summary>
    private PositionVector _movingCashPos;
    /// <summary>
    /// False for 10 seconds after a moving cash spawns (see SuicideCash); once true, the cash may
    /// step onto a Limit cell and be thrown off the board.
    /// </summary>
    public bool _movingCashCanSuicide = false;
    /// <summary>
    /// Set on each snake step by ChangeMovingCashDirection and applied by MoveCash.
    /// </summary>
    private Direction _movingCashDirection;
    #endregion
    #endregion

    #region ITEM GRAPHICS
    /// <summary>
    /// Controllers swapped onto a character: the active one once it belongs to the snake, the
    /// inactive one while it waits on the board as food.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController _activeAnimationController;
    [SerializeField]
    private RuntimeAnimatorController _inactiveAnimationController;
    /// <summary>
    /// Handed to each new node's Follower for the bounce it makes while catching up with the tail.
    /// </summary>
    [SerializeField]
    private AnimationCurve _animationCurve;
    /// <summary>
    /// Relative weights of the three consumables. SpawnConsumablesRoutine divides each by their
    /// sum, so only their ratios matter.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float iceSpawnChance;
    [Range(0, 1)]
    [SerializeField]
    private float bombSpawnChance;
    [Range(0, 1)]
    [SerializeField]
    private float lightningSpawnChance;
    #endregion

    /// <summary>
    /// Board state indexed [x, y]. Each cell holds a GameObjectCode and the GameObject standing on
    /// it. InitTable creates the grid once and resets it for every round. The snake is not stored
    /// in it; CheckSnakePosition and CanMove check the nodes instead.
    /// </summary>
    private GameMatrixData[,] gameMatrix;

    #region TUTORIAL
    /// <summary>
    /// Set only when firstPlay is on and GetControl() returns 4. It is cleared mid-round once
    /// AdvanceTutorial(13) completes, and the round then carries on as a normal one.
    /// </summary>
    private bool _tutorialMode = false;
    /// <summary>
    /// _lightningKills, _bombKills and _suicideKills count nodes lost per cause; InitGame resets
    /// them.
    /// </summary>
    private int _lightningKills = 0;
    private int _bombKills = 0;
    private int _suicideKills = 0;
    /// <summary>
    /// Step of the scripted tutorial. Values 0 to 8 follow the intro, 10 is free play between
    /// pickups, 11 to 20 each allow a set of directions after a crash, and 99 marks the end.
    /// TrySwipe refuses input in any phase it does not list.
    /// </summary>
    public int _tutorialPhase = 0;
    /// <summary>
    /// Either the tap animator or the buttons animator, chosen in ClearField from GetControl(); the
    /// other one is destroyed.
    /// </summary>
    private TutorialAnimationController _tutorialAnimator;
    [SerializeField]
    private TutorialAnimationController _tutorialAnimatorTap;
    [SerializeField]
    private TutorialAnimationController _tutorialAnimatorButtons;
    [SerializeField]
    private GameObject tutorialTap;
    [SerializeField]
    private GameObject tutorialTouch;
    /// <summary>
    /// Play-style flags (lightning or bomb death, dodged or ignored items) that SetGameOver sends
    /// with the score.
    /// </summary>
    private TutorialFlags _tutorialFlags = TutorialFlags.None;
    #endregion

    #region ACHIEVEMENTS
    /// <summary>
    /// Per-round achievement lists, refilled in InitGame from _achievementList with entries for any
    /// character or for the selected one.
    /// </summary>
    [SerializeField]
    private List<PickUpCharAchievement> pickUpAchievements;
    [SerializeField]
    private List<CrashAchievement> crashAchievements;
    [SerializeField]
    private List<FallAchievement> fallAchievements;
    [SerializeField]
    private List<ExplodeAchievement> explodeAchievements;
    [SerializeField]
    private List<ElectrocuteAchievement> electrocuteAchievements;
    [SerializeField]
    private List<GetItemAchievement> getItemAchievements;

    /// <summary>
    /// Item counts for this round, indexed 0 lightning, 1 ice, 2 moving cash, 3 coin; SetGameOver
    /// compares grabbed against spawned to set the dodge and ignore flags.
    /// </summary>
    private int[] itemGrabbedCount;
    private int[] itemSpawnCount;

    /// <summary>
    /// Time of the last food spawn. Once Time.time passes it by _charArrowGuideRate without a
    /// pickup, Update shows an arrow over the food.
    /// </summary>
    private float _lastPickUpTime = 0;
    /// <summary>
    /// The arrow above the food, or null; it is destroyed whenever new food spawns or the round
    /// ends.
    /// </summary>
    private GameObject _charArrowGuide;
    /// <summary>
    /// World position of the current food, used for the arrow and for the tutorial camera.
    /// </summary>
    private Vector3 _foodPosition;
    #endregion

    /// <summary>
    /// _achievementList is the list actually read; Awake sets it to the Android list.
    /// </summary>
    [SerializeField]
    private AchievementListManager _achievementListAndroid;
    [SerializeField]
    private AchievementListManager _achievementListIOS;
    private AchievementListManager _achievementList;

    /// <summary>
    /// Reference to snake component
    /// </summary>
    public Snake snake
    {
       get { return _theSnake; }
       set { _theSnake = value; }
    }
    /// <summary>
    /// Current Direction of Snake, read only
    /// </summary>
    public Direction currentDirection
    {
       get { return _currentDirection; }
    }
    /// <summary>
    /// Setting nextDirection or queuedDirection writes the field directly, without the
    /// perpendicular check TrySwipe applies.
    /// </summary>
    public Direction nextDirection
    {
        get { return _nextDirection; }
        set { _nextDirection = value; }
    }
    public Direction queuedDirection
    {
        get { return _queuedDirection; }
        set { _queuedDirection = value; }
    }
    /// <summary>
    /// If mode is in tutorial, read only
    /// </summary>

    public bool tutorialMode
    {
        get { return _tutorialMode; }
    }

    /// <summary>
    /// ClearField sets this and InitGame clears it, so the field is rebuilt only once between
    /// rounds even when both the menu and the round start ask for it.
    /// </summary>
    private bool _clear = false;

    /// <summary>
    /// The running AnimateIceEffect. It is stopped before a new one starts, so two never change the
    /// snake's colour and speed at once.
    /// </summary>
    private Coroutine iceRoutine;
    #endregion

    #region UNITY
    /// <summary>
    /// Captures the scene's objectChargesPerCollection before any round changes it, and prepares
    /// the characters and the world. If no GameStateChanged call has arrived yet, it applies the
    /// current state itself, because the handler is only subscribed in OnEnable, which runs after
    /// Awake.
    /// </summary>
    void Awake()
    {
        _achievementList = _achievementListAndroid;
        _toDestroy = new List<GameObject>();
        _guideList = new List<SpriteRenderer>();
        _bombList = new List<BombController>();
        _gameOver = true;
        _baseObjectChargesPerCollection = objectChargesPerCollection;

        // Refreshed before ClearField builds a snake from the usable characters.
        PrefabList.instance.UpdateUsableCharacters();
        WorldController.instance.ChangeWorld(PrefsManager.instance.currentWorld);

        if(!gameStateInitialized)
        {
            OnGameStateChanged(GameStateManager.instance.previous, GameStateManager.instance.state);
        }
    }

    [SerializeField]
    private Gradient guideColorGradient;

    /// <summary>
    /// The countdown run at round start and after a pause; kept so that pausing or leaving can stop
    /// it.
    /// </summary>
    Coroutine countDownCoroutine;

    /// <summary>
    /// Set by the first OnGameStateChanged call, whether it comes from the event or from Awake.
    /// </summary>
    private bool gameStateInitialized = false;

    /// <summary>
    /// Every swipe, button, D-pad and tap source feeds the same OnSwipe, and both touch sources
    /// feed OnInGameTouch. OnDisable removes the same handlers, so these static events do not call
    /// into a disabled object.
    /// </summary>
    void OnEnable()
    {
        SwipeEventManager.Swipe += OnSwipe;
        SwipeTouchController.Swipe += OnSwipe;
        SwipeTouchController.Touch += OnInGameTouch;
        IngameTouchController.OnInGameTouch += OnInGameTouch;
        DirectionButtonEventManager.ButtonDown += OnSwipe;
        DPADController.ButtonDown += OnSwipe;
        GameStateManager.GameStateChanged += OnGameStateChanged;
        TapController.ButtonDown += OnSwipe;
    }

    void OnDisable()
    {
        SwipeEventManager.Swipe -= OnSwipe;
        SwipeTouchController.Swipe -= OnSwipe;
        SwipeTouchController.Touch -= OnInGameTouch;
        IngameTouchController.OnInGameTouch -= OnInGameTouch;
        DirectionButtonEventManager.ButtonDown -= OnSwipe;
        DPADController.ButtonDown -= OnSwipe;
        TapController.ButtonDown -= OnSwipe;
        GameStateManager.GameStateChanged -= OnGameStateChanged;
    }

    /// <summary>
    /// When the app goes to the background: in the tutorial, only phase 5 and later open the
    /// tutorial pause; otherwise an active round switches to Paused, whose handler freezes time.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (_tutorialMode)
            {
                if (_tutorialPhase >= 5)
                {
                    GUIManager.instance.ShowTutorialPause();
                }
            }
            else if (GameStateManager.instance.state == GameState.InGame && !_tutorialMode)
            {
                GameStateManager.instance.ChangeGameState(GameState.Paused);
            }
        }
    }

    /// <summary>
    /// Runs bomb explosions, then the fixed-interval snake step, then the fast-forward of the
    /// game-over sequence. The bomb scan comes before the _gameOver return, so bombs still go off
    /// after the round has ended.
    /// </summary>
    void Update()
    {
        // Scans from the end and handles at most one exploded bomb per frame, breaking right after
        // the removal. A bomb set off by another bomb's blast is therefore handled on a later
        // frame.
        for(int i = _bombList.Count; i > 0; i--)
        {
            BombController bomb = _bombList[i - 1];

            if(bomb.exploded)
            {
                _bombList.Remove(bomb);
                OnBombExplosion(bomb.x, bomb.y);
                break;
            }
        }

        if (_gameOver || _initializing)
            return;

        // Uses scaled time, so a zero timeScale (pause or tutorial freeze) stops the snake.
        currentTime += Time.deltaTime;

        if(currentTime >= moveRate)
        {
            // Reset to 0 rather than reduced by moveRate, so time beyond the interval is dropped.
            // With moveRate 0.2 and a frame reaching 0.23, the next step still waits a full 0.2.
            currentTime = 0f;

            // Outside the tutorial, shows an arrow over the food once no pickup has happened for
            // _charArrowGuideRate seconds, then adds 5 seconds so the next arrow takes longer.
            // With the rate at 5, the arrow appears 5 s after the food spawned and the rate
            // becomes 10; SetGameOver saves it for later rounds.
            if (!_tutorialMode && !_charArrowGuide && Time.time - _lastPickUpTime >= _charArrowGuideRate)
            {
                _charArrowGuide = Instantiate(PrefabList.instance.GetEffect(5), _foodPosition + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
                _charArrowGuideRate += 5;
            }

            // Once the snake is dying, each step runs Suicide instead of a move.
            if(_suiciding)
            {
                Suicide();
                return;
            }

            // Shifts the direction buffer: next becomes current and a queued turn becomes next, so
            // two quick inputs are spent on two consecutive steps.
            _previousDirection = _currentDirection;
            _currentDirection = _nextDirection;
            if (_queuedDirection != Direction.None)
            {
                _nextDirection = _queuedDirection;
                _queuedDirection = Direction.None;
            }
            MoveSnake(_currentDirection);
        }

        // During the game-over sequence, holding a touch or the mouse button runs time at double
        // speed.
        if (GameStateManager.instance.state == GameState.PreGameOver)
        {
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
            {
                if (Time.timeScale != 2)
                    Time.timeScale = 2f;
            }
            else
            {
                if (Time.timeScale != 1)
                    Time.timeScale = 1f;
            }
        }
    }
    #endregion

    #region FIELD MANAGEMENT
    /// <summary>
    /// Tears down the last round and builds the next snake. It stops coroutines, resets per-round
    /// counters, destroys the snake nodes, leftovers and guides, resets the grid, hides the in-game
    /// UI and creates a three-node snake at startPosition. It also picks the tutorial animator on
    /// first play and destroys the one not used. The _clear guard makes repeated calls do nothing
    /// until InitGame runs.
    /// </summary>
    private void ClearField()
    {
        if (_clear)
            return;

        _clear = true;
        _initializing = true;
        // Stops the previous round's spawn, countdown, ice and tutorial coroutines before their
        // objects are destroyed.
        StopAllCoroutines();
        _lastPickUpTime = Time.time;
        // Loaded from prefs; Update extends it while the guide keeps being needed, and SetGameOver
        // saves it back.
        _charArrowGuideRate = PrefsManager.instance.GetCharArrowTime();
        // Four slots, one per tracked item kind (see itemSpawnCount).
        itemGrabbedCount = new int[4];
        itemSpawnCount = new int[4];
        _movingCashPos = null;
        if (_theSnake != null)
        {
            foreach (Snake.SnakeNode node in _theSnake.GetNodes())
            {
                Destroy(node.gameObject);
            }
        }

        foreach (GameObject gameObject in _toDestroy)
        {
            Destroy(gameObject);
        }
        _toDestroy.Clear();

        foreach (SpriteRenderer renderer in _guideList)
        {
            Destroy(renderer.gameObject);
        }
        _guideList.Clear();
        _bombList.Clear();

        InitTable();
		_ingameUI.gameObject.SetActive(false);

        // The head is the selected character; its name is kept so the following random picks
        // receive it as the previous name.
        GameObject characterPrefab = PrefabList.instance.GetCharacter(PrefsManager.instance.GetSelectedChar());

        _lastFoodName = characterPrefab.name;

        // Turned 180 degrees about y so the head faces -z, which is grid Down and the default
        // start heading.
        GameObject go = Instantiate(characterPrefab, new Vector3(startPosition.x, 0, startPosition.y), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
        go.name = characterPrefab.name;
        go.AddComponent<Follower>();
        _theSnake = new Snake(startPosition.x, startPosition.y, go);

        // Two body nodes at startPosition.y + 1 and + 2, each marked initialized so they count as
        // occupied at once.
        for(int i = 1; i <= 2; i++)
        {
            characterPrefab = PrefabList.instance.GetRandomUsableCharacter(_lastFoodName);
            _lastFoodName = characterPrefab.name;
            go = Instantiate(characterPrefab, new Vector3(startPosition.x, 0, startPosition.y + i), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            go.name = characterPrefab.name;
            go.AddComponent<Follower>();
            _theSnake.Grow(go, new PositionVector(startPosition.x, startPosition.y + i));
            _theSnake.GetNode(i).initialized = true;
        }

        // Only first play keeps a tutorial animator, chosen by control scheme; later plays destroy
        // both. The truth checks skip animators that an earlier round already destroyed.
        if(PrefsManager.instance.firstPlay)
        {
            if (PrefsManager.instance.GetControl() == 2)
            {
                _tutorialAnimator = _tutorialAnimatorTap;

                if (_tutorialAnimatorButtons)
                {
                    Destroy(_tutorialAnimatorButtons.gameObject);

                }
            }
            else
            {
                _tutorialAnimator = _tutorialAnimatorButtons;

                if (_tutorialAnimatorTap)
                {
                    Destroy(_tutorialAnimatorTap.gameObject);
                }
            }
        }
        else
        {
            if (_tutorialAnimatorButtons)
            {
                Destroy(_tutorialAnimatorButtons.gameObject);
            }

            if (_tutorialAnimatorTap)
            {
                Destroy(_tutorialAnimatorTap.gameObject);
            }
        }
    }

    private int _charArrowGuideRate = 5;
    private string _lastFoodName = string.Empty;

    /// <summary>
    /// Starts a round on the field ClearField prepared. It sets gravity per world and resets
    /// status, speed, charges, directions and counters. It then spawns the first food and the
    /// obstacles (fixed ones in the tutorial), loads this round's achievement lists and starts the
    /// spawn, countdown and initialize coroutines. Nodes 0 to 2 are read directly, so ClearField
    /// must already have built the three-node snake.
    /// </summary>
    private void InitGame()
    {
        _clear = false;

        // World 1 runs with zero gravity; every other world uses the usual downward 9.81.
        if (PrefsManager.instance.currentWorld == 1)
        {
            Physics.gravity = Vector3.zero * 0.05f;
        }
        else
        {
            Physics.gravity = Vector3.down * 9.81f;
        }

        _initializing = true;
        _gameOver = false;
        _suiciding = false;
        // The tutorial needs both first play and control scheme 4; first play with any other
        // scheme runs a normal round.
        _tutorialMode = PrefsManager.instance.firstPlay && PrefsManager.instance.GetControl() == 4;
        _tutorialPhase = 0;

        _ingameUI.Init();

        // Comes after _tutorialPhase is reset to 0, so in the tutorial the first food starts from
        // the fixed cell (4, 3).
        SpawnFood();

        // Needed to avoid snake movement on initialize
        currentTime = moveRate;

        // Charges start empty, so the first item needs food pickups first.
        currentObjectSpawnCharges = 0;
        currentCashSpawnCharges = 0;

        _currentDirection = Direction.None;
        _nextDirection = Direction.None;
        _queuedDirection = Direction.None;

        // With startMoveRate 0.3, a round starts at 0.255 s per step. The tutorial runs 1.5 times
        // slower, at about 0.38, which the clamp to startMoveRate pulls back to at most 0.3 at the
        // first food.
        moveRate = startMoveRate * 0.85f;

        if (_tutorialMode)
        {
            moveRate *= 1.5f;
        }

		_coins = 0;
		_coinCount = 0;
        _points = 0;
        _lightningKills = 0;
        _bombKills = 0;
        _suicideKills = 0;
        _tutorialFlags = TutorialFlags.None;

        // The three starting nodes each get the active controller and a guide, matching the three
        // nodes ClearField built.
        _theSnake.GetNode(0).characterController.animator.runtimeAnimatorController = _activeAnimationController;
        _guideList.Add(((GameObject)Instantiate(guidePrefab,
            _theSnake.GetNode(0).gameObject.transform.position,
            Quaternion.LookRotation(_theSnake.GetNode(0).gameObject.transform.up))).GetComponent<SpriteRenderer>());

        _theSnake.GetNode(1).characterController.animator.runtimeAnimatorController = _activeAnimationController;
        _guideList.Add(((GameObject)Instantiate(guidePrefab,
            _theSnake.GetNode(1).gameObject.transform.position,
            Quaternion.LookRotation(_theSnake.GetNode(1).gameObject.transform.up))).GetComponent<SpriteRenderer>());

        _theSnake.GetNode(2).characterController.animator.runtimeAnimatorController = _activeAnimationController;
        _guideList.Add(((GameObject)Instantiate(guidePrefab,
            _theSnake.GetNode(2).gameObject.transform.position,
            Quaternion.LookRotation(_theSnake.GetNode(2).gameObject.transform.up))).GetComponent<SpriteRenderer>());

        if (_tutorialMode)
        {
            // Two fixed obstacles at (12, 3) and (4, 10), dropped from 15 to 20 units up. The name
            // is cut by seven characters, the length of the "(Clone)" suffix Instantiate appends,
            // so it matches the prefab name.
            gameMatrix[12, 3].code = GameObjectCode.Obstacle;
            gameMatrix[12, 3].gameObject = Instantiate(PrefabList.instance.GetRandomObstacle(), new Vector3(12, Random.Range(15.0f, 20.0f), 3), Quaternion.Euler(0f, Random.Range(0, 359), 0f)) as GameObject;
            gameMatrix[12, 3].gameObject.name = gameMatrix[12, 3].gameObject.name.Substring(0, gameMatrix[12, 3].gameObject.name.Length - 7);

            gameMatrix[4, 10].code = GameObjectCode.Obstacle;
            gameMatrix[4, 10].gameObject = Instantiate(PrefabList.instance.GetRandomObstacle(), new Vector3(4, Random.Range(15.0f, 20.0f), 10), Quaternion.Euler(0f, Random.Range(0, 359), 0f)) as GameObject;
            gameMatrix[4, 10].gameObject.name = gameMatrix[4, 10].gameObject.name.Substring(0, gameMatrix[4, 10].gameObject.name.Length - 7);

            // A third of the scene's value, for this game only.
            objectChargesPerCollection = _baseObjectChargesPerCollection * 0.33f;

            // No pausing on tutorial
            HUDController hud = FindObjectOfType<HUDController>();

            if (hud != null)
            {
                hud.pauseEnabled = false;
            }

            // Hides the pad graphics at tutorial start; AdvanceTutorial(5) resets them.
            if (_tutorialMode && _tutorialPhase == 0 && PrefsManager.instance.GetControl() == 4)
            {
                DPADController dpad = FindObjectOfType<DPADController>();

                if (dpad != null)
                {
                    dpad.HideButtonGraphics();
                }
            }
        }
        else
        {
            // Outside the tutorial: the scene's charge rate and four random obstacles, any of
            // which SpawnObstacle may skip when it finds no free spot.
            objectChargesPerCollection = _baseObjectChargesPerCollection;
            SpawnObstacle();
            SpawnObstacle();
            SpawnObstacle();
            SpawnObstacle();
        }

        #region LOAD ACHIEVEMENTS
        // Each list is cleared and refilled with new entries built from the templates whose
        // character is empty, meaning any character, or equals the selected one.
        pickUpAchievements.Clear();

        foreach (PickUpCharAchievement achievement in _achievementList.pickUpAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                pickUpAchievements.Add(new PickUpCharAchievement(achievement));
            }
        }

        crashAchievements.Clear();

        foreach (CrashAchievement achievement in _achievementList.crashAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                crashAchievements.Add(new CrashAchievement(achievement));
            }
        }

        fallAchievements.Clear();

        foreach (FallAchievement achievement in _achievementList.fallAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                fallAchievements.Add(new FallAchievement(achievement));
            }
        }

        explodeAchievements.Clear();

        foreach (ExplodeAchievement achievement in _achievementList.explodeAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                explodeAchievements.Add(new ExplodeAchievement(achievement));
            }
        }

        electrocuteAchievements.Clear();

        foreach (ElectrocuteAchievement achievement in _achievementList.electrocuteAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                electrocuteAchievements.Add(new ElectrocuteAchievement(achievement));
            }
        }

        getItemAchievements.Clear();

        foreach (GetItemAchievement achievement in _achievementList.getItemAchievements)
        {
            if (achievement.character == string.Empty ||
                achievement.character ==
                PrefsManager.instance.GetSelectedChar())
            {
                getItemAchievements.Add(new GetItemAchievement(achievement));
            }
        }
        #endregion

        // The spawn routines loop until _gameOver or _suiciding. The countdown shows 3, 2, 1, 0 at
        // two per second, 2 s of unscaled time, and WaitForInitialize releases movement at 2.2 s,
        // just after it.
        StartCoroutine(SpawnConsumablesRoutine());
        StartCoroutine(SpawnCashRoutine());
        countDownCoroutine = StartCoroutine(CountDownCoroutine(3, 2f, false));
        StartCoroutine(WaitForInitialize(2.2f));

        // Outside the tutorial the snake heads Down unless the player turns it during the
        // countdown; the tutorial starts still, with Direction.None.
        if (!_tutorialMode)
        {
            _nextDirection = Direction.Down;
            _currentDirection = Direction.Down;
        }
    }

    /// <summary>
    /// Creates the grid on first use. For every round it then empties cells 1 to 13 on both axes,
    /// destroying their objects, and marks rows and columns 0 and 14 as Limit. Cells are written in
    /// place, without constructing elements.
    /// </summary>
    private void InitTable()
    {
        if (gameMatrix == null)
            gameMatrix = new GameMatrixData[maxX, maxY];
		
        // First init table
        for (int i = 1; i < (maxX - 1); i++)
		{
			for (int j = 1; j < (maxY - 1); j++)
			{
				gameMatrix[i, j].code = GameObjectCode.Empty;
                // This also destroys the last round's food, items and obstacles still held in the
                // cells.
                Destroy(gameMatrix[i, j].gameObject);
			}
		}

        for (int i = 0; i < maxY; i++)
        {
            gameMatrix[0, i].code = GameObjectCode.Limit;
            gameMatrix[maxX - 1, i].code = GameObjectCode.Limit;
        }

        for (int i = 0; i < maxX; i++)
        {
            gameMatrix[i, 0].code = GameObjectCode.Limit;
            gameMatrix[i, maxY - 1].code = GameObjectCode.Limit;
        }
	}

    /// <summary>
    /// Puts the moving cash on a free cell and spends one cash charge. The search starts at a
    /// random cell and walks right along the row, wrapping to column 1 of the next row and from the
    /// last row back to row 1. It stops at an Empty cell without an initialized node, or after 101
    /// steps, and uses the cell reached. Example: if (13, 5) is taken, it tries (14, 5), a Limit,
    /// then (1, 6).
    /// </summary>
    private void SpawnMovingCash()
    {
        int x = Random.Range(1, maxX), y = Random.Range(1, maxY);
        int tries = 0;

        while (tries <= 100 && (gameMatrix[x, y].code != GameObjectCode.Empty || CheckSnakePosition(x, y)))
        {
            tries++;
            x = x + 1;

            if (x >= maxX)
            {
                x = 1;
                y = y + 1;

                if (y >= maxY)
                {
                    y = 1;
                }
            }
        }

        currentCashSpawnCharges--;

        // Only one moving cash exists. _movingCashPos stays set until the cash is eaten, blown up
        // or thrown off.
        _movingCashPos = new PositionVector(x, y);
        _movingCashCanSuicide = false;
        gameMatrix[x, y].code = GameObjectCode.MovingCash;
        gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetCoin(1), new Vector3(x, 0, y), Quaternion.Euler(0, 0, 0));
        gameMatrix[x, y].gameObject.GetComponentInChildren<Animator>().runtimeAnimatorController = _activeAnimationController;
        gameMatrix[x, y].gameObject.name = PrefabList.instance.GetCoin(1).name;
        // After 10 seconds the cash may flee across the board edge (see MoveCash).
        StartCoroutine(SuicideCash(10f));
        // Slot 2 counts moving cash for SetGameOver's ignore flag.
        itemSpawnCount[2]++;
    }

    /// <summary>
    /// Chooses the food cell, places a random usable character there with the inactive controller,
    /// and restarts the arrow-guide timer. The tutorial uses fixed cells: (4, 3) in phase 0, and
    /// (7, 7) or (3, 8) in phase 10. Below 5 points the start cell is drawn near the head, after
    /// that from the whole board. The cell is then walked like in SpawnMovingCash until a free one
    /// is found.
    /// </summary>
    private void SpawnFood()
    {
        int x, y;

        if (_tutorialMode)
        {
            if (_tutorialPhase == 0)
            {
                x = 4;
                y = 3;
            }
            else if (_tutorialPhase == 10)
            {
                // Phase 10 is entered with four nodes after the first food, giving (3, 8). The
                // second food makes five nodes and moves the third food to (7, 7).
                if (_theSnake.NodeCount == 5)
                {
                    x = 7;
                    y = 7;
                }
                else
                {
                    x = 3;
                    y = 8;
                }
            }
            else if (_points < 5)
            {
                // The start cell lies within 4 of the head. The int Random.Range excludes its
                // upper bound, so a head at x = 7 gives 3 to 10, clamped to the grid.
                x = UnityEngine.Random.Range(Mathf.Clamp(_theSnake.position.x - 4, 0, maxX), Mathf.Clamp(_theSnake.position.x + 4, 0, maxX));
                y = UnityEngine.Random.Range(Mathf.Clamp(_theSnake.position.y - 4, 0, maxY), Mathf.Clamp(_theSnake.position.y + 4, 0, maxY));
            }
            else
            {
                x = Random.Range(1, maxX);
                y = Random.Range(1, maxY);
            }
        }
        else if (_points < 5)
        {
            x = UnityEngine.Random.Range(Mathf.Clamp(_theSnake.position.x - 4, 0, maxX), Mathf.Clamp(_theSnake.position.x + 4, 0, maxX));
            y = UnityEngine.Random.Range(Mathf.Clamp(_theSnake.position.y - 4, 0, maxY), Mathf.Clamp(_theSnake.position.y + 4, 0, maxY));
        }
        else
        {
            x = Random.Range(1, maxX);
            y = Random.Range(1, maxY);
        }

        int tries = 0;

        // Walked like in SpawnMovingCash. Initialized snake nodes count as occupied; nodes still
        // catching up do not.
        while (tries <= 100 && (gameMatrix[x, y].code != GameObjectCode.Empty || CheckSnakePosition(x, y)))
        {
            tries++;
            x = x + 1;

            if(x >= maxX)
            {
                x = 1;
                y = y + 1;

                if(y >= maxY)
                {
                    y = 1;
                }
            }
        }

        gameMatrix[x, y].code = GameObjectCode.Food;
        // The previous name is passed to GetRandomUsableCharacter, and the returned prefab's name
        // becomes the next one passed.
        GameObject foodPrefab = PrefabList.instance.GetRandomUsableCharacter(_lastFoodName);
        _lastFoodName = foodPrefab.name;

        _foodPosition = new Vector3(x, 0, y);
        if (foodPrefab != null)
        {
            // Effect 4 is shown at the spawn cell for one second.
            GameObject auxEffect = Instantiate(PrefabList.instance.GetEffect(4), _foodPosition, Quaternion.identity) as GameObject;
            Destroy(auxEffect, 1);

            gameMatrix[x, y].gameObject = Instantiate(foodPrefab, _foodPosition, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
            
            gameMatrix[x, y].gameObject.name = foodPrefab.name;
            gameMatrix[x, y].gameObject.GetComponent<CharacterController>().animator.runtimeAnimatorController = _inactiveAnimationController;
        }

        // Every food spawn restarts the idle timer and removes an arrow that is showing.
        _lastPickUpTime = Time.time;

        if (_charArrowGuide)
        {
            Destroy(_charArrowGuide);
        }

        SoundManager.instance.PlaySpawning();
    }

    /// <summary>
    /// Drops one obstacle from 20 to 25 units up onto a cell in 2 to 13, avoiding column 7 (maxX /
    /// 2). The cells from two before to three after on each axis must be Empty and free of the
    /// snake. The search walks right and wraps like the other spawners, but within 2 to 13; if
    /// nothing fits within 101 steps, no obstacle is placed.
    /// </summary>
    private void SpawnObstacle()
    {
        int x = Random.Range(2, maxX - 1), y = Random.Range(2, maxY - 1);

        // Column 7 stays free of obstacles; a draw there shifts to column 8.
        if (x == maxX / 2)
            x++;

        bool available = true;
        for (int i = -2; i < 4; i++)
            for (int j = -2; j < 4; j++)
                available = available && gameMatrix[x + i, y + j].code == GameObjectCode.Empty && !CheckSnakePosition(x + i, y + j) && x != maxX / 2;

        int tries = 0;

        while (tries <= 100 && !available)
        {
            tries++;
            x = x + 1;

            if (x >= maxX - 1)
            {
                x = 2;
                y = y + 1;

                if (y >= maxY - 1)
                {
                    y = 2;
                }
            }
            else if (x == maxX / 2)
                continue;

            // Only reached for columns other than 7. The continue above skips column 7 with
            // available still false, so the walk moves on, and this rescan needs no column test.
            available = true;
            for (int i = -2; i < 4; i++)
                for (int j = -2; j < 4; j++)
                    available = available && gameMatrix[x + i, y + j].code == GameObjectCode.Empty && !CheckSnakePosition(x + i, y + j);
        }

		if (available) 
		{
			gameMatrix[x, y].code = GameObjectCode.Obstacle;
            // Rotation depends on the world: none in world 1, 70 to 190 degrees in world 2, any
            // angle otherwise.
            float yRotation = PrefsManager.instance.currentWorld == 1 ? 0 : PrefsManager.instance.currentWorld == 2 ? Random.Range(70f, 190f) : Random.Range(0f, 360f);
			gameMatrix[x, y].gameObject = Instantiate(PrefabList.instance.GetRandomObstacle(), new Vector3(x, Random.Range(20f, 25f), y), Quaternion.Euler(0f, yRotation, 0f)) as GameObject;
			// Strips the seven-character "(Clone)" suffix, so MoveSnake can compare names such as
			// Rock, Mine or Geyser.
			gameMatrix[x, y].gameObject.name = gameMatrix[x, y].gameObject.name.Substring(0, gameMatrix[x, y].gameObject.name.Length - 7);
		}
    }

    /// <summary>
    /// Places a coin on a free cell found as in SpawnMovingCash, spends one cash charge and counts
    /// the coin in slot 3. Unlike power-ups, coins get no AutoDestroy.
    /// </summary>
    private void SpawnCoin()
    {
        int x = Random.Range(1, maxX), y = Random.Range(1, maxY);
        int tries = 0;

        while (tries <= 100 && (gameMatrix[x, y].code != GameObjectCode.Empty || CheckSnakePosition(x, y)))
        {
            tries++;
            x = x + 1;

            if (x >= maxX)
            {
                x = 1;
                y = y + 1;

                if (y >= maxY)
                {
                    y = 1;
                }
            }
        }

		itemSpawnCount[3]++;
		currentCashSpawnCharges--;
		gameMatrix[x, y].code = GameObjectCode.Coin;
        Vector3 position = new Vector3(x, 0, y);

        GameObject auxEffect = Instantiate(PrefabList.instance.GetEffect(4), position, Quaternion.identity) as GameObject;
        Destroy(auxEffect, 1);
        gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetCoin(0), position, Quaternion.Euler(0, Random.Range(0, 359), 0));
    }

    /// <summary>
    /// Places consumable 0 (ice), 1 (lightning) or 2 (bomb) on a free cell found as in
    /// SpawnMovingCash, spending one object charge. Ice and lightning vanish after
    /// autoDestroyPowerUpTime and carry an arrow until the player first picks up that kind. A bomb
    /// is rotated by world and registered in _bombList with its cell and timer. Any other index
    /// only spends the charge and shows the effect.
    /// </summary>
    private void SpawnConsumable(int index)
    {
        int x = Random.Range(1, maxX), y = Random.Range(1, maxY);
        int tries = 0;

        while (tries <= 100 && (gameMatrix[x, y].code != GameObjectCode.Empty || CheckSnakePosition(x, y)))
        {
            tries++;
            x = x + 1;

            if (x >= maxX)
            {
                x = 1;
                y = y + 1;

                if (y >= maxY)
                {
                    y = 1;
                }
            }
        }

        currentObjectSpawnCharges--;

        GameObject auxEffect = Instantiate(PrefabList.instance.GetEffect(4), new Vector3(x, 0, y), Quaternion.identity) as GameObject;
        Destroy(auxEffect, 1);

		switch (index)
		{
		case 1:
            gameMatrix[x, y].code = GameObjectCode.Lightning;
            gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetConsumable(index), new Vector3(x, 0, y), Quaternion.identity);
            StartCoroutine(AutoDestroy(x, y, autoDestroyPowerUpTime));
			itemSpawnCount[0]++;

            // Shown until the first lightning pickup sets LightningArrowShowed; parented to the
            // item so the two leave together.
            if (!_tutorialMode && !PrefsManager.instance.LightningArrowShowed)
            {
                GameObject arrow = Instantiate(PrefabList.instance.GetEffect(5), 
                    new Vector3(x, 0, y) + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
                arrow.transform.parent = gameMatrix[x, y].gameObject.transform;
            }
                
			break;
		case 2:
			gameMatrix[x, y].code = GameObjectCode.Bomb;

            // World 1 turns bombs by 0 or 90 degrees (the int range excludes 2), world 2 fixes
            // them at 270, and other worlds use any multiple of 90.
            if(PrefsManager.instance.currentWorld == 1)
            {
                  gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetConsumable(index), 
                 new Vector3(x, 0, y), Quaternion.Euler(0f, 90f * Random.Range(0, 2), 0f));
            }
            else if(PrefsManager.instance.currentWorld == 2)
            {
                gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetConsumable(index),
                 new Vector3(x, 0, y), Quaternion.Euler(0f, 270f, 0f));
            }
            else
            {
                gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetConsumable(index),
                 new Vector3(x, 0, y), Quaternion.Euler(0f, 90f * Random.Range(0, 4), 0f));
            }

			// The controller keeps its cell so Update can pass it to OnBombExplosion; bombs are
			// not counted in itemSpawnCount.
			BombController bomb = gameMatrix[x, y].gameObject.GetComponent<BombController>();
			bomb.x = x;
			bomb.y = y;
			bomb.explosionTime = bombExplosionTime;
			_bombList.Add(bomb);
			break;
		case 0:
			gameMatrix[x, y].code = GameObjectCode.Ice;
            gameMatrix[x, y].gameObject = (GameObject)Instantiate(PrefabList.instance.GetConsumable(index), 
                new Vector3(x, 0, y), Quaternion.Euler(0f, Random.Range(0, 359), 0f));
            StartCoroutine(AutoDestroy(x, y, autoDestroyPowerUpTime));
			itemSpawnCount[1]++;

            if(!_tutorialMode && !PrefsManager.instance.IceArrowShowed)
            {
                GameObject arrow = Instantiate(PrefabList.instance.GetEffect(5), 
                    new Vector3(x, 0, y) + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
                arrow.transform.parent = gameMatrix[x, y].gameObject.transform;
            }
            
			break;
		default:
			break;
		}
    }

    /// <summary>
    /// Waits time seconds of scaled time, then freezes both the game and the tutorial pause and
    /// runs the callback. AdvanceTutorial passes moveRate * 0.5, so the freeze lands halfway
    /// through the step that triggered it.
    /// </summary>
    IEnumerator SetTimeScaleZero(float time, Action callback)
    {
        float elapsed = 0;
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }

        GUIManager.instance.tutorialPause.timeScale = 0;
        Time.timeScale = 0f;

        if (callback != null)
        {
            callback.Invoke();
        }
    }

    /// <summary>
    /// The parameterless form, used by Invoke("SetTimeScaleZero", ...), since Invoke calls a method
    /// by name without arguments.
    /// </summary>
    void SetTimeScaleZero()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Every consumableSpawnTime seconds, when charges allow and outside the tutorial, picks a
    /// consumable from cumulative thresholds. With weights ice 0.2, lightning 0.5 and bomb 0.3, the
    /// thresholds are 0.2 and 0.7: up to 0.2 is ice, up to 0.7 lightning, the rest bomb. While
    /// moveRate is in the slower half of its range (0.2 or more with 0.3 and 0.1), the draw starts
    /// above the ice threshold, so no ice appears.
    /// </summary>
    IEnumerator SpawnConsumablesRoutine()
    {
        float iceSpawnValue = iceSpawnChance / (iceSpawnChance + lightningSpawnChance + bombSpawnChance);
        float lightningSpawnValue = iceSpawnValue + lightningSpawnChance / (iceSpawnChance + lightningSpawnChance + bombSpawnChance);

        while (!_gameOver && !_suiciding)
        {
            yield return new WaitForSeconds(consumableSpawnTime);

            // Rechecked after the wait, since the round may have ended meanwhile. In the tutorial
            // the loop keeps running but spawns nothing until _tutorialMode is cleared.
            if (currentObjectSpawnCharges >= 1 && !_gameOver && !_suiciding && !_tutorialMode)
            {
                float randomValue;

                if (moveRate >= (startMoveRate - (startMoveRate - minMoveRate) / 2))
                {
                    randomValue = UnityEngine.Random.Range(iceSpawnValue + 0.01f, 1);
                }
                else
                {
                    randomValue = UnityEngine.Random.value;
                }

                int consumableIndex;

                if(randomValue <= iceSpawnValue)
                {
                    consumableIndex = 0;
                }
                else if(randomValue <= lightningSpawnValue)
                {
                    consumableIndex = 1;
                }
                else
                {
                    consumableIndex = 2;
                }

                SpawnConsumable(consumableIndex);
            }
        }
    }

    /// <summary>
    /// Every cashSpawnRate seconds, given a cash charge and no tutorial, spawns the moving cash
    /// with chance bigCashSpawnChance when none is on the board, and a coin otherwise.
    /// </summary>
    IEnumerator SpawnCashRoutine()
    {
        while (!_gameOver && !_suiciding)
        {
            yield return new WaitForSeconds(cashSpawnRate);
            if (currentCashSpawnCharges >= 1 && !_gameOver && !_suiciding && !_tutorialMode)
            {
                if (UnityEngine.Random.value < bigCashSpawnChance && _movingCashPos == null)
                {
                    SpawnMovingCash();
                }
                else
                {
                    SpawnCoin();
                }
            }
        }
    }

    /// <summary>
    /// Sets _movingCashCanSuicide after timeSeconds; SpawnMovingCash passes 10.
    /// </summary>
    IEnumerator SuicideCash(float timeSeconds)
    {
        yield return new WaitForSeconds(timeSeconds);
        _movingCashCanSuicide = true;
    }

    /// <summary>
    /// Removes an item after timeSeconds, but only if the same object is still on that cell. The
    /// object is captured at the start, so if it was eaten and another item later took the cell,
    /// the newcomer is left alone.
    /// </summary>
    IEnumerator AutoDestroy(int x, int y, float timeSeconds)
    {
        GameObject toDestroy = gameMatrix[x, y].gameObject;
        yield return new WaitForSeconds(timeSeconds);
        if (gameMatrix[x, y].gameObject != null && gameMatrix[x, y].gameObject == toDestroy)
        {
            Destroy(toDestroy);
            gameMatrix[x, y].code = GameObjectCode.Empty;
            GameObject auxEffect = Instantiate(PrefabList.instance.GetEffect(4), new Vector3(x, 0, y), Quaternion.identity) as GameObject;
            Destroy(auxEffect, 1);
        }
    }

    /// <summary>
    /// Counts unscaled time, so a pause with timeScale 0 does not hold it. Afterwards it gives a
    /// round with no chosen direction the heading Down and lets Update start stepping.
    /// </summary>
    IEnumerator WaitForInitialize(float timeSeconds)
    {
        float elapsed = 0;
        while (elapsed < timeSeconds)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }

        if (_nextDirection == Direction.None && !_tutorialMode)
        {
            _nextDirection = Direction.Down;
        }

        _initializing = false;
    }

    /// <summary>
    /// Freezes time for the given unscaled seconds and restores it only if the state is still
    /// InGame, so a pause begun meanwhile keeps time stopped.
    /// </summary>
    IEnumerator AnimateIceTimeScale(float time)
    {
        Time.timeScale = 0;
        float elapsed = 0;

        while (elapsed <= time)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }

        if (GameStateManager.instance.state == GameState.InGame)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Slows every node's animator to a quarter speed and adds snow to up to six nodes for 8
    /// seconds. Over duration seconds it then eases the animator speed back to 1 on every frame and
    /// the tint from the ice colour to white every 0.2 s. Only nodes present at the start are
    /// tinted, while speeds are set on the current nodes each frame. It stops early if the round
    /// ends or the snake starts dying.
    /// </summary>
    IEnumerator AnimateIceEffect(float duration)
    {
        float percent = 0f;
        float elapsedTime = 0f;
        float elapsedStep = 0f;

        List<MeshRenderer> affectedRenders = new List<MeshRenderer>();

        Color iceColor = new Color(0.4f, 1, 1, 1f);

        int snowEffectCount = 0;

        foreach (Snake.SnakeNode node in _theSnake.GetNodes())
        {
            node.characterController.animator.speed = 0.25f;

            affectedRenders.Add(node.characterController.meshRenderer);

            // Add Snow
            if (snowEffectCount < 6)
            {
                GameObject snowEffect = UnityEngine.Object.Instantiate(PrefabList.instance.GetEffect(3));
                snowEffect.transform.parent = node.gameObject.transform;
                snowEffect.transform.localPosition = Vector3.zero;
                Destroy(snowEffect, 8);
                snowEffectCount++;
            }
        }

        while (percent < 1f && !_gameOver && !_suiciding)
        {
            percent = (elapsedTime / duration);

            if (elapsedStep >= 0.2f)
            {
                foreach (MeshRenderer render in affectedRenders)
                {
                    if (render != null)
                    {
                        render.material.color = Color.Lerp(iceColor, Color.white, percent);
                    }
                }

                elapsedStep = 0;
            }

            foreach (Snake.SnakeNode node in _theSnake.GetNodes())
            {
                node.characterController.animator.speed = Mathf.Lerp(0.25f, 1.0f, percent);
            }

            yield return null;
            elapsedStep += Time.deltaTime;
            elapsedTime += Time.deltaTime;
        }

        affectedRenders.Clear();
    }
    #endregion

    #region CHECKERS
    /// <summary>
    /// Resolves the cell under the head after a step. MoveSnake calls it after Snake.Move, so
    /// _theSnake.position is already the new cell. Each case clears the cell's code, applies the
    /// effect and counts the pickup for achievements: non-incremental ones unlock the moment
    /// quantity reaches required, and incremental ones are only sent in SetGameOver. Other codes,
    /// such as Empty, are left as they are.
    /// </summary>
    private void CheckConsumable()
    {
        switch (gameMatrix[_theSnake.position.x, _theSnake.position.y].code)
        {
            case GameObjectCode.Food:
                _points++;

                // Update UI
                _ingameUI.UpdateScore(_points);

                GameObject food = gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject;
                
                // Example: at 50 points with speedCurve(0.5) = 0.4 and moveIncrement 0.1, a 0.25 s
                // step becomes 0.21 s. The clamp keeps the result between minMoveRate and
                // startMoveRate.
                moveRate = Mathf.Clamp(moveRate - moveIncrement * speedCurve.Evaluate((float)_points / 100), minMoveRate, startMoveRate);

                // The food's own object becomes the new node. It bounces with its animator off
                // until UpdateGraphics sees it reach its cell, then marks it initialized and stops
                // the bounce.
                Snake.SnakeNode newNode = _theSnake.Grow(food);
                newNode.characterController.follower = food.AddComponent<Follower>();
                newNode.characterController.follower._animationCurve = _animationCurve;
                newNode.characterController.follower.StartBounce();
                newNode.characterController.animator.enabled = false;
                newNode.characterController.animator.runtimeAnimatorController = _activeAnimationController;
                food.GetComponent<SoundList>().PlaySelected();
                // The cell is emptied before SpawnFood, so the search can pass through it; the
                // head standing there still blocks it.
                gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject = null;
                gameMatrix[_theSnake.position.x, _theSnake.position.y].code = GameObjectCode.Empty;
                _guideList.Add(((GameObject)Instantiate(guidePrefab)).GetComponent<SpriteRenderer>());

                // Tutorial pickups drive the script instead of earning charges. The first food
                // opens phase 10, the food that makes five nodes opens 12, and the one that makes
                // six finishes with 13.
                if (_tutorialMode)
                {
                    if (_tutorialPhase < 10)
                    {
                        AdvanceTutorial(10);
                    }
                    else if (_theSnake.NodeCount == 5)
                    {
                        AdvanceTutorial(12);
                    }
                    else if (_theSnake.NodeCount == 6)
                    {
                        AdvanceTutorial(13);
                    }
                }
                else
                {
                    currentCashSpawnCharges += cashChargesPerCollection;
                    currentObjectSpawnCharges += objectChargesPerCollection;
                }

                SpawnFood();

                // Pickup achievements match the eaten character's name, which was set to the
                // prefab name at spawn; an empty pickUp matches any character.
                foreach (PickUpCharAchievement achievement in pickUpAchievements)
                {
                    if (achievement.pickUp == string.Empty ||
                        achievement.pickUp == food.name)
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }

                break;
            case GameObjectCode.Coin:
                // A coin pays 3, shown in a popup. The object itself lives on: its Rigidbody is
                // removed and MoveAndGiveCash takes it over with the value 3.
                gameMatrix[_theSnake.position.x, _theSnake.position.y].code = GameObjectCode.Empty;
                GameObject coin = gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject;
				GameObject cashPopup = Instantiate(PrefabList.instance.GetEffect(6), coin.transform.position, Quaternion.identity) as GameObject;
				cashPopup.GetComponent<TextFadeEffect>().ShowText("$" + 3, 0f, 2f, Vector3.up * 2, true);
                Destroy(coin.GetComponent<Rigidbody>());
                
                coin.AddComponent<MoveAndGiveCash>().VuelaFelizHijoMio(new Vector3(-3.37f, 9.5f, 5.4f), 0.5f * 0.3f, 0.5f, 3);
                _coins += 3;
                _coinCount += 3;
				SoundManager.instance.PlayUI(Random.Range(3, 5));
				itemGrabbedCount[3]++;

                foreach (GetItemAchievement achievement in getItemAchievements)
                {
                    if (achievement.item == ItemType.Any || 
                        achievement.item == ItemType.AnyCash ||
                        achievement.item == ItemType.Cash)
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }
                break;
            case GameObjectCode.MovingCash:
                // The moving cash pays 50. Clearing _movingCashPos allows a new one to spawn and
                // stops MoveCash for this one.
                gameMatrix[_theSnake.position.x, _theSnake.position.y].code = GameObjectCode.Empty;
                _movingCashPos = null;
                coin = gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject;
                gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject = null;
                cashPopup = Instantiate(PrefabList.instance.GetEffect(6), coin.transform.position, Quaternion.identity) as GameObject;
                cashPopup.GetComponent<TextFadeEffect>().ShowText("$" + 50, 0f, 2f, Vector3.up * 2, true);

                Destroy(coin.GetComponentInChildren<Animator>());
                coin.AddComponent<MoveAndGiveCash>().VuelaFelizHijoMio(new Vector3(-3.37f, 9.5f, 5.4f), 0.5f * 0.3f, 0.5f, 50);

                _coins += 50;
                _coinCount += 50;
                SoundManager.instance.PlayUI(Random.Range(3, 5));

                foreach (GetItemAchievement achievement in getItemAchievements)
                {
                    if (achievement.item == ItemType.Any || 
                        achievement.item == ItemType.AnyCash ||
                        achievement.item == ItemType.BigCash)
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }

                itemGrabbedCount[2]++;
                break;
            // Lightning costs the last node. With one node or fewer the round ends as a lightning
            // death and SetGameOver follows one second later; the last node is still removed
            // below.
            case GameObjectCode.Lightning:
                gameMatrix[_theSnake.position.x, _theSnake.position.y].code = GameObjectCode.Empty;
                GameObject consumableDestroy = gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject;
                Destroy(consumableDestroy, 0.15f);
                if(_theSnake.NodeCount <= 1)
                {
                    _tutorialFlags |= TutorialFlags.LightningDeath;
                    _gameOver = true;

                    if (_charArrowGuide)
                    {
                        Destroy(_charArrowGuide);
                    }

                    GameStateManager.instance.ChangeGameState(GameState.PreGameOver);

                    Invoke("SetGameOver", 1);
                }

                CharacterController lastNode = _theSnake.GetNode(_theSnake.NodeCount - 1).characterController;

                GameObject lastNodeGO = lastNode.gameObject;

                // The removal looks different per world. World 0 greys the node, shakes the camera
                // and destroys it after a second. World 1 destroys it after 0.1 s. World 2 hands
                // it to the effect's BordController. Worlds 0 and 1 also show a $1 popup and send
                // a coin from that spot.
                if (PrefsManager.instance.currentWorld == 0)
                {
                    Destroy(lastNode.animator);
                    Destroy(lastNode.follower);
                    lastNode.meshRenderer.material.color = Color.grey;
                    Destroy(lastNode.gameObject, 1);

                    GameObject effect = Instantiate(PrefabList.instance.GetEffect(1),
                        lastNodeGO.transform.position, lastNodeGO.transform.rotation) as GameObject;
                    _toDestroy.Add(effect);
                    SoundManager.instance.PlayLightning();
                    Camera.main.GetComponent<CameraShaker>().ShakeCamera(0.25f, 0.35f, 25f);

                    GameObject lightningPopup = Instantiate(PrefabList.instance.GetEffect(6), lastNodeGO.transform.position, Quaternion.identity) as GameObject;
                    lightningPopup.GetComponent<TextFadeEffect>().ShowText("$" + 1, 1f, 2f, Vector3.up * 2, true);
                    GameObject lightningCoin = Instantiate(PrefabList.instance.GetCoin(2),
                        lastNodeGO.transform.position, Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f)) as GameObject;
                    lightningCoin.GetComponent<MoveAndGiveCash>().VuelaFelizHijoMio(new Vector3(-3.37f, 9.5f, 5.4f), UnityEngine.Random.Range(0.5f, 1.5f), 0.5f, 1);
                }
                else if (PrefsManager.instance.currentWorld == 1)
                {
                    Destroy(lastNode.animator);
                    Destroy(lastNode.follower);
                    Destroy(lastNode.gameObject, 0.1f);

                    GameObject effect = Instantiate(PrefabList.instance.GetEffect(1),
                        lastNodeGO.transform.position, lastNodeGO.transform.rotation) as GameObject;
                    _toDestroy.Add(effect);
                    SoundManager.instance.PlayLightning();

                    GameObject lightningPopup = Instantiate(PrefabList.instance.GetEffect(6), lastNodeGO.transform.position, Quaternion.identity) as GameObject;
                    lightningPopup.GetComponent<TextFadeEffect>().ShowText("$" + 1, 1f, 2f, Vector3.up * 2, true);
                    GameObject lightningCoin = Instantiate(PrefabList.instance.GetCoin(2),
                        lastNodeGO.transform.position, Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f)) as GameObject;
                    lightningCoin.GetComponent<MoveAndGiveCash>().VuelaFelizHijoMio(new Vector3(-3.37f, 9.5f, 5.4f), UnityEngine.Random.Range(0.5f, 1.5f), 0.5f, 1);
                }
                else if (PrefsManager.instance.currentWorld == 2)
                {
                    SoundManager.instance.PlayLightning();

                    GameObject effect = Instantiate(PrefabList.instance.GetEffect(1),
                    lastNodeGO.transform.position, lastNodeGO.transform.rotation) as GameObject;
                    _toDestroy.Add(effect);

                    // A node still catching up loses its animator and follower and gets physics
                    // before it is handed over; initialized nodes keep both.
                    if (!_theSnake.GetNode(_theSnake.NodeCount - 1).initialized)
                    {
                        Destroy(lastNode.animator);
                        Destroy(lastNode.follower);
                        lastNode.rigidbody.isKinematic = false;
                    }
                        
                    effect.GetComponent<BordController>().FlyAndGrab(lastNodeGO);
                }

                // Removed from the snake only after the visuals above have used its object.
                _theSnake.DeleteNode(_theSnake.NodeCount - 1);

                _lightningKills++;

                foreach (ElectrocuteAchievement achievement in electrocuteAchievements)
                {
                    if (achievement.quantity < achievement.required)
                    {
                        achievement.quantity++;
                        if (!achievement.incremental && achievement.quantity == achievement.required)
                        {
                            BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                        }
                    }
                }
				
				itemGrabbedCount[0]++;

                // Marks the lightning arrow as seen, so later spawns show none.
                if(!PrefsManager.instance.LightningArrowShowed)
                {
                    PrefsManager.instance.LightningArrowShowed = true;
                }

                foreach (GetItemAchievement achievement in getItemAchievements)
                {
                    if (achievement.item == ItemType.Any || 
                        achievement.item == ItemType.AnyPowerUp ||
                        achievement.item == ItemType.Lightning)
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }

                break;
            case GameObjectCode.Ice:
                gameMatrix[_theSnake.position.x, _theSnake.position.y].code = GameObjectCode.Empty;
                GameObject iceDestroy = gameMatrix[_theSnake.position.x, _theSnake.position.y].gameObject;
                Destroy(iceDestroy, 0.15f);
				SoundManager.instance.PlayIce();
				
				// A second ice pickup during the first restarts the effect from full strength.
				if(iceRoutine != null)
                {
                    StopCoroutine(iceRoutine);
                }

                iceRoutine = StartCoroutine(AnimateIceEffect(3f));
                // Example: with moveIncrement 0.1, a 0.15 s step would become 0.45 s, and the
                // clamp caps it at startMoveRate, 0.3 s.
                moveRate = Mathf.Clamp(moveRate + moveIncrement * 3, minMoveRate, startMoveRate);
				itemGrabbedCount[1]++;

                if (!PrefsManager.instance.IceArrowShowed)
                {
                    PrefsManager.instance.IceArrowShowed = true;
                }

                foreach (GetItemAchievement achievement in getItemAchievements)
                {
                    if (achievement.item == ItemType.Any || 
                        achievement.item == ItemType.AnyPowerUp ||
                        achievement.item == ItemType.Ice)
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }

                break;
        }

    }

    /// <summary>
    /// Tells whether the moving cash could step from (x, y) in direction. It returns false for an
    /// Obstacle, an initialized snake node, or a Limit cell while the cash may not yet leave. Empty
    /// cells, food and other items all count as possible here, though MoveCash only moves into
    /// Empty cells.
    /// </summary>
    private bool CheckCashMovementPossible(int x, int y, Direction direction)
    {
        int origY = y;
        int origX = x;

        switch(direction)
        {
            case Direction.Right:
                origX = origX + 1;
                break;
            case Direction.Left:
                origX = origX - 1;
                break;
            case Direction.Up:
                origY = origY + 1;
                break;
            case Direction.Down:
                origY = origY - 1;
                break;
        }

        origY = Mathf.Clamp(origY, 0, maxY);
        origX = Mathf.Clamp(origX, 0, maxX);

        if ((gameMatrix[origX, origY].code == GameObjectCode.Limit && !_movingCashCanSuicide) || gameMatrix[origX, origY].code == GameObjectCode.Obstacle || CheckSnakePosition(origX, origY))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Chooses the cash's next direction. When the cash and the head are within one cell of each
    /// other on either axis (|dx| or |dy| below 2), it evades. Otherwise it picks one of four
    /// directions at random from the int range 1 to 4.
    /// </summary>
    private void ChangeMovingCashDirection()
    {
		int diffX = _movingCashPos.x - _theSnake.position.x, diffY = _movingCashPos.y - _theSnake.position.y;
		bool evade = false;

		if (Mathf.Abs(diffX) < 2 || Mathf.Abs(diffY) < 2)
		{
			evade = true;
		}

        if (evade)
        {
			int tempX = _movingCashPos.x;
			int tempY = _movingCashPos.y;
            // Evading with dx > dy: when dy > 0 it tries Up and when dy < 0 Down, moving away from
            // the head. It falls back to a sideways step by the sign of dx, or by board half when
            // dx is 0. With dy = 0 it goes Down in the upper half (y > 7) and Up otherwise.
            // Example: cash (9, 4) and head (3, 4) give dx 6, dy 0, so it goes Up.
            if (diffX > diffY)
            {
                if (diffY > 0)
                {
					if (CheckCashMovementPossible(tempX, tempY, Direction.Up))
                        _movingCashDirection = Direction.Up;
                    else
					if (diffX > 0)
						_movingCashDirection = Direction.Right;
					else if (diffX < 0)
						_movingCashDirection = Direction.Left;
					else
						if (_movingCashPos.x > maxX / 2)
						_movingCashDirection = Direction.Left;
					else
						_movingCashDirection = Direction.Right;
                }
                else
                if (diffY < 0)
                {
					if (CheckCashMovementPossible(tempX, tempY, Direction.Down))
						_movingCashDirection = Direction.Down;
					else
					if (diffX > 0)
						_movingCashDirection = Direction.Right;
					else if (diffX < 0)
						_movingCashDirection = Direction.Left;
					else
						if (_movingCashPos.x > maxX / 2)
						_movingCashDirection = Direction.Left;
					else
						_movingCashDirection = Direction.Right;
				}
				else
					if (_movingCashPos.y > maxY / 2)
					_movingCashDirection = Direction.Down;
				else
					_movingCashDirection = Direction.Up;
			}
			// diffX <= diffY
            else
            if (diffX > 0)
            {
				// With dx <= dy and the cash right of the head, it tries Right and falls back to a
				// vertical step away from the head, or by board half when dy is 0.
				if (CheckCashMovementPossible(tempX, tempY, Direction.Right))
					_movingCashDirection = Direction.Right;
				else
                if (diffY > 0)
				    _movingCashDirection = Direction.Up;
			    else
                if (diffY < 0)
					_movingCashDirection = Direction.Down;
                else
					if (_movingCashPos.y > maxY / 2)
					_movingCashDirection = Direction.Down;
				else
					_movingCashDirection = Direction.Up;
			}
            else
            if (diffX < 0)
            {
				// The mirror case for a cash left of the head. When dx is 0 in this branch, it
				// steps sideways by board half. Example: cash (5, 9) and head (5, 3) give dx 0, dy
				// 6, so it steps Right, since column 5 is not past column 7.
				if (CheckCashMovementPossible(tempX, tempY, Direction.Left))
					_movingCashDirection = Direction.Left;
				else
				if (diffY > 0)
					_movingCashDirection = Direction.Up;
				else
				if (diffY < 0)
					_movingCashDirection = Direction.Down;
                else
					if (_movingCashPos.y > maxY / 2)
					_movingCashDirection = Direction.Down;
				else
					_movingCashDirection = Direction.Up;
            }
			else
				if (_movingCashPos.x > maxX / 2)
				_movingCashDirection = Direction.Left;
			else
				_movingCashDirection = Direction.Right;
		}
        else
        {
            // No threat nearby: a random direction. The step is only taken if MoveCash finds the
            // target cell empty.
            int value = Random.Range(1, 5);
            switch (value)
            {
                case 1:
                    _movingCashDirection = Direction.Up;
                    break;
                case 2:
                    _movingCashDirection = Direction.Down;
                    break;
                case 3:
                    _movingCashDirection = Direction.Left;
                    break;
                case 4:
                    _movingCashDirection = Direction.Right;
                    break;
            }
        }
    }

    /// <summary>
    /// Runs once per snake step from UpdateGraphics. It re-aims the cash, then moves it one cell if
    /// that cell is Empty and free of the snake, moving the object and code in the grid and
    /// animating over moveRate. If the target is a Limit and the cash may leave, it tumbles off
    /// under physics and is destroyed after 5 s. Any other target keeps it in place for this step.
    /// </summary>
    private void MoveCash()
    {
        // Also returns when the cell has lost its object, such as after an explosion.
        if (_movingCashPos == null || gameMatrix[_movingCashPos.x, _movingCashPos.y].gameObject == null)
        {
            return;
        }

        ChangeMovingCashDirection();
        int x = _movingCashPos.x, y = _movingCashPos.y;

        switch (_movingCashDirection)
        {
            case Direction.Right:
                x = x + 1;
                break;
            case Direction.Left:
                x = x - 1;
                break;
            case Direction.Up:
                y = y + 1;
                break;
            case Direction.Down:
                y = y - 1;
                break;
        }

        x = Mathf.Clamp(x, 0, maxX);
        y = Mathf.Clamp(y, 0, maxY);

        if (gameMatrix[x, y].code == GameObjectCode.Empty && !CheckSnakePosition(x, y))
        {
            gameMatrix[_movingCashPos.x, _movingCashPos.y].code = GameObjectCode.Empty;
            gameMatrix[x, y].gameObject = gameMatrix[_movingCashPos.x, _movingCashPos.y].gameObject;
            gameMatrix[_movingCashPos.x, _movingCashPos.y].gameObject = null;
            gameMatrix[x, y].code = GameObjectCode.MovingCash;
            _movingCashPos.x = x;
            _movingCashPos.y = y;
            gameMatrix[x, y].gameObject.GetComponent<Follower>().Move(new Vector3(x, 0, y), moveRate);
        }
        else if (gameMatrix[x, y].code == GameObjectCode.Limit && _movingCashCanSuicide)
        {
            gameMatrix[_movingCashPos.x, _movingCashPos.y].code = GameObjectCode.Empty;
            GameObject cashCoin = gameMatrix[_movingCashPos.x, _movingCashPos.y].gameObject;
            Destroy(cashCoin.GetComponent<Follower>());
            Destroy(cashCoin.GetComponent<Animator>());

            Destroy(cashCoin, 5);

            if(_movingCashDirection == Direction.Left)
            {
                cashCoin.transform.forward = Vector3.left;
            }
            else if(_movingCashDirection == Direction.Right)
            {
                cashCoin.transform.forward = Vector3.right;
            }
            else if(_movingCashDirection == Direction.Up)
            {
                cashCoin.transform.forward = Vector3.forward;
            }
            else if(_movingCashDirection == Direction.Down)
            {
                cashCoin.transform.forward = Vector3.back;
            }

            Rigidbody cashRigidBody = cashCoin.GetComponent<Rigidbody>();

            cashRigidBody.isKinematic = false;
            cashRigidBody.constraints = RigidbodyConstraints.None;
            cashRigidBody.angularVelocity = cashCoin.transform.right * UnityEngine.Random.Range(45f, 180f) + 
                cashCoin.transform.up * UnityEngine.Random.Range(-45f, 45f) + cashCoin.transform.forward * UnityEngine.Random.Range(-45f, 45f);
            // Leaves at one cell per step: at moveRate 0.2 that is 5 units per second.
            cashRigidBody.velocity = cashCoin.transform.forward * (1f / moveRate);

            _movingCashPos = null;
            SoundManager.instance.PlayFall();
        }
    }


    /// <summary>
    /// True if an initialized node sits on (x, y). Nodes still bouncing toward the tail are
    /// ignored, so items may spawn under them.
    /// </summary>
    private bool CheckSnakePosition(int x, int y)
    {
        foreach (Snake.SnakeNode node in _theSnake.GetNodes())
        {
            if (node.initialized && node.position.x == x && node.position.y == y)
                return true;
        }
        return false;
    }
    #endregion

    #region ACHIEVEMENTS
    /// <summary>
    /// Only writes a debug log when the head's object name contains the given text.
    /// </summary>
    private void CheckAchievementsOnStart()
    {
        if (_theSnake.GetNode(0).gameObject.name.Contains("The Walrus"))
        {
            Debug.Log("The Walrus Unlocked!");
        }
    }

    private void CheckAchievementsOnSuicide()
    {
        if (_theSnake.GetNode(0).gameObject.name.Contains("Sick Guy"))
        {
            Debug.Log("Sick Guy Unlocked!");
        }
    }

    /// <summary>
    /// Logs when the head is Cthulhu with exactly eight nodes, or Rocky with Baracus as the last
    /// node.
    /// </summary>
    private void CheckAchievementsOnGrab()
    {
        string head = _theSnake.GetNode(0).gameObject.name;
        if (head.Contains("Cthulhu") && _theSnake.NodeCount == 8)
        {
            Debug.Log("Cthulhu Unlocked!");
        }
        else if (head.Contains("Rocky") && _theSnake.GetNode(_theSnake.NodeCount - 1).gameObject.name.Contains("Baracus"))
        {
            Debug.Log("Rocky Unlocked!");
        }
    }

    private void CheckAchievementsOnGameOver()
    {
    }
    #endregion

    #region SWIPE METHODS
    /// <summary>
    /// Performs one step toward direction. If the target cell is enterable, it moves the snake,
    /// resolves the pickup, updates the visuals and checks tutorial position goals, in that order:
    /// CheckConsumable reads the new head cell, and UpdateGraphics must see any node it added. If
    /// the cell is blocked, it records the death cause and crash achievements; the tutorial then
    /// stops and explains, while a normal round starts dying and plays the world's death effect.
    /// Direction.None returns without a step.
    /// </summary>
    private void MoveSnake(Direction direction)
    {
        PositionVector newHeadPosition = new PositionVector(_theSnake.position.x, _theSnake.position.y);
        switch (direction)
        {
            case Direction.Up:
                newHeadPosition.y++;
                break;
            case Direction.Down:
                newHeadPosition.y--;
                break;
            case Direction.Left:
                newHeadPosition.x--;
                break;
            case Direction.Right:
                newHeadPosition.x++;
                break;
            default:
                return;
        }

        if (CanMove(newHeadPosition.x, newHeadPosition.y))
        {
            _theSnake.Move(direction);
            CheckConsumable();
            UpdateGraphics();

            if (_tutorialMode)
            {
                // Phase 5 is the first movement
                if (_tutorialPhase == 5)
                {
                    // Phase 5 ends when the head reaches (7, 3); phases 6 and 7 end when it
                    // reaches column 4 in rows 1 to 3, next to the first food at (4, 3).
                    if (newHeadPosition.x == 7 && newHeadPosition.y == 3)
                    {
                        AdvanceTutorial(6);
                    }
                }
                else if (_tutorialPhase == 6)
                {
                    if (newHeadPosition.x == 4 && (newHeadPosition.y >= 1 && newHeadPosition.y <= 3))
                    {
                        AdvanceTutorial(8);
                    }
                }
                else if (_tutorialPhase == 7)
                {
                    if (newHeadPosition.x == 4 && (newHeadPosition.y >= 1 && newHeadPosition.y <= 3))
                    {
                        AdvanceTutorial(8);
                    }
                }
            }
        }
        else
        {
            // CanMove only refuses Limit, Obstacle and snake cells, so a block that is neither
            // Obstacle nor Limit is a body node, cause 3.
            if (gameMatrix[newHeadPosition.x, newHeadPosition.y].code == GameObjectCode.Obstacle)
            {
                gameMatrix[newHeadPosition.x, newHeadPosition.y].gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                _deathCause = 1;

                if (!tutorialMode)
                {
                    ObstacleType obstacleType = ObstacleType.Tree;
                    
                    // Only the name Rock counts as a rock; every other obstacle is scored as a
                    // tree.
                    if (gameMatrix[newHeadPosition.x, newHeadPosition.y].gameObject.name == "Rock")
                    {
                        obstacleType = ObstacleType.Rock;
                    }

                    foreach (CrashAchievement achievement in crashAchievements)
                    {
                        if (achievement.obstacleType == ObstacleType.Any ||
                            achievement.obstacleType == obstacleType)
                        {
                            if (achievement.quantity < achievement.required)
                            {
                                achievement.quantity++;
                                if (!achievement.incremental && achievement.quantity == achievement.required)
                                {
                                    BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                                }
                            }
                        }
                    }
                }
            }
            else if (gameMatrix[newHeadPosition.x, newHeadPosition.y].code == GameObjectCode.Limit)
            {
                _deathCause = 0;
            }
            else
            {
                _deathCause = 3;
                if (!tutorialMode)
                {
                    foreach (CrashAchievement achievement in crashAchievements)
                    {
                        if (achievement.obstacleType == ObstacleType.Any ||
                            achievement.obstacleType == ObstacleType.Self)
                        {
                            if (achievement.quantity < achievement.required)
                            {
                                achievement.quantity++;
                                if (!achievement.incremental && achievement.quantity == achievement.required)
                                {
                                    BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                                }
                            }
                        }
                    }
                }
            }

            // In the tutorial a crash stops the snake and explains: in phase 6 it opens phase 7,
            // in phase 10 it calls the crash handler 11.
            if (_tutorialMode)
            {
                _nextDirection = Direction.None;
                _queuedDirection = Direction.None;

                if (_tutorialPhase == 6)
                {
                    AdvanceTutorial(7);
                }
                else if (_tutorialPhase == 10)
                {
                    AdvanceTutorial(11);
                }
            }
            else
            {
                // Throws off the head now; Update keeps calling Suicide on each step while
                // _suiciding is set.
                Suicide();

                if (_charArrowGuide)
                {
                    Destroy(_charArrowGuide);
                }

                _suiciding = true;
                GameStateManager.instance.ChangeGameState(GameState.PreGameOver);

                // World 1: hitting an obstacle named Mine waits one step, then stops the dying,
                // blows the snake apart, clears colliders on layer 14 within 1.5 units and ends
                // the round one second later. Other deaths in world 1 only zoom the camera.
                if (PrefsManager.instance.currentWorld == 1)
                {
                    if (_deathCause == 1)
                    {
                        if (gameMatrix[newHeadPosition.x, newHeadPosition.y].gameObject.name.Equals("Mine"))
                        {
                            // Clearing _suiciding stops Update's per-step Suicide, so the
                            // explosion handles the whole snake at once.
                            StartCoroutine(WaitAndInvoke(moveRate, () => {
                                _suiciding = false;
                                _gameOver = true;
                                Invoke("SetGameOver", 1);

                                var colliders = Physics.OverlapSphere(new Vector3(newHeadPosition.x, 0, newHeadPosition.y), 1.5f, 1 << 14);

                                foreach (var collider in colliders)
                                {
                                    Destroy(collider.transform.root.gameObject);

                                    Vector3 position = collider.transform.position;
                                    GameObject effect = Instantiate(PrefabList.instance.GetEffect(2),
                                        position, Quaternion.LookRotation(position - new Vector3(newHeadPosition.x, 0, newHeadPosition.y))) as GameObject;
                                    _toDestroy.Add(effect);
                                }

                                for (int i = _theSnake.NodeCount - 1; i >= 0; i--)
                                {
                                    CharacterController controller = _theSnake.GetNode(i).characterController;
                                    GameObject gameObject = controller.gameObject;
                                    if (gameObject != null)
                                    {
                                        Animator animator = controller.animator;
                                        Follower follower = controller.follower;

                                        Destroy(animator);
                                        Destroy(follower);
                                        Rigidbody rigidBody = controller.rigidbody;

                                        rigidBody.isKinematic = false;
                                        rigidBody.constraints = RigidbodyConstraints.None;
                                        rigidBody.AddExplosionForce(400f, new Vector3(newHeadPosition.x, 0, newHeadPosition.y), 13f);

                                        _toDestroy.Add(gameObject);
                                    }

                                }

                                SoundManager.instance.PlayExplosion();
                                GameObject mainExplosion = Instantiate(PrefabList.instance.GetEffect(0),
                                    new Vector3(newHeadPosition.x, 0, newHeadPosition.y), Quaternion.identity) as GameObject;
                                _toDestroy.Add(mainExplosion);
                                GameObject mainGameObject = gameMatrix[newHeadPosition.x, newHeadPosition.y].gameObject;
                                Destroy(mainGameObject);
                                Camera.main.GetComponent<CameraShaker>().ShakeCamera(0.6f, 0.5f, 25f);
                                Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 2);
                            }));
                        }
                        else
                        {
                            Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 2);
                        }
                    }
                    else
                    {
                        Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 2);
                    }
                }
                else if (PrefsManager.instance.currentWorld == 2)
                {
                    // World 2: an obstacle named Geyser enables every GeyserController in the
                    // scene.
                    if (_deathCause == 1)
                    {
                        if (gameMatrix[newHeadPosition.x, newHeadPosition.y].gameObject.name.Equals("Geyser"))
                        {
                            var geysers = FindObjectsOfType<GeyserController>();

                            foreach (GeyserController geyser in geysers)
                            {
                                geyser.enabled = true;
                            }

                            Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 2);
                        }
                    }
                }
                else
                {
                    // Other worlds zoom only for a fall off the edge.
                    if (_deathCause == 0)
                    {
                        Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs method after time seconds of scaled time; a null method is skipped.
    /// </summary>
    IEnumerator WaitAndInvoke(float time, Action method)
    {
        yield return new WaitForSeconds(time);

        if(method != null)
        {
            method.Invoke();
        }
    }

    /// <summary>
    /// A head may enter a cell that is neither Limit nor Obstacle and not held by an initialized
    /// node, except the nodes the loop leaves out. The loop stops before NodeCount -
    /// UninitializedNodeCount - 1. With five nodes, one of them still bouncing, it checks nodes 0
    /// to 2, so the cell of node 3 can be entered.
    /// </summary>
    private bool CanMove(int x, int y)
    {
        if(gameMatrix[x, y].code == GameObjectCode.Limit || gameMatrix[x, y].code == GameObjectCode.Obstacle)
            return false;

        for(int i = 0; i < _theSnake.NodeCount - _theSnake.UninitializedNodeCount - 1; i++)
        {
            if (_theSnake.GetNode(i).initialized && _theSnake.GetNode(i).position.x == x && _theSnake.GetNode(i).position.y == y)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Pushes the grid state to the scene after each step. The head is sent 0.375 of a cell ahead
    /// of its cell, facing _currentDirection. The moving cash takes its step. Every other node is
    /// sent to its cell, shifted forward by an offset that shrinks along the body. Finally the
    /// guides are placed and tinted, and surplus ones are removed.
    /// </summary>
    private void UpdateGraphics()
    {
        if (_theSnake.NodeCount < 1)
            return;

        Vector3 newPos = new Vector3();

        newPos.x = _theSnake.GetNode(0).position.x;
        newPos.z = _theSnake.GetNode(0).position.y;
        newPos.y = 0f;

        Quaternion newDir;
        switch (_currentDirection)
        {
            case Direction.Up:
                newDir = Quaternion.LookRotation(Vector3.forward);
                break;
            case Direction.Down:
                newDir = Quaternion.LookRotation(Vector3.back);
                break;
            case Direction.Left:
                newDir = Quaternion.LookRotation(Vector3.left);
                break;
            case Direction.Right:
                newDir = Quaternion.LookRotation(Vector3.right);
                break;
            default:
                newDir = Quaternion.LookRotation(Vector3.back);
                break;
        }

        // The head's target leads its cell by 0.375 in the heading; with Direction.None it stays
        // on the cell, facing back.
        switch (_currentDirection)
        {
            case Direction.Up:
                newPos.z = _theSnake.GetNode(0).position.y + 0.375f;
                break;
            case Direction.Down:
                newPos.z = _theSnake.GetNode(0).position.y - 0.375f;
                break;
            case Direction.Left:
                newPos.x = _theSnake.GetNode(0).position.x - 0.375f;
                break;
            case Direction.Right:
                newPos.x = _theSnake.GetNode(0).position.x + 0.375f;
                break;
        }

        // The cash moves after the snake's grid step and pickup, so a cash just eaten is already
        // gone.
        if (_movingCashPos != null)
        {
            MoveCash();
        }

        _theSnake.GetNode(0).characterController.follower.Move(newPos, newDir, moveRate);
        
        for (int i = 1; i < _theSnake.NodeCount; i++)
        {
            Snake.SnakeNode node = _theSnake.GetNode(i);

            if (node.gameObject)
            {
                // The offset along the node's facing is 0.35 * (1 - i / NodeCount). With four
                // nodes, node 1 gets 0.2625 and node 3 gets 0.0875.
                newPos.x = _theSnake.GetNode(i).position.x;
                newPos.z = _theSnake.GetNode(i).position.y;
                newPos.y = 0f;

                // Little offset
                newPos += (_theSnake.GetNode(i).gameObject.transform.forward * Mathf.Lerp(0.35f, 0, (float)i / _theSnake.NodeCount));

                // A bouncing node joins once its rounded position equals its target; until then it
                // is not sent anywhere and keeps bouncing where it is.
                if (!node.initialized)
                {
                    if (Mathf.RoundToInt(node.gameObject.transform.position.x) == Mathf.RoundToInt(newPos.x) &&
                        Mathf.RoundToInt(node.gameObject.transform.position.z) == Mathf.RoundToInt(newPos.z))
                    {
                        node.initialized = true;
                        node.characterController.follower.StopBounce();
                        node.characterController.follower.Move(newPos, moveRate);
                    }
                }
                else
                {
                    node.characterController.follower.Move(newPos, moveRate);
                }
            }
        }

        // The guide colour follows how far moveRate has dropped from its round start:
        // (startMoveRate * 0.85 - moveRate) / minMoveRate. With 0.3 and 0.1, a step of 0.205 reads
        // the gradient at 0.5. Alpha fades from 1 at the head toward 0.25; with four nodes it is
        // 1, 0.81, 0.63 and 0.44.
        Color colorUp = guideColorGradient.Evaluate((startMoveRate * 0.85f - moveRate) / minMoveRate);
        for(int i = 0; i < _guideList.Count && i < _theSnake.NodeCount; i++)
        {
            _guideList[i].transform.position = new Vector3(_theSnake.GetNode(i).position.x, 0, _theSnake.GetNode(i).position.y);
            colorUp.a = Mathf.Lerp(1f, 0.25f, (float)i / _theSnake.NodeCount);
            _guideList[i].color = colorUp;
        }

        // Guides beyond the node count, left after lightning, bombs or dying, are destroyed from
        // the end.
        for(int i = _guideList.Count - 1; i >= _theSnake.NodeCount; i--)
        {
            Destroy(_guideList[i].gameObject);
            _guideList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Rotates dir1 a quarter turn on the board, where Up is +y. A left turn takes Up to Left, Left
    /// to Down, Down to Right and Right to Up; a right turn goes the other way. Any other value,
    /// such as None, gives Down.
    /// </summary>
    private Direction TurnDirection(Direction dir1, bool left)
    {
        switch (dir1)
        {
            case Direction.Left:
                if (left) return Direction.Down;
                else return Direction.Up;
            case Direction.Up:
                if (left) return Direction.Left;
                else return Direction.Right;
            case Direction.Right:
                if (left) return Direction.Up;
                else return Direction.Down;
            case Direction.Down:
                if (left) return Direction.Right;
                else return Direction.Left;
            default:
                return Direction.Down;
        }
    }

    /// <summary>
    /// Like CheckDirection, but also allows keeping the same direction, so only a reversal is
    /// refused and None allows anything. AdvanceTutorial(11) checks against _previousDirection so
    /// the snake is never offered a turn back into itself.
    /// </summary>
    private bool CheckDirectionPermisive(Direction dir1, Direction dir2)
    {
        if (dir1 == dir2)
            return true;

        switch (dir1)
        {
            case Direction.Left:
                if (dir2 == Direction.Up || dir2 == Direction.Down)
                    return true;
                else return false;
            case Direction.Up:
                if (dir2 == Direction.Left || dir2 == Direction.Right)
                    return true;
                else return false;
            case Direction.Right:
                if (dir2 == Direction.Up || dir2 == Direction.Down)
                    return true;
                else return false;
            case Direction.Down:
                if (dir2 == Direction.Left || dir2 == Direction.Right)
                    return true;
                else return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// True only for a perpendicular turn: keeping the heading and reversing are both refused,
    /// while a None heading accepts any direction.
    /// </summary>
    private bool CheckDirection(Direction dir1, Direction dir2)
    {
        switch (dir1)
        {
            case Direction.Left:
                if (dir2 == Direction.Up || dir2 == Direction.Down)
                    return true;
                else return false;
            case Direction.Up:
                if (dir2 == Direction.Left || dir2 == Direction.Right)
                    return true;
                else return false;
            case Direction.Right:
                if (dir2 == Direction.Up || dir2 == Direction.Down)
                    return true;
                else return false;
            case Direction.Down:
                if (dir2 == Direction.Left || dir2 == Direction.Right)
                    return true;
                else return false;
            default:
                return true;
        }
    }
    
    /// <summary>
    /// Throws node 0 off under physics in the heading, at one cell per step (velocity 1 / moveRate)
    /// with a random spin, and registers it in _toDestroy. Nodes still bouncing are thrown off and
    /// deleted too, and the rest are sent to their cells. Update calls it on each step while
    /// _suiciding; once NodeCount is 0, the round is flagged over and SetGameOver runs a second
    /// later.
    /// </summary>
    private void Suicide()
    {
        if (_theSnake.NodeCount > 0)
        {
            CharacterController first = _theSnake.GetNode(0).characterController;
            GameObject firstGO = first.gameObject;
            Animator animator = first.animator;
            Follower follower = first.follower;
            Destroy(animator);
            Destroy(follower);

            // A fall off the edge adds to the fall achievements on every call, so once per step of
            // the dying sequence. Other causes shake the camera and play a hit.
            if (_deathCause == 0)
            {
                SoundManager.instance.PlayFall();

                foreach (FallAchievement achievement in fallAchievements)
                {
                    if (achievement.character == string.Empty ||
                        achievement.character ==
                        PrefsManager.instance.GetSelectedChar())
                    {
                        if (achievement.quantity < achievement.required)
                        {
                            achievement.quantity++;
                            if (!achievement.incremental && achievement.quantity == achievement.required)
                            {
                                BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                            }
                        }
                    }
                }
            }
            else
            {
                Camera.main.GetComponent<CameraShaker>().ShakeCamera(0.5f, 0.15f, 30);
                SoundManager.instance.PlayHit();
            }

            if(_currentDirection == Direction.Left)
            {
                firstGO.transform.forward = Vector3.left;
            }
            else if(_currentDirection == Direction.Right)
            {
                firstGO.transform.forward = Vector3.right;
            }
            else if(_currentDirection == Direction.Up)
            {
                firstGO.transform.forward = Vector3.forward;
            }
            else if(_currentDirection == Direction.Down)
            {
                firstGO.transform.forward = Vector3.back;
            }

            Rigidbody rigidBody = first.rigidbody;
            rigidBody.isKinematic = false;
            rigidBody.constraints = RigidbodyConstraints.None;
            rigidBody.angularVelocity = firstGO.transform.right * UnityEngine.Random.Range(45f, 180f) + 
            firstGO.transform.up * UnityEngine.Random.Range(-45f, 45f) + firstGO.transform.forward * UnityEngine.Random.Range(-45f, 45f);
            rigidBody.velocity = firstGO.transform.forward * (1f / moveRate);
  
            _toDestroy.Add(firstGO);

            // Called after the launch and the _toDestroy registration, both of which use the
            // objects of GetNode(0).
            _theSnake.ShrinkHead();

            _suicideKills++;

            // Walked from the end, so DeleteNode does not shift the nodes still to visit.
            for (int i = _theSnake.NodeCount; i > 0; i--)
            {
                Snake.SnakeNode node = _theSnake.GetNode(i - 1);
                Vector3 position;
                position.x = node.position.x;
                position.z = node.position.y;
                position.y = 0f;

                if (!node.initialized)
                {
                    CharacterController controller = _theSnake.GetNode(i - 1).characterController;

                    // Stop animation when about to fall
                    animator = controller.animator;
                    follower = controller.follower;
                    Destroy(animator);
                    Destroy(follower);

                    // Put the last ones falling too
                    controller.rigidbody.isKinematic = false;
                    controller.rigidbody.constraints = RigidbodyConstraints.None;
                    controller.rigidbody.angularVelocity = controller.transform.right * UnityEngine.Random.Range(45f, 180f) +
                        controller.transform.up * UnityEngine.Random.Range(-45f, 45f) + controller.transform.forward * UnityEngine.Random.Range(-45f, 45f); 
                    controller.rigidbody.velocity = controller.transform.forward * (1f / moveRate);

                    _toDestroy.Add(controller.gameObject);

                    _theSnake.DeleteNode(i - 1);
                }
                else
                {
                    node.characterController.follower.Move(position, moveRate);
                }
            }
        }
        else
        {
            _gameOver = true;
            Invoke("SetGameOver", 1);
        }
    }

    /// <summary>
    /// Ends the round. It stops coroutines and pending Invokes (including further SetGameOver
    /// calls), reports the score and every incremental achievement with progress, sets the
    /// play-style flags, and saves the arrow rate, score and store. It then restores time, switches
    /// to GameOver and resets the camera. Deaths call it through Invoke one second later.
    /// </summary>
    public void SetGameOver()
    {
        StopAllCoroutines();
        CancelInvoke();

        BxAds.GetInstance().GPGReportScore(_points, Common.leaderBoardKey);
        BxAds.GetInstance().SaveEvent("Game", "Score", _points.ToString(), _points.ToString());

        foreach (PickUpCharAchievement achievement in pickUpAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }

        foreach (CrashAchievement achievement in crashAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }

        foreach (FallAchievement achievement in fallAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }

        foreach (ExplodeAchievement achievement in explodeAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }

        foreach (ElectrocuteAchievement achievement in electrocuteAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }

        foreach (GetItemAchievement achievement in getItemAchievements)
        {
            if(achievement.incremental && achievement.quantity > 0)
            {
                BxAds.GetInstance().GPUnlockIncrementalAchievement(achievement.achievementKey, achievement.quantity);
            }
        }
		
        // The dodge and ignore flags need more than 3 spawns (more than 5 for coins) and under a
        // fifth picked up. Five lightning spawned with 0 grabbed sets LightningDodge; five with 1
        // grabbed (0.2) does not.
        if(itemSpawnCount[0] > 3 && (float)itemGrabbedCount[0] / itemSpawnCount[0] < 0.2f)
        {
            _tutorialFlags |= TutorialFlags.LightningDodge;
        }
		
        if(itemSpawnCount[1] > 3 && (float)itemGrabbedCount[1] / itemSpawnCount[1] < 0.2f)
        {
            _tutorialFlags |= TutorialFlags.IceDodge;
        }
		
        if(itemSpawnCount[2] > 3 && (float)itemGrabbedCount[2] / itemSpawnCount[2] < 0.2f)
        {
            _tutorialFlags |= TutorialFlags.MovingCashIgnore;
        }

        if(itemSpawnCount[3] > 5 && (float)itemGrabbedCount[3] / itemSpawnCount[3] < 0.2f)
        {
            _tutorialFlags |= TutorialFlags.CashIgnore;
        }

        PrefsManager.instance.SetCharArrowTime(_charArrowGuideRate);
        PrefsManager.instance.ReportScore(_points, _tutorialFlags);
        SnakeStore.instance.Save();
        Time.timeScale = 1;
        GameStateManager.instance.ChangeGameState(GameState.GameOver);
        Camera.main.GetComponent<CameraAnimator>().ResetCamera(2);

        if (_charArrowGuide)
        {
            Destroy(_charArrowGuide);
        }
    }

    /// <summary>
    /// Explodes the bomb at (x, y) if the cell still holds one. Every node in the 3 by 3 area is
    /// destroyed and pays a coin, and a hit on the head ends the round. Other items in the area are
    /// destroyed, and food respawns 0.8 s later. A neighbouring bomb is only flagged, so Update
    /// explodes it on a later frame.
    /// </summary>
    public void OnBombExplosion(int x, int y)
    {
        if (gameMatrix[x, y].code == GameObjectCode.Bomb)
        {
            gameMatrix[x, y].code = GameObjectCode.Empty;
            SoundManager.instance.PlayExplosion();
            GameObject mainExplosion = Instantiate(PrefabList.instance.GetEffect(0),
                    new Vector3(x, 0, y), Quaternion.identity) as GameObject;
            _toDestroy.Add(mainExplosion);
            // Destroy takes effect at the end of the frame, so mainBomb's position is still
            // readable for the popup below.
            GameObject mainBomb = gameMatrix[x, y].gameObject;
            Destroy(mainBomb);
            
            Camera.main.GetComponent<CameraShaker>().ShakeCamera(0.6f, 0.5f, 25f);

            int snakeHits = 0;

            // From the tail down, so DeleteNode does not shift indices still to visit.
            for (int i = _theSnake.NodeCount - 1; i >= 0; i--)
            {
                Snake.SnakeNode node = _theSnake.GetNode(i);

                // Hit when both axes are within 1: a node at (x + 1, y - 1) is hit, one at (x + 2,
                // y) is not.
                if (node.position.x <= x + 1 && node.position.x >= x - 1 && node.position.y <= y + 1 && node.position.y >= y - 1)
                {
                    if (i == 0)
                    {
                        _tutorialFlags |= TutorialFlags.BombDeath;
                        _gameOver = true;
                        
                        if (_charArrowGuide)
                        {
                            Destroy(_charArrowGuide);
                        }

                        GameStateManager.instance.ChangeGameState(GameState.PreGameOver);

                        Invoke("SetGameOver", 1);
                        if (PrefsManager.instance.currentWorld == 1)
                        {
                            Camera.main.GetComponent<CameraAnimator>().ZoomSize(11, 1.0f);
                        }
                    }
                    GameObject effect = Instantiate(PrefabList.instance.GetEffect(2),
                        node.gameObject.transform.position, Quaternion.LookRotation(node.gameObject.transform.position - mainExplosion.transform.position)) as GameObject;
                    _toDestroy.Add(effect);

                    GameObject cashCoin = Instantiate(PrefabList.instance.GetCoin(2),
                        node.gameObject.transform.position, Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f)) as GameObject;
                    cashCoin.GetComponent<MoveAndGiveCash>().VuelaFelizHijoMio(new Vector3(-3.37f, 9.5f, 5.4f), UnityEngine.Random.Range(0.5f, 1.5f), 0.5f, 1);

                    foreach (ExplodeAchievement achievement in explodeAchievements)
                    {
                        if (achievement.character == string.Empty ||
                            achievement.character ==
                            node.gameObject.name)
                        {
                            if (achievement.quantity < achievement.required)
                            {
                                achievement.quantity++;
                                if (!achievement.incremental && achievement.quantity == achievement.required)
                                {
                                    BxAds.GetInstance().GPUnlockAchievement(achievement.achievementKey);
                                }
                            }
                        }
                    }

                    Destroy(node.gameObject);

                    _theSnake.DeleteNode(i);

                    snakeHits++;

                    _bombKills++;
                }
            }

            if (snakeHits > 0)
            {
                GameObject coinPopup = Instantiate(PrefabList.instance.GetEffect(6), mainBomb.transform.position, Quaternion.identity) as GameObject;
                // n0 formats the count with group separators and no decimals, e.g. $12.
                coinPopup.GetComponent<TextFadeEffect>().ShowText("$" + snakeHits.ToString("n0"), 1f, 2f, Vector3.up * 2, true);

                // Nine or more nodes in one blast unlock a dedicated achievement.
                if (snakeHits >= 9)
                {
                    BxAds.GetInstance().GPUnlockAchievement(Common.achivementBombx9Id);
                }

                // After a head hit, the remaining nodes are thrown with explosion force 400 in
                // radius 13; otherwise nodes still bouncing are marked initialized and stop
                // bouncing.
                if (_gameOver)
                {
                    for (int i = _theSnake.NodeCount - 1; i >= 0; i--)
                    {
                        CharacterController controller = _theSnake.GetNode(i).characterController;

                        if (controller != null)
                        {
                            Animator animator = controller.animator;
                            Follower follower = controller.follower;
                            Destroy(animator);
                            Destroy(follower);
                            Rigidbody rigidBody = controller.rigidbody;
                            rigidBody.isKinematic = false;
                            rigidBody.constraints = RigidbodyConstraints.None;
                            rigidBody.AddExplosionForce(400f, new Vector3(x, 0f, y), 13f);
                            _toDestroy.Add(controller.gameObject);
                        }
                    }
                }
                else
                {
                    for (int i = _theSnake.NodeCount - 1; i >= 0; i--)
                    {
                        Snake.SnakeNode node = _theSnake.GetNode(i);

                        if (!node.initialized)
                        {
                            node.initialized = true;
                            node.characterController.follower.StopBounce();
                        }
                    }
                }
            }

            // Neighbouring cells within columns and rows 1 to 14; Empty, Limit and Obstacle cells
            // are left as they are.
            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j = y - 1; j <= y + 1; j++)
                {
                    if (i < maxX && i > 0 && j < maxY && j > 0)
                    {
                        if (i != x || j != y)
                        {
                            if (gameMatrix[i, j].code != GameObjectCode.Empty && gameMatrix[i, j].code != GameObjectCode.Limit && gameMatrix[i, j].code != GameObjectCode.Obstacle)
                            {
                                if (gameMatrix[i, j].code == GameObjectCode.Food)
                                {
                                    // Invoke counts scaled time, so the respawn waits during a
                                    // pause.
                                    Invoke("SpawnFood", 0.8f);
                                }
                                else if (gameMatrix[i, j].code == GameObjectCode.Bomb)
                                {
                                    // A chained bomb is not destroyed here; flagging it lets the
                                    // Update scan call OnBombExplosion for it with its own blast.
                                    gameMatrix[i, j].gameObject.GetComponent<BombController>().exploded = true;
                                    continue;
                                }
                                else if (gameMatrix[i, j].code == GameObjectCode.MovingCash)
                                {
                                    _movingCashPos = null;
                                }

                                Destroy(gameMatrix[i, j].gameObject);
                                gameMatrix[i, j].gameObject = null;
                                gameMatrix[i, j].code = GameObjectCode.Empty;
                                Vector3 position = new Vector3(i, 0, j);
                                GameObject effect = Instantiate(PrefabList.instance.GetEffect(2),
                                    position, Quaternion.LookRotation(position - new Vector3(x, 0, y))) as GameObject;
                                _toDestroy.Add(effect);
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region INGAME TOUCH
    /// <summary>
    /// Turns a touch on the board into a turn relative to the head. While heading Up or Down, only
    /// the sideways offset counts and it must be at least 0.5 units; while heading Left or Right,
    /// only the forward offset counts. Example: heading Up with the touch 2 units right and 5 ahead
    /// gives Right. With no heading, the larger axis is tried first, and the other one if TrySwipe
    /// refuses.
    /// </summary>
    private void OnInGameTouch(Vector3 touchPosition)
    {
        if (_gameOver || _suiciding)
            return;

        Vector3 dir = touchPosition - _theSnake.GetNode(0).horizontalPosition;
        dir.y = 0;

        // A pending turn counts as the heading, so a second touch is judged against it.
        Direction direction = (_currentDirection == _nextDirection) ? _currentDirection : _nextDirection;

        switch (direction)
        {
            case Direction.Up:
                if(Mathf.Abs(dir.x) >= 0.5f)
                {
                    if(dir.x >= 0)
                    {
                        OnSwipe(Direction.Right);
                    }
                    else
                    {
                        OnSwipe(Direction.Left);
                    }
                }
                break;
            case Direction.Down:
                if(Mathf.Abs(dir.x) >= 0.5f)
                {
                    if(dir.x >= 0)
                    {
                        OnSwipe(Direction.Right);
                    }
                    else
                    {
                        OnSwipe(Direction.Left);
                    }
                }
                break;
            case Direction.Left:
                if(Mathf.Abs(dir.z) >= 0.5f)
                {
                    if(dir.z >= 0)
                    {
                        OnSwipe(Direction.Up);
                    }
                    else
                    {
                        OnSwipe(Direction.Down);
                    }
                }
                break;
            case Direction.Right:
                if(Mathf.Abs(dir.z) >= 0.5f)
                {
                    if(dir.z >= 0)
                    {
                        OnSwipe(Direction.Up);
                    }
                    else
                    {
                        OnSwipe(Direction.Down);
                    }
                }
                break;
            case Direction.None:
                bool swiped = false;

                if(Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
                {
                    if(dir.x >= 0)
                    {
                        swiped = TrySwipe(Direction.Right);
                    }
                    else
                    {
                        swiped = TrySwipe(Direction.Left);
                    }

                    if(!swiped)
                    {
                        if(dir.z >= 0)
                        {
                            swiped = TrySwipe(Direction.Up);
                        }
                        else
                        {
                            swiped = TrySwipe(Direction.Down);
                        }
                    }
                }
                else
                {
                    if(dir.z >= 0)
                    {
                        swiped = TrySwipe(Direction.Up);
                    }
                    else
                    {
                        swiped = TrySwipe(Direction.Down);
                    }

                    if(!swiped)
                    {
                        if(dir.x >= 0)
                        {
                            swiped = TrySwipe(Direction.Right);
                        }
                        else
                        {
                            swiped = TrySwipe(Direction.Left);
                        }
                    }
                }
                break;
        }
    }
    #endregion

    #region ON SWIPE METHODS
    /// <summary>
    /// Applies a direction input and returns whether it was taken. In the tutorial each phase first
    /// lets through only its listed directions; accepting one in phases 7, 8 and 11 to 20 also
    /// unfreezes time. During the countdown outside the tutorial it only turns the head in place.
    /// Otherwise a perpendicular turn goes to _nextDirection, or to _queuedDirection when a turn is
    /// already pending, and TurnLeft or TurnRight rotate that same direction.
    /// </summary>
    public bool TrySwipe(Direction direction)
    {
        bool hasSwiped = false;

        if (_tutorialMode)
        {
            if (_initializing)
            {
                return hasSwiped;
            }

            // Phase 5 accepts only Down and hides the hint; the turn itself is handled by the
            // normal code below.
            if (_tutorialPhase == 5)
            {
                if (direction == Direction.Down)
                {
                    _tutorialAnimator.Hide();

                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        GUIManager.instance.HideMessage();
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 6)
            {
                if (direction != Direction.Left)
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 7)
            {
                if (direction == Direction.Left)
                {
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;

                    _tutorialAnimator.Hide();
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 8)
            {
                if (direction == Direction.Up)
                {
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;


                    _tutorialAnimator.Hide();

                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 10)
            {

            }
            else if (_tutorialPhase == 11)
            {
                // Each crash-recovery phase from 11 to 20 accepts the directions
                // AdvanceTutorial(11) found open, then returns to phase 10. Setting currentTime to
                // moveRate makes the next Update step at once.
                if (direction == Direction.Left)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 12)
            {
                if (direction == Direction.Right)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 13)
            {
                if (direction == Direction.Up)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 14)
            {
                if (direction == Direction.Down)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 15)
            {
                if (direction == Direction.Left || direction == Direction.Right)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 16)
            {
                if (direction == Direction.Up || direction == Direction.Down)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 17)
            {
                if (direction == Direction.Up || direction == Direction.Left)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 18)
            {
                if (direction == Direction.Left || direction == Direction.Down)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 19)
            {
                if (direction == Direction.Up || direction == Direction.Right)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else if (_tutorialPhase == 20)
            {
                if (direction == Direction.Right || direction == Direction.Down)
                {
                    _tutorialPhase = 10;
                    Time.timeScale = 1;
                    GUIManager.instance.tutorialPause.timeScale = 1;
                    currentTime = moveRate;


                    _tutorialAnimator.Hide();
                    if (PrefsManager.instance.GetControl() == 4)
                    {
                        DPADController.inputEnabled = true;
                    }
                }
                else
                {
                    return hasSwiped;
                }
            }
            else
            {
                return hasSwiped;
            }
        }

        // Countdown outside the tutorial: Up is refused because the two body nodes lie on the
        // cells above the head (startPosition y + 1 and y + 2). The head is turned in place to
        // show the choice.
        if(_initializing && !_tutorialMode)
        {
            if(direction != Direction.TurnLeft && direction != Direction.TurnRight && direction != Direction.None && direction != Direction.Up)
            {
                if (_nextDirection != direction)
                {
                    _nextDirection = direction;
                    switch (_nextDirection)
                    {
                        case Direction.Up:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.forward), moveRate);
                            break;
                        case Direction.Down:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.back), moveRate);
                            break;
                        case Direction.Left:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.left), moveRate);
                            break;
                        case Direction.Right:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.right), moveRate);
                            break;
                    }

                    SoundManager.instance.PlayTurning();

                    hasSwiped = true;
                }
            }
            else if (direction == Direction.TurnLeft)
            {
                // Relative turns during the countdown rotate the pending direction, again refusing
                // a result of Up, and they do not report a swipe.
                Direction turned = TurnDirection(_nextDirection, true);

                if (turned != Direction.Up)
                {
                    _nextDirection = turned;
                    switch (_nextDirection)
                    {
                        case Direction.Up:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.forward), moveRate);
                            break;
                        case Direction.Down:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.back), moveRate);
                            break;
                        case Direction.Left:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.left), moveRate);
                            break;
                        case Direction.Right:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.right), moveRate);
                            break;
                    }

                    SoundManager.instance.PlayTurning();
                }
            }
            else if (direction == Direction.TurnRight)
            {
                Direction turned = TurnDirection(_nextDirection, false);

                if (turned != Direction.Up)
                {
                    _nextDirection = turned;
                    switch (_nextDirection)
                    {
                        case Direction.Up:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.forward), moveRate);
                            break;
                        case Direction.Down:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.back), moveRate);
                            break;
                        case Direction.Left:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.left), moveRate);
                            break;
                        case Direction.Right:
                            _theSnake.GetNode(0).characterController.follower.Move(_theSnake.GetNode(0).gameObject.transform.position, Quaternion.LookRotation(Vector3.right), moveRate);
                            break;
                    }

                    SoundManager.instance.PlayTurning();
                }
            }
        }
        else
        {
            if (direction != Direction.TurnLeft && direction != Direction.TurnRight && direction != Direction.None)
            {
                // With no pending turn, the new direction must be perpendicular to the current
                // one. Example: heading Up, Left is taken as next; a following Down is checked
                // against Left and queued.
                if (_currentDirection == _nextDirection)
                {
                    if (CheckDirection(_currentDirection, direction))
                    {
                        if (_nextDirection != direction)
                        {
                            SoundManager.instance.PlayTurning();
                            _nextDirection = direction;
                            hasSwiped = true;
                        }

                    }

                }
                else
                {
                    if (CheckDirection(_nextDirection, direction))
                    {
                        if (_queuedDirection != direction)
                        {
                            SoundManager.instance.PlayTurning();
                            _queuedDirection = direction;
                            hasSwiped = true;
                        }

                    }
                }
            }
            else if (direction == Direction.TurnLeft)
            {
                // Relative turns skip the perpendicular check, since TurnDirection of a real
                // heading is always perpendicular to it.
                if (_currentDirection == _nextDirection)
                {
                    _nextDirection = TurnDirection(_currentDirection, true);
                    hasSwiped = true;
                    SoundManager.instance.PlayTurning();
                }
                else
                {
                    _queuedDirection = TurnDirection(_nextDirection, true);
                    hasSwiped = true;
                    SoundManager.instance.PlayTurning();
                }
            }
            else if (direction == Direction.TurnRight)
            {
                if (_currentDirection == _nextDirection)
                {
                    _nextDirection = TurnDirection(_currentDirection, false);
                    hasSwiped = true;
                    SoundManager.instance.PlayTurning();
                }
                else
                {
                    _queuedDirection = TurnDirection(_nextDirection, false);
                    hasSwiped = true;
                    SoundManager.instance.PlayTurning();
                }
            }
        }

        return hasSwiped;
    }

    /// <summary>
    /// Event adapter that discards TrySwipe's result.
    /// </summary>
    private void OnSwipe(Direction direction)
    {
        TrySwipe(direction);
    }
    #endregion

    #region COUNTDOWN
    /// <summary>
    /// Shows seconds down to 0, one value per 1 / scale seconds of unscaled time, then passes -1.
    /// Time only counts while the state is InGame, so a pause holds the count. With 3 and 2 it
    /// shows 3, 2, 1, 0 over 2 s. With setTimeScale it restores normal time at the end. On the
    /// tutorial's first run it then opens the intro message, whose close starts AdvanceTutorial(1).
    /// </summary>
    private IEnumerator CountDownCoroutine(int seconds, float scale, bool setTimeScale)
    {
        float elapsed = 0;
        int current = seconds;
        Direction prevDirection = _nextDirection;

        while(current >= 0)
        {
            _ingameUI.UpdateCountdown(current);
            current--;

            while(elapsed < (1f/scale))
            {
                if(GameStateManager.instance.state == GameState.InGame)
                {
                    elapsed += Time.unscaledDeltaTime;
                }

                yield return null;
            }

            elapsed = 0;
        }

        _ingameUI.UpdateCountdown(-1);

        if(setTimeScale)
        {
            Time.timeScale = 1;
        }

        if (_tutorialMode && _tutorialPhase == 0)
        {
            GUIManager.instance.ShowMessage("tutorialMessageIntro", () => { AdvanceTutorial(1); }, 0, true);
            _tutorialAnimator.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Stops the stored countdown, if one was started.
    /// </summary>
    private void StopCountdown()
    {
        if(countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }
    }
    #endregion

    #region TUTORIAL
    /// <summary>
    /// Moves the tutorial to phase by chaining camera moves and messages through callbacks, so the
    /// change to _tutorialPhase often happens later, when the last callback runs. Phases 1 to 4
    /// present the leader and the food, 5 to 8 teach the first turns, and 10, 12 and 13 follow the
    /// next pickups; 11 handles a crash in free play. With control scheme 4 it also sets which
    /// D-pad buttons are enabled for the phase.
    /// </summary>
    private void AdvanceTutorial(int phase)
    {
        if (phase == 1)
        {
            Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3, 1, () =>
            {
                GameObject arrow = Instantiate(PrefabList.instance.GetEffect(5),
                    _theSnake.GetNode(0).gameObject.transform.position + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
                GUIManager.instance.ShowMessage("tutorialMessageLeader", () => { Destroy(arrow); AdvanceTutorial(2); }, 0, true);
            });
        }
        else if (phase == 2)
        {
            Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () => { AdvanceTutorial(3); });
        }
        else if (phase == 3)
        {
            Camera.main.GetComponent<CameraAnimator>().FocusTarget(_foodPosition, 3, 1, () 
            => 
            {
                GameObject arrow = Instantiate(PrefabList.instance.GetEffect(5), _foodPosition + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
                GUIManager.instance.ShowMessage("tutorialMessageGoal", () => { Destroy(arrow); AdvanceTutorial(4); }, 0, true);
            });
        }
        else if (phase == 4)
        {
            Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () => { AdvanceTutorial(5); } );
        }
        else if (phase == 5)
        {
            // Control scheme 4 sets phase 5 at once and enables only Down; other schemes wait
            // until the message is closed.
            if (PrefsManager.instance.GetControl() == 4)
            {
                _tutorialAnimator.Show(false, false, false, true);

                if (PrefsManager.instance.GetControl() == 4)
                {
                    DPADController.rightEnabled = false;
                    DPADController.leftEnabled = false;
                    DPADController.upEnabled = false;
                    DPADController.downEnabled = true;

                    DPADController dpad = FindObjectOfType<DPADController>();

                    if (dpad != null)
                    {
                        dpad.ResetButtanGraphic();
                    }
                }

                _tutorialPhase = 5;
                GUIManager.instance.ShowMessage("tutorialMessageMovementPad", null, 
                    -3.5f * 0.5f, false);
            }
            else
            {
                GUIManager.instance.ShowMessage("tutorialMessageMovement", () => { _tutorialPhase = 5; _tutorialAnimator.Show(false, false, false, true);  }, 0, true);
            }
        }
        else if (phase == 6)
        {
            if (PrefsManager.instance.GetControl() == 4)
            {
                DPADController dpad = FindObjectOfType<DPADController>();

                if (dpad != null)
                {
                    dpad.UpdateButtan(Direction.Down);
                }

                DPADController.rightEnabled = false;
                DPADController.leftEnabled = true;
                DPADController.upEnabled = false;
                DPADController.downEnabled = false;
            } 
            
            _tutorialPhase = 6;
        }
        else if (phase == 7)
        {
            // Freezes half a step after the crash, focuses the head and explains. Only after the
            // camera returns does it set phase 7 and show the Left hint.
            StartCoroutine(SetTimeScaleZero(moveRate * 0.5f, () =>     
            {    
                Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3, 0.5f, () => 
                { 
                    GUIManager.instance.ShowMessage("tutorialMessageFalling", () => 
                    {         
                        Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () => 
                        {
                            if (PrefsManager.instance.GetControl() == 4)
                            {

                                DPADController dpad = FindObjectOfType<DPADController>();

                                if (dpad != null)
                                {
                                    dpad.UpdateButtan(Direction.Down);
                                }

                                DPADController.rightEnabled = false;
                                DPADController.leftEnabled = true;
                                DPADController.upEnabled = false;
                                DPADController.downEnabled = false;


                                
                            }

                            _tutorialPhase = 7;
                            _tutorialAnimator.Show(true, false, false, false); 
                        } ); 
                        
                    }, 0, true); 
                } ); 
            }));

            
        }
        else if (phase == 8)
        {
            // Phase 8 is only set after the freeze, so TrySwipe refuses input until then.
            _tutorialAnimator.Show(false, false, true, false);
            StartCoroutine(SetTimeScaleZero(moveRate * 0.5f, () =>      
            {
                _tutorialPhase = 8;

                if (PrefsManager.instance.GetControl() == 4)
                {
                    DPADController dpad = FindObjectOfType<DPADController>();

                    if (dpad != null)
                    {
                        dpad.UpdateButtan(Direction.Left);
                    }

                    DPADController.rightEnabled = false;
                    DPADController.leftEnabled = false;
                    DPADController.upEnabled = true;
                    DPADController.downEnabled = false;
                }
            })); 
        }
        else if (phase == 10)
        {
            // Set at once, so SpawnFood, called right after this by CheckConsumable, places the
            // second food at (3, 8).
            _tutorialPhase = 10;
            StartCoroutine(SetTimeScaleZero(moveRate * 0.5f, () =>     
            {    
                Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3.75f, 0.5f, () => 
                { 
                    GUIManager.instance.ShowMessage("tutorialMessageGrabSecond", () => 
                    {         
                        Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () => 
                        {
                            if (PrefsManager.instance.GetControl() == 4)
                            {
                                DPADController.rightEnabled = true;
                                DPADController.leftEnabled = true;
                                DPADController.upEnabled = true;
                                DPADController.downEnabled = true;
                            }

                            _charArrowGuide = Instantiate(PrefabList.instance.GetEffect(5), 
                                _foodPosition + Vector3.up * 1.5f, Quaternion.identity) as GameObject;

                            // While the tutorial pause screen is open, Time.timeScale is left at 0
                            // and only the pause's own scale is restored.
                            if (GUIManager.instance.isTutorialPauseActive)
                            {
                                GUIManager.instance.tutorialPause.timeScale = 1;
                            }
                            else
                            {
                                Time.timeScale = 1;
                                GUIManager.instance.tutorialPause.timeScale = 1;
                            }
                        } ); 
                    }, 0, true); 
                } ); 
            }));

            
        }
        else if (phase == 11)
        {
            // After a crash in free play: picks the message by _deathCause, then finds which
            // directions lead to an enterable cell without reversing _previousDirection. Pairs of
            // open directions map to phases 15 to 20 and single ones to 11 to 14, tried in that
            // order. With no direction open, the snake dies as in a normal round.
            StartCoroutine(SetTimeScaleZero(moveRate * 0.5f, () =>
            {
                string tutoMsg = String.Empty;


                if (_deathCause == 1)
                {
                    tutoMsg = "tutorialMessageCrashing";
                }
                else if (_deathCause == 0)
                {
                    tutoMsg = "tutorialMessageFalling";
                }
                else if (_deathCause == 3)
                {
                    tutoMsg = "tutorialMessageCrashingSelf";
                }

                Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3, 0.5f, ()
                => {
                    GUIManager.instance.ShowMessage(tutoMsg, () =>
                    {
                        Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () =>
                        {
                            bool up = false;
                            // Can Go up?
                            if (CheckDirectionPermisive(_previousDirection, Direction.Up) && 
                                CanMove(_theSnake.position.x, _theSnake.position.y + 1))
                            {
                                up = true;
                            }

                            bool down = false;
                            // Can Go down?
                            if (CheckDirectionPermisive(_previousDirection, Direction.Down) &&
                                CanMove(_theSnake.position.x, _theSnake.position.y - 1))
                            {
                                down = true;
                            }

                            bool left = false;
                            // Can Go left?
                            if (CheckDirectionPermisive(_previousDirection, Direction.Left) &&
                                CanMove(_theSnake.position.x - 1, _theSnake.position.y))
                            {
                                left = true;
                            }

                            bool right = false;
                            // Can Go right?
                            if (CheckDirectionPermisive(_previousDirection, Direction.Right) &&
                                CanMove(_theSnake.position.x + 1, _theSnake.position.y))
                            {
                                right = true;
                            }

                            // Pairs are checked before single directions, left-right first, so
                            // three open directions take the first matching pair; left, right and
                            // up give 15.
                            if (left && right)
                            {
                                _tutorialPhase = 15;
                                
                            }
                            else if (up && down)
                            {
                                _tutorialPhase = 16;

                            }
                            else if (left && up)
                            {
                                _tutorialPhase = 17;

                            }
                            else if (left && down)
                            {
                                _tutorialPhase = 18;

                            }
                            else if (right && up)
                            {
                                _tutorialPhase = 19;

                            }
                            else if (right && down)
                            {
                                _tutorialPhase = 20;
                            }
                            
                            else if (left)
                            {
                                _tutorialPhase = 11;
                            }
                            else if (right)
                            {
                                _tutorialPhase = 12;
                            }
                            else if (up)
                            {
                                _tutorialPhase = 13;
                            }
                            else if (down)
                            {
                                _tutorialPhase = 14;
                            }
                            else
                            {
                                Suicide();
                                
                                if (_charArrowGuide)
                                {
                                    Destroy(_charArrowGuide);
                                }
                                
                                _suiciding = true;

                                GameStateManager.instance.ChangeGameState(GameState.PreGameOver);

                                if (PrefsManager.instance.GetControl() == 4)
                                {
                                    DPADController dpad = FindObjectOfType<DPADController>();

                                    if (dpad != null)
                                    {
                                        dpad.UpdateButtan(Direction.None);
                                    }


                                    DPADController.downEnabled = true;
                                    DPADController.upEnabled = true;
                                    DPADController.leftEnabled = true;
                                    DPADController.rightEnabled = true;
                                }

                                return;
                            }

                            if (PrefsManager.instance.GetControl() == 4)
                            {
                                DPADController dpad = FindObjectOfType<DPADController>();

                                if (dpad != null)
                                {
                                    dpad.UpdateButtan(Direction.None);
                                }
                                DPADController.downEnabled = down;
                                DPADController.upEnabled = up;
                                DPADController.leftEnabled = left;
                                DPADController.rightEnabled = right;
                            }


                            _tutorialAnimator.Show(left, right, up, down);
                        });
                    }, 0, true);
                });
            })); 
        }
        else if (phase == 12)
        {

            // Back to phase 10; the freeze comes through Invoke half a step later, while the
            // camera has already started moving.
            _tutorialPhase = 10;
            Invoke("SetTimeScaleZero", moveRate * 0.5f);

            Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3.75f, 0.5f, () =>
            {
                GUIManager.instance.ShowMessage("tutorialMessageGrabThird", () =>
                {
                    Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () =>
                    {
                        if (GUIManager.instance.isTutorialPauseActive)
                        {
                            GUIManager.instance.tutorialPause.timeScale = 1;
                        }
                        else
                        {
                            Time.timeScale = 1;
                            GUIManager.instance.tutorialPause.timeScale = 1;
                        }
                    });
                }, 0, true);
            });
        }
        else if(phase == 13)
        {
            // 99 matches no branch in TrySwipe, so input is refused until the closing callback
            // clears _tutorialMode.
            _tutorialPhase = 99;
            Invoke("SetTimeScaleZero", moveRate * 0.5f);

            Camera.main.GetComponent<CameraAnimator>().FocusTarget(_theSnake.GetNode(0).gameObject.transform, 3.75f, 0.5f, () =>
            {
                GUIManager.instance.ShowMessage("tutorialMessageFinished", () =>
                {
                    Camera.main.GetComponent<CameraAnimator>().SetGameCamera(1, () =>
                    {
                        HUDController hud = FindObjectOfType<HUDController>();

                        if (hud != null)
                        {
                            hud.pauseEnabled = true;
                        }

                        // The round now continues as a normal one: foods earn charges and the
                        // running spawn routines start using them. objectChargesPerCollection
                        // stays at a third, so with the scene's 1 each food adds 0.33 and an item
                        // needs four foods.
                        _tutorialMode = false;
                        _charArrowGuide = Instantiate(PrefabList.instance.GetEffect(5),
                             _foodPosition + Vector3.up * 1.5f, Quaternion.identity) as GameObject;

                        Destroy(_tutorialAnimator.gameObject);

                        if (GUIManager.instance.isTutorialPauseActive)
                        {
                            GUIManager.instance.tutorialPause.timeScale = 1;
                        }
                        else
                        {
                            Time.timeScale = 1;
                            GUIManager.instance.tutorialPause.timeScale = 1;
                        }
                    });
                }, 0, true);
            });
        }
    }
    #endregion

    #region STATE MANAGEMENT
    /// <summary>
    /// Maps global state changes onto the round. Entering InGame from any state but Paused or
    /// Tutorial starts a fresh round. Resuming from Paused with a direction set reruns the
    /// countdown and restores time only when it ends, while resuming from Tutorial restores time at
    /// once. Paused and Tutorial freeze time, MainMenu and WorldSelection rebuild the field, and
    /// GameOver restores time.
    /// </summary>
    private void OnGameStateChanged(GameState prevState, GameState newState, Action callback = null)
    {
        gameStateInitialized = true;
        if (newState == GameState.InGame)
        {
            _ingameUI.gameObject.SetActive(true);
            
            if (prevState != GameState.Paused && prevState != GameState.Tutorial)
            {
                Camera.main.GetComponent<CameraAnimator>().SetGameCamera(2);
                Time.timeScale = 1;
                ClearField();
                InitGame();
                
            }
            else if (_nextDirection != Direction.None)
            {
                if (prevState == GameState.Paused)
                {
                    if (countDownCoroutine != null)
                    {
                        StopCoroutine(countDownCoroutine);
                    }

                    countDownCoroutine = StartCoroutine(CountDownCoroutine(3, 2f, true));
                }
                else
                {
                    Time.timeScale = 1;
                }
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        else if (newState == GameState.Paused || newState == GameState.Tutorial)
        {
            // During the opening countdown it is left running; it only counts while the state is
            // InGame, so it simply waits.
            if (!_initializing)
            {
                if (countDownCoroutine != null)
                {
                    StopCoroutine(countDownCoroutine);
                }
            }
            
            Time.timeScale = 0f;
        }
        else if (newState == GameState.MainMenu || newState == GameState.WorldSelection)
        {
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
            }
            Time.timeScale = 1;
            // Clears the field and builds the next snake now; the _clear guard then skips
            // ClearField when the next round starts, and InitGame uses this snake.
            ClearField();
        }
        else if (newState == GameState.GameOver)
        {
            // Back from Options opened on the game over screen: the panels shown again wait on
            // scaled time, which the pause stopped.
            Time.timeScale = 1;
        }
    }
    #endregion
}
