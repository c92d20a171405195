// Stand-in for the Unity engine: the quality levels; nothing is drawn, so a level only keeps its number.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private const int DefaultLevel = 3;
        private static int _level = DefaultLevel;

        public static string[] names
        {
            get { return (string[])_names.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel( int index )
        {
            SetQualityLevel( index, true );
        }

        /// <summary>
        /// applyExpensiveChanges is ignored in this stub. In Unity it decides whether costly
        /// changes, such as anti-aliasing, are applied at once.
        /// </summary>
        public static void SetQualityLevel( int index, bool applyExpensiveChanges )
        {
            _level = Mathf.Clamp( index, 0, _names.Length - 1 );
        }

        public static void IncreaseLevel( bool applyExpensiveChanges )
        {
            SetQualityLevel( _level + 1, applyExpensiveChanges );
        }

        internal static void Reset()
        {
            _level = DefaultLevel;
        }
    }
}
