// Stand-in for the Unity engine (UnityEngine.dll): only the types and members the game's scripts call.
// Skeleton of the object model; filled in by the object-model part of the stand-in.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public sealed class GameObject : Object
    {
    }
}
