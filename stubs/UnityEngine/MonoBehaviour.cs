// Stand-in for the Unity engine: MonoBehaviour with its messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy), Invoke and coroutines, and the yield instructions and attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private bool onEnableCalled;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy) Enable();
        }

        private void Enable()
        {
            if (onEnableCalled) return;
            onEnableCalled = true;
            Host.Call(this, "OnEnable");
        }

        internal void Disable()
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            Host.Call(this, "OnDisable");
        }

        /// <summary>Deactivating the object calls OnDisable and stops the behaviour's coroutines.</summary>
        internal void Deactivated()
        {
            Disable();
            Host.coroutines.RemoveAll(c => c.owner == this);
        }

        internal void Destroyed()
        {
            Deactivated();
            if (awoken) Host.Call(this, "OnDestroy");
            destroyed = true;
        }

        internal void EnabledChanged()
        {
            if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
            if (enabled) Enable(); else Disable();
        }

        internal bool Running { get { return awoken && enabled && !destroyed && gameObject.activeInHierarchy; } }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.PendingInvoke { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Find(GetType(), methodName, 0).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { Host.coroutines.RemoveAll(c => c.owner == this && c.method == methodName); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A coroutine yielding this resumes at the next frame here, not at the end of the current
    /// frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding the script adds nothing else. Unity adds the required
        /// component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
