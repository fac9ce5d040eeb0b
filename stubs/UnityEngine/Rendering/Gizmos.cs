// Stand-in for UnityEngine.Gizmos: editor drawing; nothing is drawn, only the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        static Gizmos() { Host.onReset += () => color = Color.white; }

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
