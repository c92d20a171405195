// Stand-in for the Unity player: the "Game" scene. The board's world (WorldController with the terrain,
// background, obstacles, power-ups and effects of each of the three worlds), the Main Camera, the in-game
// score and countdown, the tutorial hints and Game with the numbers the scene file would set; also the
// prefab registry, which the Boot scene keeps across scenes. The board is the cells (x, 0, y), x, y in 0..14.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class GameScene
    {
        private const int Worlds = 3;
        // Mine blasts look for what to blow up on this layer only (Game.MoveSnake).
        private const int MineLayer = 14;
        private static readonly Vector3 BoardCenter = new Vector3( 7f, 0f, 7f );

        public static void Build()
        {
            // Awake runs in creation order once this returns. Game.Awake uses PrefabList and
            // WorldController, and may start a game at once, which moves the camera from the pose its
            // CameraAnimator records in Awake, so those come first. The registry is normally the
            // persistent one (BootScene); this one only stands in when the scene is built without it.
            if ( PrefabList.instance == null )
            {
                MakePrefabList( null );
            }
            SpriteRenderer fog = MakeCamera();
            MakeWorld( fog );
            InGameUIController ui = MakeInGameUI();

            Game game = Scenes.Make( "Game", null, typeof( Game ) ).GetComponent<Game>();
            // Head at (7,4), body at (7,5) and (7,6), in column 7, which is kept free of obstacles. The
            // tutorial's first move, Down, must land on (7,3) (Game.MoveSnake, phase 5), and from there
            // the food at (4,3) and the fall at the edge row are three cells away.
            Scenes.Set( game, "startPosition", new PositionVector( 7, 4 ) );
            // Each food takes moveIncrement * curve(points / 100) off the move time; 0.2 is the step the
            // code's own example uses, shrinking so the top speed comes after about eight foods.
            Scenes.Set( game, "speedCurve", AnimationCurve.Linear( 0f, 0.2f, 1f, 0.05f ) );
            // The three chances are normalised; these are the ones of the code's own example.
            Scenes.Set( game, "iceSpawnChance", 0.3f );
            Scenes.Set( game, "lightningSpawnChance", 0.3f );
            Scenes.Set( game, "bombSpawnChance", 0.4f );
            // The bounce of a new node: a quick rise that slows at the top, from 0 to 1.
            Scenes.Set( game, "_animationCurve", new AnimationCurve( new Keyframe( 0f, 0f, 2f, 2f ), new Keyframe( 1f, 1f, 0f, 0f ) ) );
            // The guides under the snake go from green to red as it speeds up.
            Gradient guideColors = new Gradient();
            guideColors.SetKeys(
                new[] { new GradientColorKey( new Color( 0.4f, 1f, 0.4f ), 0f ), new GradientColorKey( new Color( 1f, 0.3f, 0.3f ), 1f ) },
                new[] { new GradientAlphaKey( 1f, 0f ), new GradientAlphaKey( 1f, 1f ) } );
            Scenes.Set( game, "guideColorGradient", guideColors );
            Scenes.Set( game, "guidePrefab", Engine.CreatePrefab( "Guide", typeof( SpriteRenderer ) ) );
            Scenes.Set( game, "_ingameUI", ui );
            Scenes.Set( game, "_activeAnimationController", new RuntimeAnimatorController() );
            Scenes.Set( game, "_inactiveAnimationController", new RuntimeAnimatorController() );
            Scenes.Set( game, "_tutorialAnimatorButtons", MakeTutorialHints( "TutorialButtons", true ) );
            Scenes.Set( game, "_tutorialAnimatorTap", MakeTutorialHints( "TutorialTap", false ) );
            Scenes.Set( game, "_achievementListAndroid", MakeAchievements() );
            Scenes.Set( game, "_achievementListIOS", MakeAchievements() );
            // InitGame clears these and fills them with copies of the list's achievements.
            Scenes.Set( game, "pickUpAchievements", new List<PickUpCharAchievement>() );
            Scenes.Set( game, "crashAchievements", new List<CrashAchievement>() );
            Scenes.Set( game, "fallAchievements", new List<FallAchievement>() );
            Scenes.Set( game, "explodeAchievements", new List<ExplodeAchievement>() );
            Scenes.Set( game, "electrocuteAchievements", new List<ElectrocuteAchievement>() );
            Scenes.Set( game, "getItemAchievements", new List<GetItemAchievement>() );
        }

        // The prefab registry: a prefab per character (named as the store's products), the coins and the
        // fonts. The per-world lists are set by WorldController. Public so that a scene which keeps the
        // registry across scenes can make the same one.
        public static PrefabList MakePrefabList( Transform parent )
        {
            PrefabList list = Scenes.Make( "PrefabList", parent, typeof( PrefabList ) ).GetComponent<PrefabList>();
            List<GameObject> characters = new List<GameObject>();
            foreach ( string name in Characters.Names )
            {
                characters.Add( MakeCharacter( name ) );
            }
            Scenes.Set( list, "_characters", characters );

            GameObject coin = Prefab( "Coin", typeof( Rigidbody ) );
            // The moving cash walks the board with a Follower and falls off it as a body.
            GameObject cash = Prefab( "Cash", typeof( Follower ), typeof( Rigidbody ) );
            Scenes.Make( "Model", cash.transform, typeof( Animator ), typeof( MeshRenderer ) );
            GameObject cashDrop = Prefab( "CashDrop", typeof( MoveAndGiveCash ) );
            Scenes.Set( list, "_coins", new[] { coin, cash, cashDrop } );
            Scenes.Set( list, "_fonts", new[] { new Font(), new Font() } );
            Scenes.Set( list, "_fontMaterials", new[] { new Material( (Shader)null ), new Material( (Shader)null ) } );
            return list;
        }

        // A character: Game moves it with a Follower it adds, drops it as a body when it falls, and the
        // carousel raycasts its collider; the bounce and the lightning turn its first child, the model.
        private static GameObject MakeCharacter( string name )
        {
            GameObject character = Prefab( name, typeof( CharacterController ), typeof( Rigidbody ), typeof( BoxCollider ), typeof( SoundList ) );
            character.GetComponent<Rigidbody>().isKinematic = true;
            BoxCollider box = character.GetComponent<BoxCollider>();
            box.center = new Vector3( 0f, 0.5f, 0f );
            box.size = new Vector3( 0.8f, 1f, 0.8f );
            Scenes.Set( character.GetComponent<SoundList>(), "_jumpSound", new AudioClip() );
            Scenes.Set( character.GetComponent<SoundList>(), "_selectionSound", new AudioClip() );
            Scenes.Make( "Model", character.transform, typeof( Animator ), typeof( MeshFilter ), typeof( MeshRenderer ) );
            return character;
        }

        // WorldController over the board's middle, where it puts the current world's terrain, with each
        // world's lists.
        private static void MakeWorld( SpriteRenderer fog )
        {
            WorldController world = Scenes.Make( "WorldController", null, typeof( WorldController ) ).GetComponent<WorldController>();
            world.transform.position = BoardCenter;

            GameObject[] terrains = new GameObject[Worlds];
            GameObject[] backgrounds = new GameObject[Worlds];
            Sprite[] fogSprites = new Sprite[Worlds];
            for ( int i = 0; i < Worlds; i++ )
            {
                terrains[i] = MakeTerrain( "Terrain " + i );
                backgrounds[i] = Prefab( "Background " + i );
                fogSprites[i] = new Sprite();
            }
            Scenes.Set( world, "_worldTerrains", terrains );
            Scenes.Set( world, "_backgrounds", backgrounds );
            Scenes.Set( world, "_fogSprites", fogSprites );
            Scenes.Set( world, "_fogColors", new[] { Color.white, new Color( 0.2f, 0.2f, 0.35f ), new Color( 1f, 0.9f, 0.7f ) } );
            Scenes.Set( world, "_fogSpriteRenderer", fog );

            // Game counts every obstacle not named "Rock" as a tree.
            GameObject rock = MakeObstacle( "Rock" );
            GameObject tree = MakeObstacle( "Tree" );
            GameObject mine = MakeObstacle( "Mine" );
            mine.layer = MineLayer;
            Scenes.Set( world, "_obstacleLists", new[] { PrefabListOf( rock, tree ), PrefabListOf( mine ), PrefabListOf( MakeGeyser() ) } );

            // 0 ice, 1 lightning, 2 bomb; world 1 (space, no gravity) has the bomb with timer lights.
            GameObject ice = Prefab( "Ice" );
            Scenes.Make( "Model", ice.transform, typeof( Animator ) );
            GameObject lightning = Prefab( "Lightning" );
            Scenes.Make( "Model", lightning.transform, typeof( Animator ) );
            SerializablePrefabList consumables = PrefabListOf( ice, lightning, MakeBomb( "Bomb", false ) );
            Scenes.Set( world, "_consumableLists", new[] { consumables, PrefabListOf( ice, lightning, MakeBomb( "SpaceBomb", true ) ), consumables } );

            // 0 explosion, 1 lightning strike (in world 2 a bird that carries the tail away), 2 blast
            // debris, 3 snow, 4 spawn puff, 5 arrow, 6 "$n" popup.
            GameObject explosion = Prefab( "Explosion" );
            GameObject debris = Prefab( "Debris" );
            GameObject snow = Prefab( "Snow" );
            GameObject puff = Prefab( "SpawnPuff" );
            GameObject arrow = Prefab( "Arrow" );
            GameObject popup = Prefab( "CashText", typeof( TextFadeEffect ) );
            Scenes.Make( "Text", popup.transform, typeof( TextMesh ), typeof( MeshRenderer ) );
            SerializablePrefabList effects = PrefabListOf( explosion, Prefab( "LightningStrike" ), debris, snow, puff, arrow, popup );
            Scenes.Set( world, "_effectLists", new[] { effects, effects, PrefabListOf( explosion, MakeBird(), debris, snow, puff, arrow, popup ) } );
        }

        // The floor under the board, top at y = 0: bombs look for it on the ground layer, and its
        // IngameTouchController turns a touch on it into a board point.
        private static GameObject MakeTerrain( string name )
        {
            GameObject terrain = Prefab( name, typeof( BoxCollider ), typeof( IngameTouchController ) );
            terrain.layer = Scenes.GroundLayer;
            BoxCollider floor = terrain.GetComponent<BoxCollider>();
            floor.center = new Vector3( 0f, -0.5f, 0f );
            floor.size = new Vector3( 15f, 1f, 15f );
            return terrain;
        }

        // Obstacles spawn 20 to 25 units up and drop onto the board; a crash freezes their body.
        private static GameObject MakeObstacle( string name )
        {
            GameObject obstacle = Prefab( name, typeof( Rigidbody ), typeof( BoxCollider ), typeof( FallToGroundLevel ) );
            obstacle.GetComponent<Rigidbody>().isKinematic = true;
            obstacle.GetComponent<BoxCollider>().center = new Vector3( 0f, 0.5f, 0f );
            return obstacle;
        }

        // World 2's obstacle: a crash into it sets every geyser off, pushing what stands on it upward.
        private static GameObject MakeGeyser()
        {
            GameObject geyser = MakeObstacle( "Geyser" );
            GeyserController controller = geyser.AddComponent<GeyserController>();
            BoxCollider trigger = geyser.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3( 0f, 1f, 0f );
            trigger.size = new Vector3( 1f, 2f, 1f );
            Scenes.Set( controller, "collider", trigger );
            Scenes.Set( controller, "particleSystem", Scenes.Make( "Burst", geyser.transform, typeof( ParticleSystem ) ).GetComponent<ParticleSystem>() );
            Scenes.Set( controller, "particleSystemIdle", Scenes.Make( "Idle", geyser.transform, typeof( ParticleSystem ) ).GetComponent<ParticleSystem>() );
            Scenes.Set( controller, "audioSource", geyser.AddComponent<AudioSource>() );
            controller.forceToAdd = new Vector3( 0f, 30f, 0f );
            return geyser;
        }

        // A bomb with its ticking sound and a marker on each cell of its 3x3 blast; the space bomb also
        // lights its four timer planes, one a second.
        private static GameObject MakeBomb( string name, bool space )
        {
            GameObject bomb = Prefab( name, typeof( BombController ), typeof( AudioSource ) );
            bomb.GetComponent<AudioSource>().clip = new AudioClip();
            Scenes.Make( "Model", bomb.transform, typeof( Animator ) );
            List<Transform> markers = new List<Transform>();
            for ( int x = -1; x <= 1; x++ )
            {
                for ( int y = -1; y <= 1; y++ )
                {
                    GameObject marker = Scenes.Make( "Marker", bomb.transform, typeof( SpriteRenderer ) );
                    marker.transform.localPosition = new Vector3( x, 0.01f, y );
                    markers.Add( marker.transform );
                }
            }
            BombController controller = bomb.GetComponent<BombController>();
            Scenes.Set( controller, "spriteTransforms", markers.ToArray() );
            controller.space = space;
            if ( space )
            {
                for ( int i = 1; i <= 4; i++ )
                {
                    Scenes.Make( "timer" + i, bomb.transform ).SetActive( false );
                }
            }
            return bomb;
        }

        // World 2's lightning: a bird that flies in from the nearest corner, grabs the tail node and drops
        // it off the board.
        private static GameObject MakeBird()
        {
            GameObject effect = Prefab( "Bird", typeof( BordController ) );
            BordController bird = effect.GetComponent<BordController>();
            Scenes.Set( bird, "bord", Scenes.Make( "Bord", effect.transform ) );
            Scenes.Set( bird, "dustParticles", Scenes.Make( "Dust", effect.transform, typeof( ParticleSystem ) ).GetComponent<ParticleSystem>() );
            Vector3[] corners = { new Vector3( -6f, 6f, -6f ), new Vector3( 20f, 6f, -6f ), new Vector3( -6f, 6f, 20f ), new Vector3( 20f, 6f, 20f ) };
            Scenes.Set( bird, "_startPositions", corners );
            return effect;
        }

        // Orthographic, looking down at 60 degrees. CameraAnimator keeps the virtual width of 2 * 5.5 * 1.5
        // = 16.5 units on any screen, the whole board while playing; the board sits in the upper part of
        // the portrait screen, above the HUD's pads. Returns the fog in front of it, which WorldController
        // tints for each world and the camera's zoom scales.
        private static SpriteRenderer MakeCamera()
        {
            GameObject go = Scenes.Make( "Main Camera", null, typeof( Camera ), typeof( CameraAnimator ), typeof( CameraShaker ) );
            go.tag = "MainCamera";
            Camera camera = go.GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5.5f;
            camera.depth = -1f;
            Quaternion look = Quaternion.Euler( 60f, 0f, 0f );
            go.transform.rotation = look;
            go.transform.position = BoardCenter - look * Vector3.forward * 30f - look * Vector3.up * 5f;

            CameraAnimator animator = go.GetComponent<CameraAnimator>();
            Scenes.Set( animator, "camera", camera );
            Scenes.Set( animator, "virtualAspectRatio", 1.5f );
            Scenes.Set( animator, "scaleMode", ScaleMode.ScaleToFit );
            GameObject fog = Scenes.Make( "Fog", go.transform, typeof( SpriteRenderer ) );
            fog.transform.localPosition = new Vector3( 0f, 0f, 40f );
            Scenes.Set( animator, "fogTransform", fog.transform );
            return fog.GetComponent<SpriteRenderer>();
        }

        // The score and the start countdown, on the GUI layer where the persistent HUD is drawn.
        private static InGameUIController MakeInGameUI()
        {
            GameObject go = Scenes.Make( "InGameUI", null, typeof( InGameUIController ) );
            InGameUIController ui = go.GetComponent<InGameUIController>();
            // The score near the top; the countdown over the board's middle, which the Main Camera shows
            // a third of the way down the screen.
            Scenes.Set( ui, "_scoreLabel", GuiLabel( "Score", go.transform, new Vector3( 0f, 7.5f, 0f ) ) );
            TextMesh countdown = GuiLabel( "Countdown", go.transform, new Vector3( 0f, 3.4f, 0f ) );
            // Shown only while counting down.
            countdown.gameObject.SetActive( false );
            Scenes.Set( ui, "_countdownLabel", countdown );
            SetLayer( go.transform, Scenes.UILayer );
            return ui;
        }

        private static TextMesh GuiLabel( string name, Transform parent, Vector3 position )
        {
            GameObject label = Scenes.Make( name, parent, typeof( TextMesh ), typeof( MeshRenderer ) );
            label.transform.localPosition = position;
            return label.GetComponent<TextMesh>();
        }

        // The guided tutorial's hints, hidden until the first countdown ends, over the arms of the HUD's
        // pad (6 below the GUI's middle); the tap scheme only turns left or right.
        private static TutorialAnimationController MakeTutorialHints( string name, bool upAndDown )
        {
            GameObject go = Scenes.Make( name, null, typeof( TutorialAnimationController ) );
            go.transform.position = new Vector3( 0f, -6f, 0f );
            TutorialAnimationController hints = go.GetComponent<TutorialAnimationController>();
            Scenes.Set( hints, "_leftHint", Hint( "LeftHint", go.transform, new Vector3( -1.5f, 0f, 0f ) ) );
            Scenes.Set( hints, "_rightHint", Hint( "RightHint", go.transform, new Vector3( 1.5f, 0f, 0f ) ) );
            if ( upAndDown )
            {
                Scenes.Set( hints, "_upHint", Hint( "UpHint", go.transform, new Vector3( 0f, 1f, 0f ) ) );
                Scenes.Set( hints, "_downHint", Hint( "DownHint", go.transform, new Vector3( 0f, -1f, 0f ) ) );
            }
            SetLayer( go.transform, Scenes.UILayer );
            go.SetActive( false );
            return hints;
        }

        private static GameObject Hint( string name, Transform parent, Vector3 position )
        {
            GameObject hint = Scenes.Make( name, parent, typeof( SpriteRenderer ), typeof( Animator ) );
            hint.transform.localPosition = position;
            hint.SetActive( false );
            return hint;
        }

        // A platform's achievements (keys are placeholders, like Common's): eating the first character,
        // the first fall, the first coin, and characters eaten over many games, reported at game over.
        private static AchievementListManager MakeAchievements()
        {
            AchievementListManager list = ScriptableObject.CreateInstance<AchievementListManager>();
            list.pickUpAchievements.Add( new PickUpCharAchievement { achievementKey = "ACHIEVEMENT_FIRST_BITE", required = 1 } );
            list.pickUpAchievements.Add( new PickUpCharAchievement { achievementKey = "ACHIEVEMENT_EAT_100", required = 100, incremental = true } );
            list.fallAchievements.Add( new FallAchievement { achievementKey = "ACHIEVEMENT_FIRST_FALL", required = 1 } );
            list.getItemAchievements.Add( new GetItemAchievement { achievementKey = "ACHIEVEMENT_FIRST_CASH", required = 1, item = ItemType.AnyCash } );
            return list;
        }

        private static GameObject Prefab( string name, params Type[] components )
        {
            return Engine.CreatePrefab( name, components );
        }

        private static SerializablePrefabList PrefabListOf( params GameObject[] prefabs )
        {
            SerializablePrefabList list = ScriptableObject.CreateInstance<SerializablePrefabList>();
            list.objectList = new List<GameObject>( prefabs );
            return list;
        }

        private static void SetLayer( Transform t, int layer )
        {
            t.gameObject.layer = layer;
            foreach ( Transform child in t )
            {
                SetLayer( child, layer );
            }
        }
    }
}
