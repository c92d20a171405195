// Stand-in for the Unity player: the scenes of the build, made in code instead of loaded from files,
// and the helpers the builders share. Art (sprites, clips, materials, fonts) is a blank placeholder.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        // Unity's built-in UI layer: GUI buttons, raycast from the "GUI Camera".
        public const int UILayer = 5;
        // The board's floor, which bombs and followers raycast down to.
        public const int GroundLayer = 8;

        public static void Register()
        {
            Engine.RegisterScene( 0, "Loading", LoadingScene.Build );
            Engine.RegisterScene( 1, "Boot", BootScene.Build );
            Engine.RegisterScene( 2, "Game", GameScene.Build );
            Engine.RegisterScene( 3, "CharaSelection", CharaSelectionScene.Build );
            Engine.RegisterScene( 4, "CharaWinScene", CharaWinScene.Build );
        }

        // A named object with the given components, under a parent when one is given.
        public static GameObject Make( string name, Transform parent, params Type[] components )
        {
            GameObject go = new GameObject( name, components );
            if ( parent != null )
            {
                go.transform.SetParent( parent, false );
            }
            return go;
        }

        // Sets a serialized field, as the scene file would, at any access level.
        public static void Set( object target, string field, object value )
        {
            for ( Type t = target.GetType(); t != null; t = t.BaseType )
            {
                FieldInfo f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                if ( f != null )
                {
                    f.SetValue( target, value );
                    return;
                }
            }
            throw new MissingFieldException( target.GetType().Name, field );
        }
    }
}
