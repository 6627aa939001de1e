// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and the
// persistent calls a scene sets up (a target object, a method name and an optional argument).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal class PersistentCall { public Object target; public string method; public object argument; public bool hasArgument; }
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>What the scene's Inspector would set: call target.methodName, with argument if given.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistent.Add(new PersistentCall { target = target, method = methodName });
        /// <summary>
        /// Unity has no runtime API for persistent listeners; they come from the Inspector or from
        /// the editor-only UnityEventTools.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument, hasArgument = true });

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument, hasArgument = p.hasArgument }).ToList();
            return e;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                var all = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == p.method).ToList();
                object[] args = p.hasArgument ? new[] { p.argument } : dynamicArgs;
                // Picks the first method of that name with as many parameters as there are
                // arguments, or else one whose parameters are all optional, which is then called
                // with their default values; Unity instead matches the method by its argument
                // types.
                var m = all.FirstOrDefault(x => x.GetParameters().Length == args.Length)
                    ?? all.FirstOrDefault(x => x.GetParameters().All(q => q.IsOptional));
                if (m == null) { Debug.LogError("no method " + p.method + " on " + p.target); continue; }
                var pars = m.GetParameters();
                var callArgs = pars.Length == args.Length ? args : pars.Select(q => q.DefaultValue).ToArray();
                try { m.Invoke(p.target, callArgs); }
                catch (TargetInvocationException ex) { Engine.LogException(ex.InnerException); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>One scene, built by the player; nothing to load.</summary>
    public static class SceneManager { }
}
