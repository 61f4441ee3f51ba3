// Stand-in for Unity's coroutine handles and yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal int frame;
        internal float resumeAt;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// True from the start in this stub; in Unity isDone stays false until the operation has
        /// finished.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
