// Stand-in for the Unity engine: art assets, kept as plain named objects (nothing is drawn or played).
namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }
}
