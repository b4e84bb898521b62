// Stand-in for UnityEngine's yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal Coroutine() { }
    }
}
