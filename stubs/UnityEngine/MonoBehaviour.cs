// Stand-in for the Unity engine's MonoBehaviour, coroutines, Invoke and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // There is no check that the object is active: Unity refuses to start a coroutine on
            // an inactive GameObject and logs an error, while this stub starts it and runs it to
            // its first yield.
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines)
                if (co.owner == this && co.root == routine)
                    co.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines)
                if (co.owner == this)
                    co.done = true;
        }

        /// <summary>
        /// Calls the method of that name, whatever its access, after the delay in scaled time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of nested enumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal float resumeAt;
        internal int frameStarted;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
            frameStarted = Engine.frameCount;
        }

        /// <summary>
        /// Runs the top enumerator up to its next yield.
        /// </summary>
        internal void Advance()
        {
            endOfFrame = false;
            waitingFor = null;
            resumeAt = 0;
            frameStarted = Engine.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                    resumeAt = Time.time + wait.seconds;
                else if (current is WaitForEndOfFrame)
                    endOfFrame = true;
                else if (current is Coroutine other)
                    waitingFor = other;
                return;
            }
        }

        internal bool Ready()
        {
            if (endOfFrame || frameStarted == Engine.frameCount)
                return false;
            if (waitingFor != null)
                return waitingFor.done;
            return Time.time >= resumeAt;
        }
    }
}
