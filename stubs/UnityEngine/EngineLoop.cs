// Stand-in for the Unity engine: just what the game scripts call, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop (stand-in API, not Unity's): a host calls Step once a frame. Like the engine,
    /// it logs an exception thrown by a script and goes on.
    /// </summary>
    public static class EngineLoop
    {
        private class Routine
        {
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        /// <summary>Runs the routine to its first yield now, the rest in later frames.</summary>
        internal static Coroutine StartRoutine(IEnumerator body)
        {
            Routine r = new Routine { body = body };
            if (Advance(r))
                routines.Add(r);
            return new Coroutine();
        }

        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (Runs(b) && started.Add(b))
                    Call(b, "Start");
            }
            foreach (MonoBehaviour b in all)
            {
                if (Runs(b))
                    Call(b, "Update");
            }
            // Routines belong to no behaviour here, so deactivating the object that started one
            // does not stop it, unlike Unity, which stops a GameObject's coroutines when it is
            // deactivated.
            foreach (Routine r in routines.ToArray())
            {
                if (r.frame < frame && Time.time >= r.resumeAt && !Advance(r))
                    routines.Remove(r);
            }
            // OnGUI runs once a frame here, while Unity may call it several times a frame, once
            // per GUI event.
            GUI.Labels.Clear();
            foreach (MonoBehaviour b in all)
            {
                if (Runs(b))
                    Call(b, "OnGUI");
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.enabled && b.gameObject.activeInHierarchy;
        }

        private static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            r.frame = frame;
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.resumeAt = wait == null ? 0f : Time.time + wait.seconds;
            return true;
        }

        internal static void Call(object target, string method)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
                return;
            }
        }
    }
}
