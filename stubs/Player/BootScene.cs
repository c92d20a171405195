// Stand-in for the Unity player: scene 1, "Boot". It holds the DontDestroyOnLoad object, whose persistent
// prefab carries what the game keeps across scenes: the state, settings and sound managers, the prefab
// registry and the GUI (its camera, the ten screens in GUIType order, the windows and the money display).
// Every button is a collider named after its handler, in a cell of its own, so a tap reaches one button.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class BootScene
    {
        // The pads raycast only their own layer through the GUI camera.
        private const int DirectionButtonsLayer = 9;
        private const int DPadLayer = 10;
        // The carousel raycasts the characters' colliders, which keep the prefabs' Default layer.
        private const int CharacterLayer = 0;

        // The GUI camera sees x in -5.6..5.6 and y in -10..10 around the GUI's origin. Buttons take cells
        // of this grid in turn; the rows and blocks below are kept for buttons the code itself moves.
        private static readonly float[] Columns = { -4.5f, -3f, -1.5f, 0f, 1.5f, 3f, 4.5f };
        private const float TopRow = 9f;
        private const float BottomRow = -9f;
        private static readonly Vector3 ButtonSize = new Vector3( 1.2f, 0.8f, 0.2f );
        // WorldSelection's drag strip, the width of the screen.
        private const float DragRow = -9f;
        // PopUpController puts OK at world x 0, or 1.5 left of its parent when Cancel shows.
        private const float PopUpRow = -8f;
        // The pads' cross.
        private static readonly Vector3 PadCenter = new Vector3( 0f, -6f, 0f );
        // GameOverController sets the offer buttons' world y to one of its slots, -0.73 to 2.57.
        private const float OfferColumn = 4.5f;

        private static Camera _guiCamera;
        private static int _nextCell;

        public static void Build()
        {
            _nextCell = 0;
            GameObject boot = Scenes.Make( "Boot", null, typeof( DontDestroyOnLoad ) );
            Scenes.Set( boot.GetComponent<DontDestroyOnLoad>(), "persistentPrefab", MakePersistent() );
        }

        // Awake runs in creation order: PrefsManager.Start needs PrefabList, GUIManager.Awake the
        // "GUI Camera", and the screens' OnEnable the managers.
        private static GameObject MakePersistent()
        {
            GameObject root = Engine.CreatePrefab( "Persistent" );
            Scenes.Make( "GameStateManager", root.transform, typeof( GameStateManager ) );
            // Kept here, not in "Game": PrefsManager.Start draws the ad characters from it while Boot is
            // still on, and the help previews and prizes use it in every scene.
            GameScene.MakePrefabList( root.transform );
            PrefsManager prefs = Scenes.Make( "PrefsManager", root.transform, typeof( PrefsManager ) ).GetComponent<PrefsManager>();
            Scenes.Set( prefs, "_adCharactersAvailable", new List<string>() );
            MakeSoundManager( root.transform );

            GameObject camera = Scenes.Make( "GUI Camera", root.transform, typeof( Camera ) );
            camera.transform.localPosition = new Vector3( 0f, 0f, -50f );
            _guiCamera = camera.GetComponent<Camera>();
            _guiCamera.orthographic = true;
            _guiCamera.orthographicSize = 10f;
            // Above the Game scene's Main Camera (-1), as the GUI is drawn over the board.
            _guiCamera.depth = 1f;

            MakeGui( root.transform );
            return root;
        }

        private static void MakeSoundManager( Transform parent )
        {
            SoundManager sound = Scenes.Make( "SoundManager", parent, typeof( SoundManager ) ).GetComponent<SoundManager>();
            AudioSource music = Scenes.Make( "Music", sound.transform, typeof( AudioSource ) ).GetComponent<AudioSource>();
            music.loop = true;
            Scenes.Set( sound, "musicSource", music );
            Scenes.Set( sound, "sfxSource", Scenes.Make( "Sfx", sound.transform, typeof( AudioSource ) ).GetComponent<AudioSource>() );
            Scenes.Set( sound, "_inGameMusic", Clips( 1 ) );
            Scenes.Set( sound, "_menuMusic", Clips( 1 ) );
            // World 1 falls with the second clip.
            Scenes.Set( sound, "_fallingClips", Clips( 2 ) );
            Scenes.Set( sound, "_spawningClips", Clips( 1 ) );
            Scenes.Set( sound, "_hitClips", Clips( 1 ) );
            Scenes.Set( sound, "_bombClips", Clips( 1 ) );
            // Worlds 0, 1 and 2 play clips 0-1, 3 and 2.
            Scenes.Set( sound, "_lightningClips", Clips( 4 ) );
            Scenes.Set( sound, "_iceClips", Clips( 1 ) );
            Scenes.Set( sound, "_turningClips", Clips( 1 ) );
            // PlayUI indices 0 to 7 (AudioControl.AUDIOUI, coins 3-4, best 6, score 7).
            Scenes.Set( sound, "_UISounds", Clips( 8 ) );
        }

        private static void MakeGui( Transform parent )
        {
            GameObject gui = Scenes.Make( "GUI", parent, typeof( GUIManager ) );
            Transform t = gui.transform;
            GUIManager manager = gui.GetComponent<GUIManager>();
            Scenes.Set( manager, "guiCamera", _guiCamera );
            Scenes.Set( manager, "GUIs", new List<GuiBehaviour>
            {
                MakeMainMenu( t ),
                MakeOptions( t ),
                MakeHud( t ),
                MakePreGameOver( t ),
                MakeGameHints( t ),
                MakeGameOver( t ),
                MakeWorldSelection( t ),
                MakeCharaSelection( t ),
                // No controller of their own in the sources: the plain behaviour shows and hides them.
                MakeScreen( "CharaSpin", t, typeof( GuiBehaviour ) ).GetComponent<GuiBehaviour>(),
                MakeScreen( "CharaWin", t, typeof( GuiBehaviour ) ).GetComponent<GuiBehaviour>()
            } );
            Scenes.Set( manager, "popUpWindow", MakePopUp( t ) );
            Scenes.Set( manager, "messageWindow", MakeMessage( t ) );
            Scenes.Set( manager, "adReward", MakeAdReward( t ) );
            Scenes.Set( manager, "dailyReward", MakeDailyReward( t ) );
            Scenes.Set( manager, "tutorialPause", MakeTutorialPause( t ) );
            Scenes.Set( manager, "GUIAlert", MakeAlert() );

            // The curtain covers the screen while a scene loads.
            GameObject curtain = Scenes.Make( "SceneCurtain", t );
            AddSprite( "Curtain", curtain.transform );
            Scenes.Set( manager, "sceneCurtain", Fade( curtain ) );
            curtain.SetActive( false );

            GameObject money = MakeMoney( t );
            Scenes.Set( manager, "moneyDisplay", money.GetComponent<GUIAnimationController>() );
            Scenes.Set( manager, "moneyLabel", money.transform.GetChild( 0 ).gameObject );

            // Only FadeSplash, which nothing calls, would show and fade it.
            SpriteRenderer splash = AddSprite( "Splash", t );
            splash.gameObject.SetActive( false );
            Scenes.Set( manager, "splash", splash );
        }

        // ---- screens (GUIs, in GUIType order) ----

        private static GuiBehaviour MakeMainMenu( Transform parent )
        {
            GameObject menu = MakeScreen( "MainMenu", parent, typeof( MainMenuController ) );
            Listen( menu );
            Fade( menu );
            Button( "area_tap", menu.transform );
            // The character button carries the sprite that the character-selection alert points at.
            GameObject chars = Button( "bt_galery_char", menu.transform );
            AddSprite( chars );
            GameObject adAlert = AddSprite( "AdAlert", chars.transform ).gameObject;
            Button( "bt_world", menu.transform );
            Button( "bt_share", menu.transform );
            Button( "bt_config", menu.transform );
            Button( "bt_achievements", menu.transform );
            Button( "bt_leaderboard", menu.transform );
            GameObject removeAds = Button( "bt_remove_ads", menu.transform );
            GameObject googlePlus = Scenes.Make( "GooglePlus", menu.transform, typeof( ShowGooglePlus ) );
            googlePlus.SetActive( false );

            MainMenuController controller = menu.GetComponent<MainMenuController>();
            Scenes.Set( controller, "GUICamera", _guiCamera );
            // An Android build: no iOS-only buttons.
            Scenes.Set( controller, "IOSButtons", new GameObject[0] );
            Scenes.Set( controller, "adAlert", adAlert );
            Scenes.Set( controller, "googlePlusController", googlePlus );
            Scenes.Set( controller, "removeAdsButtons", new[] { removeAds } );
            Scenes.Set( controller, "buttonCharSelection", chars.transform );
            return controller;
        }

        private static GuiBehaviour MakeOptions( Transform parent )
        {
            GameObject options = MakeScreen( "Options", parent, typeof( GUIOptionsController ), typeof( Animator ) );
            Listen( options );
            Fade( options );
            Transform t = options.transform;
            // _ticks by control index: buttons 1 to 3 pick 0 to 2, button 4 toggles 3 and 4.
            List<GameObject> ticks = new List<GameObject>();
            for ( int i = 1; i <= 4; i++ )
            {
                GameObject control = Button( "bt_control" + i, t );
                ticks.Add( AddSprite( "Tick" + ( i - 1 ), control.transform ).gameObject );
            }
            ticks.Add( AddSprite( "Tick4", ticks[3].transform.parent ).gameObject );

            GameObject sound = Button( "bt_sound", t );
            GameObject[] soundIcons = { AddSprite( "SoundOn", sound.transform ).gameObject, AddSprite( "SoundOff", sound.transform ).gameObject };
            // PrefsManager's languages 0 to 6.
            GameObject language = Button( "bt_language", t );
            List<GameObject> flags = new List<GameObject>();
            foreach ( string lang in new[] { "en", "es", "pt", "ru", "it", "de", "fr" } )
            {
                flags.Add( AddSprite( "Lang_" + lang, language.transform ).gameObject );
            }
            Button( "bt_help", t );
            Button( "bt_quality", t );
            Button( "bt_back", t );
            // iOS only: Awake removes it.
            GameObject restore = Button( "bt_restore_purchases", t );

            // Opened by bt_help; OnEnable needs PrefabList for its previews, so it starts hidden.
            GameObject help = Scenes.Make( "Help", t, typeof( GUIHelpController ) );
            GUIHelpController previews = help.GetComponent<GUIHelpController>();
            Scenes.Set( previews, "bombPivot", Scenes.Make( "BombPivot", help.transform ).transform );
            Scenes.Set( previews, "lightningPivot", Scenes.Make( "LightningPivot", help.transform ).transform );
            Scenes.Set( previews, "icePivot", Scenes.Make( "IcePivot", help.transform ).transform );
            Button( "bt_close_help", help.transform );
            help.SetActive( false );

            // The control tutorial shown by a control button sits here; its "Collider" closes it.
            GameObject container = Scenes.Make( "HelpContainer", t );
            container.transform.position = NextCell();
            GameObject[] tutorials = new GameObject[5];
            for ( int i = 0; i < tutorials.Length; i++ )
            {
                tutorials[i] = Engine.CreatePrefab( "ControlTutorial" + i, typeof( ControlTutorial ) );
                tutorials[i].layer = Scenes.UILayer;
                MakeCollider( "Collider", tutorials[i].transform, Scenes.UILayer );
            }

            GUIOptionsController controller = options.GetComponent<GUIOptionsController>();
            Scenes.Set( controller, "_iOSRestoreButtons", new[] { restore } );
            Scenes.Set( controller, "_helpContainer", container.transform );
            Scenes.Set( controller, "_controlTutorials", tutorials );
            Scenes.Set( controller, "_ticks", ticks.ToArray() );
            Scenes.Set( controller, "_sound", soundIcons );
            Scenes.Set( controller, "_lang", flags.ToArray() );
            Scenes.Set( controller, "_helpWindow", help );
            return controller;
        }

        // HUDs[i] is the HUD of control scheme i (PrefsManager "GuiType").
        private static GuiBehaviour MakeHud( Transform parent )
        {
            GameObject hud = MakeScreen( "HUD", parent, typeof( HUDController ) );
            Listen( hud );
            Fade( hud );
            Transform t = hud.transform;
            GameObject pause = Button( "bt_pause", t );

            GameObject swipe = Scenes.Make( "SwipeHUD", t, typeof( SwipeEventManager ) );

            // Its taps find the board point on its own layer, the terrain's. No "TouchUICollider" here:
            // through it the terrain's IngameTouchController would turn the snake at every touch-down,
            // before the swipe or tap this scheme reads.
            GameObject swipeTouch = Scenes.Make( "SwipeTouchHUD", t, typeof( SwipeTouchController ) );
            swipeTouch.layer = Scenes.GroundLayer;

            GameObject tap = Scenes.Make( "TapHUD", t, typeof( TapController ) );

            GameObject buttons = Scenes.Make( "ButtonsHUD", t, typeof( DirectionButtonEventManager ) );
            Pad( buttons, DirectionButtonsLayer );
            DirectionButtonEventManager holdButtons = buttons.GetComponent<DirectionButtonEventManager>();
            Scenes.Set( holdButtons, "GUICamera", _guiCamera );
            PadSprites( holdButtons, buttons.transform );

            GameObject dpad = Scenes.Make( "DPadHUD", t, typeof( DPADController ) );
            Collider[] arms = Pad( dpad, DPadLayer );
            DPADController pad = dpad.GetComponent<DPADController>();
            Scenes.Set( pad, "GUICamera", _guiCamera );
            PadSprites( pad, dpad.transform );
            // The tutorial enables Left after UpdateButtan(Down) and Up after UpdateButtan(Left), so
            // the horizontal pair comes first (Game.cs:3336-3342, 3401-3407).
            Scenes.Set( pad, "_colliders", new[] { arms[2], arms[3], arms[0], arms[1] } );

            GameObject[] huds = { swipe, swipeTouch, tap, buttons, dpad };
            foreach ( GameObject h in huds )
            {
                h.SetActive( false );
            }
            HUDController controller = hud.GetComponent<HUDController>();
            Scenes.Set( controller, "buttonPause", pause );
            Scenes.Set( controller, "HUDs", huds );
            return controller;
        }

        private static GuiBehaviour MakePreGameOver( Transform parent )
        {
            GameObject screen = MakeScreen( "PreGameOver", parent, typeof( PreGameOverController ) );
            Fade( screen );
            PreGameOverController controller = screen.GetComponent<PreGameOverController>();
            Scenes.Set( controller, "gameOverText", Label( "GameOverText", screen.transform, new Vector3( 0f, 3f, 0f ) ) );
            return controller;
        }

        private static GuiBehaviour MakeGameHints( Transform parent )
        {
            GameObject screen = MakeScreen( "GameHints", parent, typeof( GameHintController ) );
            Listen( screen );
            Fade( screen );
            GameHintController controller = screen.GetComponent<GameHintController>();
            Scenes.Set( controller, "skipArea", Button( "bt_skip_hint", screen.transform ) );
            Scenes.Set( controller, "anchor", Scenes.Make( "Anchor", screen.transform ).transform );
            Scenes.Set( controller, "_hints", new[] { Engine.CreatePrefab( "Hint" ) } );
            // One per advanced hint, 0 to 5 (PrefsManager.GetAdvancedTutorial).
            GameObject[] advanced = new GameObject[6];
            for ( int i = 0; i < advanced.Length; i++ )
            {
                advanced[i] = Engine.CreatePrefab( "AdvancedHint" + i );
            }
            Scenes.Set( controller, "_advancedHints", advanced );
            return controller;
        }

        private static GuiBehaviour MakeGameOver( Transform parent )
        {
            GameObject screen = MakeScreen( "GameOver", parent, typeof( GameOverController ) );
            Listen( screen );
            Fade( screen );
            Transform t = screen.transform;
            Button( "bt_skip_score", t );
            Button( "area_tap", t );
            // The alerts find "bt_home" and "spin-ico" by name and frame their sprites.
            GameObject home = Button( "bt_home", t );
            AddSprite( home );
            GameObject homeAlert = AddSprite( "HomeAlert", home.transform ).gameObject;
            Button( "bt_config", t );
            Button( "bt_feedback", t );

            // The score panel: GetChild(0) is the panel whose width the best score must fit.
            Transform panel = Scenes.Make( "ScorePanel", t ).transform;
            panel.localPosition = new Vector3( -1.5f, 6f, 0f );
            AddSprite( "Panel", panel );
            GameObject last = Scenes.Make( "LastScore", panel, typeof( TextMesh ), typeof( HighscoreController ), typeof( Animation ), typeof( AudioSource ) );
            TextMesh best = Label( "BestScore", panel, new Vector3( 0f, -1f, 0f ) );
            best.gameObject.AddComponent<MeshRenderer>();
            HighscoreController score = last.GetComponent<HighscoreController>();
            Scenes.Set( score, "scoreText", last.GetComponent<TextMesh>() );
            GameObject confetti = Scenes.Make( "Confetti", panel, typeof( ParticleSystem ), typeof( ParticleSystemColorChanger ) );
            ParticleSystemColorChanger colours = confetti.GetComponent<ParticleSystemColorChanger>();
            Scenes.Set( colours, "_colors", new[] { Color.red, Color.yellow, Color.white } );
            Scenes.Set( colours, "_emissionRate", 0.05f );
            Scenes.Set( colours, "_burstRate", 0.5f );
            Scenes.Set( colours, "_burstQuantity", 5f );
            Scenes.Set( score, "confetti", new[] { colours } );

            // buttons[i].parent is the group the code shows, hides and moves to a world y of about 0 to 2.5.
            Transform spin = Offer( "Spin", t, "bt_spin" );
            // Beside the button, not under it: the spin alert hangs itself under the icon and raises the
            // button into itself.
            AddSprite( "spin-ico", spin.parent );
            Transform money = Offer( "OfferMoney", t, "bt_offer_money" );
            Transform chara = Offer( "OfferChara", t, "bt_offer_chara" );
            Transform charaPivot = Scenes.Make( "CharaPivot", chara ).transform;

            GameOverController controller = screen.GetComponent<GameOverController>();
            Scenes.Set( controller, "buttons", new[] { spin, money, chara } );
            Scenes.Set( controller, "scoreController", score );
            Scenes.Set( controller, "maxScore", best );
            Scenes.Set( controller, "lastScore", last );
            Scenes.Set( controller, "scorePanelPivot", panel );
            // The offers' own groups, so that UpdateButtonPosition shows them again when available.
            Scenes.Set( controller, "_adForMoney", money.parent.gameObject );
            Scenes.Set( controller, "_adForChara", chara.parent.gameObject );
            Scenes.Set( controller, "_charaOfferPivot", charaPivot );
            Scenes.Set( controller, "_homeAlert", homeAlert );
            return controller;
        }

        private static Transform Offer( string name, Transform parent, string button )
        {
            Transform group = Scenes.Make( name, parent ).transform;
            group.localPosition = new Vector3( OfferColumn, 0.92f, 0f );
            return MakeCollider( button, group, Scenes.UILayer ).transform;
        }

        private static GuiBehaviour MakeWorldSelection( Transform parent )
        {
            GameObject screen = MakeScreen( "WorldSelection", parent, typeof( WorldSelectionController ) );
            Listen( screen );
            // bt_world fades the screen out itself when the shown world is locked.
            Fade( screen );
            Transform t = screen.transform;
            Button( "bt_world", t );
            Button( "bt_buy_world", t );
            Button( "bt_world_next", t );
            Button( "bt_world_prev", t );
            // A drag steps a world every 3 units, so the strip spans the screen.
            BoxCollider drag = MakeCollider( "area_drag", t, Scenes.UILayer );
            drag.transform.localPosition = new Vector3( 0f, DragRow, 0f );
            drag.size = new Vector3( 11f, ButtonSize.y, ButtonSize.z );

            WorldSelectionController controller = screen.GetComponent<WorldSelectionController>();
            Scenes.Set( controller, "textMesh", Label( "Label", t, new Vector3( 0f, -4f, 0f ), "tap_to_play" ).GetComponent<TextMeshTranslator>() );
            Scenes.Set( controller, "worldSelector", MakeWorldMap() );
            return controller;
        }

        // The map that WorldSelection instantiates in the Game scene: an Animator whose first three
        // children hold a copy of the menu's snake each (three nodes, Game.ClearField), and the map's
        // worlds, which it raycasts on layer 8 through the Main Camera: above the board's middle, so the
        // camera's rays meet them before the ground.
        private static GameObject MakeWorldMap()
        {
            GameObject map = Engine.CreatePrefab( "WorldMap", typeof( Animator ) );
            map.transform.position = new Vector3( 7f, 4f, 7f );
            for ( int i = 0; i < 3; i++ )
            {
                Transform snake = Scenes.Make( "Snake" + i, map.transform ).transform;
                for ( int j = 0; j < 3; j++ )
                {
                    Scenes.Make( "Node" + j, snake, typeof( MeshFilter ), typeof( MeshRenderer ) );
                }
            }
            for ( int i = 0; i < 3; i++ )
            {
                BoxCollider world = MakeCollider( "world" + ( i + 1 ), map.transform, Scenes.GroundLayer );
                world.transform.localPosition = new Vector3( ( i - 1 ) * 2.5f, 0f, 0f );
                world.size = new Vector3( 2f, 2f, 2f );
            }
            return map;
        }

        private static GuiBehaviour MakeCharaSelection( Transform parent )
        {
            GameObject screen = MakeScreen( "CharaSelection", parent, typeof( CharaSelectController ) );
            Listen( screen );
            Fade( screen );
            Transform t = screen.transform;
            Button( "bt_home", t );
            GameObject selectAll = Button( "bt_select_all", t );
            // One look of the play button per SetButton state 0 to 3, one shown at a time in one place.
            Vector3 play = NextCell();
            GameObject[] plays = new GameObject[4];
            for ( int i = 0; i < plays.Length; i++ )
            {
                plays[i] = MakeCollider( "bt_play", t, Scenes.UILayer ).gameObject;
                plays[i].transform.localPosition = play;
                plays[i].SetActive( i == 1 );
            }
            // The cool-down look counts the ad's cool-down down each time it shows, and brings the ad
            // look up when it is over.
            GameObject timer = Scenes.Make( "AdTimer", plays[3].transform, typeof( TextMesh ), typeof( AdTimerController ) );
            Scenes.Set( timer.GetComponent<AdTimerController>(), "adButtonSprite", plays[2] );
            CharaSelectController controller = screen.GetComponent<CharaSelectController>();
            Scenes.Set( controller, "_playButtons", plays );
            Scenes.Set( controller, "_selectAllOn", AddSprite( "SelectAllOn", selectAll.transform ).gameObject );
            Scenes.Set( controller, "_selectAllOff", AddSprite( "SelectAllOff", selectAll.transform ).gameObject );
            Scenes.Set( controller, "_characterMask", (LayerMask)( 1 << CharacterLayer ) );
            return controller;
        }

        // ---- windows ----

        private static PopUpController MakePopUp( Transform parent )
        {
            GameObject popUp = MakeScreen( "PopUp", parent, typeof( PopUpController ) );
            Listen( popUp );
            Fade( popUp );
            Transform t = popUp.transform;
            GameObject normal = AddSprite( "PanelNormal", t ).gameObject;
            SpriteRenderer buyPanel = AddSprite( "PanelBuy", t );
            Scenes.Make( "Price", buyPanel.transform, typeof( TextMesh ), typeof( PriceTagWorld ) );
            // The picture the caller picks from _popupSprites.
            SpriteRenderer picture = Scenes.Make( "Picture", t, typeof( SpriteRenderer ) ).GetComponent<SpriteRenderer>();
            picture.transform.localPosition = new Vector3( 0f, 3f, 0f );

            // OK lands at x 0 with or without Cancel.
            Transform row = Scenes.Make( "Buttons", t ).transform;
            row.localPosition = new Vector3( 1.5f, PopUpRow, 0f );
            GameObject ok = MakeCollider( "bt_ok", row, Scenes.UILayer ).gameObject;
            ok.transform.localPosition = new Vector3( -1.5f, 0f, 0f );
            GameObject cancel = MakeCollider( "bt_cancel", row, Scenes.UILayer ).gameObject;
            cancel.transform.localPosition = new Vector3( 1.5f, 0f, 0f );

            PopUpController controller = popUp.GetComponent<PopUpController>();
            Scenes.Set( controller, "GUICamera", _guiCamera );
            Scenes.Set( controller, "panelNormal", normal );
            Scenes.Set( controller, "panelBuy", buyPanel.gameObject );
            Scenes.Set( controller, "okButton", ok );
            Scenes.Set( controller, "cancelButton", cancel );
            Scenes.Set( controller, "_textTitle", Label( "Title", t, new Vector3( 0f, 5f, 0f ), string.Empty ).transform );
            Scenes.Set( controller, "_textMessage", Label( "Message", t, new Vector3( 0f, 1f, 0f ), string.Empty ).transform );
            Scenes.Set( controller, "_sprite", picture );
            // The pictures the callers pick: 3 remove ads, 4 and 5 the worlds, 6 new characters, 7 no
            // connection.
            Sprite[] pictures = new Sprite[8];
            for ( int i = 0; i < pictures.Length; i++ )
            {
                pictures[i] = new Sprite();
            }
            Scenes.Set( controller, "_popupSprites", pictures );
            return controller;
        }

        // GUIManager.ShowMessage moves child 0 (the text) sideways and switches child 1's collider.
        private static MessageController MakeMessage( Transform parent )
        {
            GameObject message = MakeScreen( "Message", parent, typeof( MessageController ) );
            Listen( message );
            Transform panel = Scenes.Make( "LargeMessage", message.transform ).transform;
            panel.localPosition = new Vector3( 0f, 4f, 0f );
            TextMesh text = Label( "Text", panel, Vector3.zero, string.Empty );
            Button( "area_close", message.transform );
            MessageController controller = message.GetComponent<MessageController>();
            Scenes.Set( controller, "_textMesh", text.GetComponent<TextMeshTranslator>() );
            return controller;
        }

        private static AdRewardController MakeAdReward( Transform parent )
        {
            GameObject window = MakeScreen( "AdReward", parent, typeof( AdRewardController ) );
            Listen( window );
            Fade( window );
            Transform t = window.transform;
            GameObject charPrize = Scenes.Make( "CharPrize", t );
            GameObject moneyPrize = Scenes.Make( "MoneyPrize", t );
            AdRewardController controller = window.GetComponent<AdRewardController>();
            Scenes.Set( controller, "_charPrize", charPrize );
            Scenes.Set( controller, "_moneyPrize", moneyPrize );
            Scenes.Set( controller, "_titleLabel", Label( "Title", t, new Vector3( 0f, 5f, 0f ), "Video_reward" ).GetComponent<TextMeshTranslator>() );
            Scenes.Set( controller, "_moneyLabel", Label( "Amount", moneyPrize.transform, Vector3.zero ) );
            Scenes.Set( controller, "_charLabel", Label( "Name", charPrize.transform, Vector3.zero ) );
            Scenes.Set( controller, "_buttonOK", Button( "bt_ok", t ) );
            // The play button of a character prize has no handler of its own: as "bt_ok" it saves the
            // character and starts a game.
            Scenes.Set( controller, "_buttonPlay", Button( "bt_ok", t ) );
            Button( "bt_close", t );
            Scenes.Set( controller, "GUICamera", _guiCamera );
            return controller;
        }

        private static GameObject MakeDailyReward( Transform parent )
        {
            GameObject window = MakeScreen( "DailyReward", parent, typeof( DailyRewardController ) );
            Listen( window );
            // GUIManager.ShowDailyReward fades it in.
            Fade( window );
            Transform t = window.transform;
            GameObject machine = Scenes.Make( "Maquinita", t, typeof( Animator ) );
            DailyRewardController controller = window.GetComponent<DailyRewardController>();
            Scenes.Set( controller, "GUICamera", _guiCamera );
            Scenes.Set( controller, "_prizeText", Label( "Prize", t, new Vector3( 0f, 4f, 0f ) ) );
            Scenes.Set( controller, "_cashParticle", Scenes.Make( "CashParticle", t, typeof( ParticleSystem ) ).GetComponent<ParticleSystem>() );
            Scenes.Set( controller, "_cashAnimator", machine.GetComponent<Animator>() );
            Scenes.Set( controller, "_maquinita", machine.transform );
            Scenes.Set( controller, "_hands", AddSprite( "Hands", t ).gameObject );
            // Timer shows the seconds left on the TextMesh beside it.
            GameObject timer = Scenes.Make( "Timer", t, typeof( TextMesh ), typeof( Timer ) );
            timer.transform.localPosition = new Vector3( 0f, 6f, 0f );
            Scenes.Set( controller, "timer", timer.GetComponent<Timer>() );
            Button( "bt_cashing", t );
            Scenes.Set( controller, "bt_ok", Button( "bt_ok", t ) );
            return window;
        }

        private static TutorialPause MakeTutorialPause( Transform parent )
        {
            // Inactive until shown: enabling it stops time.
            GameObject pause = MakeScreen( "TutorialPause", parent, typeof( TutorialPause ) );
            Listen( pause );
            Button( "bt_hide", pause.transform );
            return pause.GetComponent<TutorialPause>();
        }

        // The alert GUIManager instantiates: it frames a target's sprite (glow) with a balloon beside it
        // and may raise a button over a backdrop (background, quad).
        private static GameObject MakeAlert()
        {
            GameObject alert = Engine.CreatePrefab( "GUIAlert", typeof( AlertController ) );
            Transform glow = Scenes.Make( "Glow", alert.transform ).transform;
            AddSprite( "Border", glow );
            Transform balloon = Scenes.Make( "Balloon", alert.transform ).transform;
            AddSprite( "Bubble", balloon );
            AlertController controller = alert.GetComponent<AlertController>();
            Scenes.Set( controller, "glowPivot", glow );
            Scenes.Set( controller, "alertPivot", balloon );
            Scenes.Set( controller, "background", AddSprite( "Background", alert.transform ).transform );
            Scenes.Set( controller, "quad", Scenes.Make( "Quad", alert.transform ).transform );
            return alert;
        }

        // The money counter in the top corner: GUIManager slides it in and out by game state.
        private static GameObject MakeMoney( Transform parent )
        {
            GameObject display = Scenes.Make( "MoneyDisplay", parent, typeof( GuiAnimationFadeAndSides ) );
            display.transform.localPosition = new Vector3( 3.5f, 9.6f, 0f );
            GameObject label = Scenes.Make( "MoneyLabel", display.transform, typeof( TextMesh ), typeof( LabelController ), typeof( MoneyLabelListener ) );
            Scenes.Set( label.GetComponent<LabelController>(), "_labels", new[] { label.GetComponent<TextMesh>() } );

            GuiAnimationFadeAndSides fade = display.GetComponent<GuiAnimationFadeAndSides>();
            Scenes.Set( fade, "leftObjects", new GameObject[0] );
            Scenes.Set( fade, "rightObjects", new GameObject[0] );
            Scenes.Set( fade, "upObjects", new GameObject[0] );
            Scenes.Set( fade, "downObjects", new GameObject[0] );
            Scenes.Set( fade, "justFadeObjects", new[] { label } );
            Scenes.Set( fade, "excludeRenderers", new List<Renderer>() );
            Scenes.Set( fade, "excludeColliders", new List<Collider>() );
            Scenes.Set( fade, "spriteRenderers", new List<SpriteRenderer>() );
            Scenes.Set( fade, "meshRenderers", new List<MeshRenderer>() );
            Scenes.Set( fade, "guiCamera", _guiCamera );
            return display;
        }

        // ---- pads ----

        // Up, Down, Left and Right in a cross on the pad's layer.
        private static Collider[] Pad( GameObject pad, int layer )
        {
            pad.layer = layer;
            Vector3[] offsets = { new Vector3( 0f, 1f, 0f ), new Vector3( 0f, -1f, 0f ), new Vector3( -1.5f, 0f, 0f ), new Vector3( 1.5f, 0f, 0f ) };
            string[] names = { "UpButton", "DownButton", "LeftButton", "RightButton" };
            Collider[] arms = new Collider[4];
            for ( int i = 0; i < arms.Length; i++ )
            {
                arms[i] = MakeCollider( names[i], pad.transform, layer );
                arms[i].transform.localPosition = PadCenter + offsets[i];
            }
            return arms;
        }

        private static void PadSprites( MonoBehaviour pad, Transform parent )
        {
            foreach ( string field in new[] { "_inactiveSprite", "_horizontalSprite", "_verticalSprite" } )
            {
                SpriteRenderer sprite = AddSprite( field.Substring( 1 ), parent );
                sprite.transform.localPosition = PadCenter;
                Scenes.Set( pad, field, sprite );
            }
        }

        // ---- helpers ----

        // A screen or window, hidden until the GUI shows it.
        private static GameObject MakeScreen( string name, Transform parent, params Type[] components )
        {
            GameObject screen = Scenes.Make( name, parent, components );
            screen.SetActive( false );
            return screen;
        }

        // The GuiController that sends the screen's taps to its bt_*/area_* handlers by collider name.
        private static void Listen( GameObject screen )
        {
            GuiController controller = screen.AddComponent<GuiController>();
            Scenes.Set( controller, "_camera", _guiCamera );
            Scenes.Set( controller, "listener", screen );
            Scenes.Set( controller, "UIMask", (LayerMask)( 1 << Scenes.UILayer ) );
        }

        // A fade over the screen's sprites; GUIManager waits for it when it changes screens.
        private static GUIAnimationController Fade( GameObject screen )
        {
            GuiAnimationFade fade = screen.AddComponent<GuiAnimationFade>();
            Scenes.Set( fade, "spriteParents", new[] { screen } );
            Scenes.Set( fade, "meshParents", new GameObject[0] );
            Scenes.Set( fade, "spriteRenderers", new List<SpriteRenderer>() );
            Scenes.Set( fade, "meshRenderers", new List<MeshRenderer>() );
            Scenes.Set( fade, "toIgnore", new List<Transform>() );
            return fade;
        }

        // A button in the next free cell.
        private static GameObject Button( string name, Transform parent )
        {
            BoxCollider button = MakeCollider( name, parent, Scenes.UILayer );
            button.transform.position = NextCell();
            return button.gameObject;
        }

        private static BoxCollider MakeCollider( string name, Transform parent, int layer )
        {
            GameObject go = Scenes.Make( name, parent, typeof( BoxCollider ) );
            go.layer = layer;
            BoxCollider box = go.GetComponent<BoxCollider>();
            box.size = ButtonSize;
            return box;
        }

        // The cells in reading order, skipping those kept for the drag strip, the pop-up's buttons, the
        // pads and the game over offers. Positions are in the GUI's space (the prefab's root is at 0).
        private static Vector3 NextCell()
        {
            while ( true )
            {
                int column = _nextCell % Columns.Length;
                float y = TopRow - _nextCell / Columns.Length;
                _nextCell++;
                if ( y < BottomRow )
                {
                    throw new InvalidOperationException( "The GUI has more buttons than cells." );
                }
                Vector3 cell = new Vector3( Columns[column], y, 0f );
                bool kept = y == DragRow || y == PopUpRow
                    || ( Mathf.Abs( cell.x - PadCenter.x ) <= 1.5f && Mathf.Abs( y - PadCenter.y ) <= 1f )
                    || ( cell.x == OfferColumn && y >= -1f && y <= 3f );
                if ( !kept )
                {
                    return cell;
                }
            }
        }

        private static TextMesh Label( string name, Transform parent, Vector3 position )
        {
            GameObject label = Scenes.Make( name, parent, typeof( TextMesh ) );
            label.transform.localPosition = position;
            return label.GetComponent<TextMesh>();
        }

        // A label that TextMeshTranslator fills with the text of its key.
        private static TextMesh Label( string name, Transform parent, Vector3 position, string stringID )
        {
            TextMesh label = Label( name, parent, position );
            Scenes.Set( label.gameObject.AddComponent<TextMeshTranslator>(), "_stringID", stringID );
            return label;
        }

        private static SpriteRenderer AddSprite( string name, Transform parent )
        {
            return AddSprite( Scenes.Make( name, parent ) );
        }

        private static SpriteRenderer AddSprite( GameObject go )
        {
            SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = new Sprite();
            return sprite;
        }

        private static AudioClip[] Clips( int count )
        {
            AudioClip[] clips = new AudioClip[count];
            for ( int i = 0; i < count; i++ )
            {
                clips[i] = new AudioClip();
            }
            return clips;
        }
    }
}
