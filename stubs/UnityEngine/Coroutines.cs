// Stands in for Unity's yield instructions: Coroutine, WaitForSeconds, AsyncOperation and ResourceRequest.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int nextFrame;
        internal float until;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        internal string level;
        internal AsyncOperation() { }
        public float progress { get { return progressValue; } }
        public bool isDone { get { return done; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        internal ResourceRequest() { }
        public Object asset { get { return loaded; } }
    }
}
