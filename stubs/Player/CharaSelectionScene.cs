// Stand-in for the Unity player: the "CharaSelection" scene. The carousel, which lines up a copy of each
// of PrefabList's characters itself, the "Main Camera" it and the screen's taps see them through, the
// drag tracker, the name and "owned/total" labels and the character token's price. The screen's buttons
// are in the persistent GUI (BootScene, GUIType.CharaSelection).
using UnityEngine;

namespace Player
{
    public static class CharaSelectionScene
    {
        // Below the GUI (which sits at the origin), so the Main Camera's rays meet only the characters.
        // The carousel keeps the selected character at world x 0.
        private static readonly Vector3 CarouselCenter = new Vector3( 0f, -30f, 0f );

        public static void Build()
        {
            MakeCamera();
            Scenes.Make( "DragEventManager", null, typeof( DragEventManager ) );

            // CarouselController looks these up by name and colours them by whether the shown
            // character is owned: the name and its outline.
            CharLabelController labels = Scenes.Make( "CharLabels", null, typeof( CharLabelController ) ).GetComponent<CharLabelController>();
            Scenes.Set( labels, "textCharName", new[]
            {
                Label( "CharaName", new Vector3( 0f, -1f, 0f ) ),
                Label( "CharaName 2", new Vector3( 0.03f, -1.03f, 0.01f ) )
            } );
            Scenes.Set( labels, "textCharCount", new[] { Label( "CharaCount", new Vector3( 0f, 1.8f, 0f ) ) } );
            Label( "PriceTag", new Vector3( 0f, -2f, 0f ) ).gameObject.AddComponent<PriceTag>();

            // Its only children are the characters it makes: it limits its scroll by its child count.
            GameObject go = Scenes.Make( "Carousel", null, typeof( CarouselController ) );
            go.transform.position = CarouselCenter;
            CarouselController carousel = go.GetComponent<CarouselController>();
            carousel.snapPosition = true;
            Scenes.Set( carousel, "marcadorPrefab", MakeMarker() );
            Scenes.Set( carousel, "desaturatedMaterial", new Material( (Shader)null ) );
            Scenes.Set( carousel, "baseMaterial", new Material( (Shader)null ) );
            Scenes.Set( carousel, "lockedColor1", Color.grey );
            Scenes.Set( carousel, "lockedColor2", new Color( 0.22f, 0.22f, 0.22f ) );
            Scenes.Set( carousel, "unlockedColor1", Color.white );
            Scenes.Set( carousel, "unlockedColor2", Color.white );
        }

        // Orthographic, facing the characters: a drag's screen points become world x through it (a
        // perspective camera would put every point at z 0 on the camera itself). About three
        // characters, 0.8 apart, across the portrait screen.
        private static void MakeCamera()
        {
            GameObject go = Scenes.Make( "Main Camera", null, typeof( Camera ) );
            go.tag = "MainCamera";
            go.transform.position = CarouselCenter + new Vector3( 0f, 0.5f, -10f );
            Camera camera = go.GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 2.5f;
            // Under the GUI camera, as in the Game scene.
            camera.depth = -1f;
        }

        // The owned mark over a character: CharaSprite places a copy at the prefab's local position
        // and greys its sprites while the character is not equipped.
        private static GameObject MakeMarker()
        {
            GameObject marker = Engine.CreatePrefab( "Marcador", typeof( SpriteRenderer ) );
            marker.GetComponent<SpriteRenderer>().sprite = new Sprite();
            marker.transform.localPosition = new Vector3( 0f, 1.4f, 0f );
            return marker;
        }

        private static TextMesh Label( string name, Vector3 offset )
        {
            GameObject label = Scenes.Make( name, null, typeof( TextMesh ), typeof( MeshRenderer ) );
            label.transform.position = CarouselCenter + offset;
            return label.GetComponent<TextMesh>();
        }
    }
}
