// Stand-in for the Unity player: scene 0, the loading screen. It holds FirstScene with its label and
// the objects of the ads library and the store, which keep themselves across scenes.
using BxLib.BxAds;
using UnityEngine;

namespace Player
{
    public static class LoadingScene
    {
        public static void Build()
        {
            Scenes.Make( "BxAds", null, typeof( BxAds ) );
            SnakeStore store = Scenes.Make( "SnakeStore", null, typeof( SnakeStore ) ).GetComponent<SnakeStore>();
            Scenes.Set( store, "_characterNames", Characters.Names.Clone() );

            GameObject camera = Scenes.Make( "Main Camera", null, typeof( Camera ) );
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3( 0f, 0f, -10f );
            TextMesh label = Scenes.Make( "StartText", null, typeof( TextMesh ) ).GetComponent<TextMesh>();
            FirstScene first = Scenes.Make( "FirstScene", null, typeof( FirstScene ) ).GetComponent<FirstScene>();
            Scenes.Set( first, "startText", label );
        }
    }
}
