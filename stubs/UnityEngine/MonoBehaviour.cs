// Stand-in for MonoBehaviour, coroutines and the yield instructions: messages are found by name, as
// in Unity, and an exception thrown by one is logged while the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool Awoken, Started, EnableSent;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.Routines.Add(c);
            c.Step();
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invokes.Add(new Engine.Invocation { Owner = this, Method = methodName, At = Time.time + time, Repeat = repeatRate }); }
        public void CancelInvoke() { Engine.Invokes.RemoveAll(i => i.Owner == this); }
        public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName); }

        /// <summary>Sends a message by name; returns whether the script has it.</summary>
        internal bool Call(string method, object arg = null)
        {
            MethodInfo m = Engine.Method(GetType(), method);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && gameObject.activeInHierarchy) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        object Wait;
        int WaitFrame;
        float WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; Root = routine; Stack.Push(routine); }

        /// <summary>Whether the routine may go on in this phase of the frame.</summary>
        internal bool Ready(Engine.Phase phase)
        {
            if (Done) return false;
            if (Wait is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
            if (phase != Engine.Phase.AfterUpdate || Time.frameCount <= WaitFrame) return false;
            if (Wait is WaitForSeconds) return Time.time >= WaitUntil;
            if (Wait is Coroutine c) return c.Done;
            if (Wait is AsyncOperation op) return op.isDone;
            return true;
        }

        internal void Step()
        {
            while (!Done)
            {
                IEnumerator e = Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Done = true; return; }
                if (!more)
                {
                    Stack.Pop();
                    if (Stack.Count == 0) Done = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { Stack.Push(nested); continue; }
                Wait = y;
                WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) WaitUntil = Time.time + w.Seconds;
                return;
            }
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        /// <summary>
        /// The line counts are dropped in this stub, whereas Unity's TextAreaAttribute keeps them
        /// in its minLines and maxLines fields.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The menu name is dropped in this stub, whereas Unity's AddComponentMenu keeps it as its
    /// componentMenu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
