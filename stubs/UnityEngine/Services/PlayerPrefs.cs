// Stand-in for the Unity engine: saved preferences, kept in a JSON file so progress survives a restart.
// The file's path comes from the environment variable SNAKE_PLAYERPREFS, else playerprefs.json in the
// user's local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each Set writes the whole file at once. Unity's PlayerPrefs keeps changes in memory and
    /// writes them to disk on Save or when the application quits.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;
        private static string _path;

        // Not Unity API: where the preferences are kept; setting it reads that file.
        public static string path
        {
            get
            {
                if ( _path == null )
                {
                    string env = Environment.GetEnvironmentVariable( "SNAKE_PLAYERPREFS" );
                    _path = string.IsNullOrEmpty( env )
                        ? System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "snake", "playerprefs.json" )
                        : env;
                }
                return _path;
            }
            set
            {
                _path = value;
                _values = null;
            }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if ( _values == null )
                {
                    _values = File.Exists( path )
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>( File.ReadAllText( path ) )
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        private static void Set( string key, object value )
        {
            Values[key] = JsonSerializer.SerializeToElement( value );
            Save();
        }

        public static void Save()
        {
            string dir = System.IO.Path.GetDirectoryName( path );
            if ( !string.IsNullOrEmpty( dir ) )
            {
                Directory.CreateDirectory( dir );
            }
            File.WriteAllText( path, JsonSerializer.Serialize( Values ) );
        }

        public static bool HasKey( string key )
        {
            return Values.ContainsKey( key );
        }

        public static int GetInt( string key, int defaultValue = 0 )
        {
            JsonElement e;
            return Values.TryGetValue( key, out e ) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32( out int v ) ? v : defaultValue;
        }

        public static void SetInt( string key, int value )
        {
            Set( key, value );
        }

        public static string GetString( string key )
        {
            return GetString( key, string.Empty );
        }

        public static string GetString( string key, string defaultValue )
        {
            JsonElement e;
            return Values.TryGetValue( key, out e ) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void SetString( string key, string value )
        {
            Set( key, value );
        }
    }
}
