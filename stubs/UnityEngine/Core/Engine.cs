// Stand-in for the Unity engine: the engine's object registry, script lifecycle, destruction and frame loop (not public API).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Engine state: live objects, pending Start calls, destructions, and one frame of the player loop.</summary>
    internal static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();

        static bool destroyedSinceCompact;
        internal static bool quitRequested;
        internal static int exitCode;

        // ---------------------------------------------------------------- registry

        internal static void RegisterGameObject(GameObject go) => gameObjects.Add(go);
        internal static void RegisterComponent(Component c) => components.Add(c);

        internal static T[] FindAll<T>() where T : Object
        {
            var list = new List<T>();
            if (typeof(T) == typeof(GameObject))
            {
                foreach (var go in gameObjects) if (!go.m_Destroyed && go.activeInHierarchy) list.Add(go as T);
                return list.ToArray();
            }
            foreach (var c in components)
                if (!c.m_Destroyed && c is T t && c.m_GameObject.activeInHierarchy) list.Add(t);
            return list.ToArray();
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var c in components) if (!c.m_Destroyed) yield return c;
        }

        internal static List<GameObject> RootObjects()
        {
            var roots = new List<GameObject>();
            foreach (var go in gameObjects) if (!go.m_Destroyed && go.transform.parentInternal == null) roots.Add(go);
            return roots;
        }

        // ---------------------------------------------------------------- messages

        sealed class Messages
        {
            /// <summary>
            /// This stub looks up only these eight messages. FixedUpdate, collision and trigger
            /// callbacks, OnGUI and every other Unity message are never called here, whereas Unity
            /// calls them on any script that defines them.
            /// </summary>
            public MethodInfo Awake, Start, Update, LateUpdate, OnDestroy, OnEnable, OnDisable, OnApplicationQuit;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        static Messages MessagesOf(Type t)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue(t, out var m)) return m;
                m = new Messages
                {
                    Awake = Find(t, "Awake"), Start = Find(t, "Start"), Update = Find(t, "Update"), LateUpdate = Find(t, "LateUpdate"),
                    OnDestroy = Find(t, "OnDestroy"), OnEnable = Find(t, "OnEnable"), OnDisable = Find(t, "OnDisable"),
                    OnApplicationQuit = Find(t, "OnApplicationQuit"),
                };
                messageCache[t] = m;
                return m;
            }
        }

        static MethodInfo Find(Type t, string name)
        {
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                var mi = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null) return mi;
            }
            return null;
        }

        static object Call(MonoBehaviour mb, MethodInfo mi)
        {
            if (mi == null) return null;
            try { return mi.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void AfterAttach(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.m_GameObject.activeInHierarchy) Awake(mb);
            }
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            var m = MessagesOf(mb.GetType());
            if (m.Update != null) mb.m_Update = (Action)Delegate.CreateDelegate(typeof(Action), mb, m.Update, false);
            if (m.LateUpdate != null) mb.m_LateUpdate = (Action)Delegate.CreateDelegate(typeof(Action), mb, m.LateUpdate, false);
            Call(mb, m.Awake);
            if (!mb.m_Destroyed && mb.enabled) Call(mb, m.OnEnable);
            if (!mb.m_StartQueued) { mb.m_StartQueued = true; pendingStart.Add(mb); }
        }

        /// <summary>An object became active in the hierarchy: wake the scripts below it that have not woken yet.</summary>
        internal static void OnBecameActive(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(false))
                if (!c.m_Awoken) Awake(c);
        }

        /// <summary>An object became inactive: its subtree's coroutines stop.</summary>
        internal static void OnBecameInactive(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (c.m_Coroutines.Count > 0) c.StopAllCoroutines();
        }

        static void RunPendingStarts()
        {
            if (pendingStart.Count == 0) return;
            var batch = pendingStart.ToArray();
            foreach (var mb in batch)
            {
                if (mb.m_Destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.enabled || !mb.m_GameObject.activeInHierarchy) continue; // waits until enabled
                pendingStart.Remove(mb);
                mb.m_Started = true;
                var r = Call(mb, MessagesOf(mb.GetType()).Start);
                if (r is System.Collections.IEnumerator e && !mb.m_Destroyed)
                {
                    try { mb.StartCoroutine(e); } catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }

        static void RunUpdates(bool late)
        {
            var batch = behaviours.ToArray();
            foreach (var mb in batch)
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.enabled || !mb.m_GameObject.activeInHierarchy) continue;
                var a = late ? mb.m_LateUpdate : mb.m_Update;
                if (a != null) Call(a);
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));

        static void RunDueDestroys()
        {
            if (destroyQueue.Count == 0) return;
            float now = Time.time;
            var due = new List<Object>();
            for (int i = 0; i < destroyQueue.Count; i++)
                if (destroyQueue[i].at <= now) { due.Add(destroyQueue[i].obj); destroyQueue.RemoveAt(i); i--; }
            foreach (var o in due) DestroyNow(o);
        }

        /// <summary>Drops destroyed objects from the registry lists (once per frame, so that mass destruction stays linear).</summary>
        static void Compact()
        {
            if (!destroyedSinceCompact) return;
            destroyedSinceCompact = false;
            gameObjects.RemoveAll(o => o.m_Destroyed);
            components.RemoveAll(o => o.m_Destroyed);
            behaviours.RemoveAll(o => o.m_Destroyed);
            pendingStart.RemoveAll(o => o.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_Dying) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogWarning("Can't destroy Transform component; destroy the GameObject instead."); break;
                case Component c:
                    DestroyComponent(c);
                    c.m_GameObject?.components.Remove(c);
                    break;
                default: obj.m_Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.GetComponentsInChildren<Component>(true);
            var objs = new List<GameObject>();
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) objs.Add(t.gameObject);
            foreach (var o in objs) o.m_Dying = true;
            foreach (var c in all) c.m_Dying = true;
            // OnDestroy first (while the objects still exist), then the stand-in hooks, then mark.
            foreach (var c in all) if (c is MonoBehaviour mb) DestroyMessages(mb);
            foreach (var c in all) SafeHook(c);
            foreach (var c in all) c.m_Destroyed = true;
            go.transform.DetachForDestroy();
            foreach (var o in objs) o.m_Destroyed = true;
            destroyedSinceCompact = true;
            Transform.Touch();
        }

        static void DestroyComponent(Component c)
        {
            c.m_Dying = true;
            if (c is MonoBehaviour mb) DestroyMessages(mb);
            SafeHook(c);
            c.m_Destroyed = true;
            destroyedSinceCompact = true;
            Transform.Touch();
        }

        static void DestroyMessages(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            mb.StopAllCoroutines();
            if (!mb.m_Awoken) return;
            var m = MessagesOf(mb.GetType());
            if (mb.enabled && mb.m_GameObject.activeInHierarchy) Call(mb, m.OnDisable);
            Call(mb, m.OnDestroy);
        }

        static void SafeHook(Component c)
        {
            try { c.OnStandInDestroy(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- instantiate

        internal static GameObject CloneHierarchy(GameObject src, Transform parent, bool worldPositionStays)
        {
            var copy = CloneOne(src, null, src == null ? "" : src.name + "(Clone)");
            var t = copy.transform;
            if (parent != null)
            {
                if (worldPositionStays) { var p = src.transform.position; var r = src.transform.rotation; t.SetParent(parent, false); t.SetPositionAndRotation(p, r); }
                else t.SetParent(parent, false);
            }
            return copy;
        }

        static GameObject CloneOne(GameObject src, Transform parent, string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.layer = src.layer;
            var st = src.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = go.AddComponent(c.GetType());
                CopyFields(c, n);
            }
            for (int i = 0; i < st.childCount; i++) CloneOne(st.GetChild(i).gameObject, go.transform, st.GetChild(i).gameObject.name);
            if (src.activeSelf) go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Unity clones only serialized fields and points references to objects inside the copied
        /// hierarchy at their copies. This stub copies every non-readonly instance field as is,
        /// private ones included. A reference field in a clone still points at the source object or
        /// its children, and a list or array is shared with the source rather than copied.
        /// </summary>
        static void CopyFields(Component from, Component to)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(to, f.GetValue(from));
        }

        // ---------------------------------------------------------------- frame

        /// <summary>One frame of the player loop (the clock has been set by the caller).</summary>
        internal static void RunFrame(double now, float nominalInterval)
        {
            Time.BeginFrame(now, nominalInterval);                 // 1 time
            InputSystem.InputState.BeginFrame();                   // 2 input edges
            RunPendingStarts();                                    // 3 Start
            RunUpdates(false);                                     // 4 Update
            Coroutines.Resume(false);                              // 5 coroutines (null, WaitForSecondsRealtime)
            MainThreadContext.Drain();                             // 6 posted continuations
            RunUpdates(true);                                      // 7 LateUpdate
            EngineHooks.RunUiUpdate();                             // 8 UI update
            Coroutines.Resume(true);                               // 9 end of frame
            ScreenCapture.WritePending();
            RunDueDestroys();
            Compact();
        }

        /// <summary>After Application.Quit: OnApplicationQuit, destroy every live object (OnDestroy), save PlayerPrefs.</summary>
        internal static void Shutdown()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, MessagesOf(mb.GetType()).OnApplicationQuit);
            foreach (var go in RootObjects()) DestroyNow(go);
            foreach (var (o, _) in destroyQueue) if (!(o is GameObject) && !(o is Component)) o.m_Destroyed = true;
            destroyQueue.Clear();
            Compact();
            try { PlayerPrefs.Save(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Forgets every object without messages (a fresh engine for the next test).</summary>
        internal static void Reset()
        {
            foreach (var go in gameObjects) go.m_Destroyed = true;
            foreach (var c in components) c.m_Destroyed = true;
            gameObjects.Clear(); components.Clear(); behaviours.Clear(); pendingStart.Clear(); destroyQueue.Clear();
            Coroutines.Clear();
            quitRequested = false; exitCode = 0;
            Transform.Touch();
        }
    }

    /// <summary>Hooks that other parts of the stand-in (UI Toolkit) fill in with partial methods of the same class.</summary>
    internal static partial class EngineHooks
    {
        /// <summary>Frame step 8: due scheduled items, then generateVisualContent of dirty elements.</summary>
        static partial void UiUpdate();
        /// <summary>Screen.SetResolution changed the screen size.</summary>
        static partial void ScreenResized();
        /// <summary>The engine was reset for a fresh scene (tests).</summary>
        static partial void EngineReset();

        internal static void RunUiUpdate()
        {
            try { UiUpdate(); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void RunScreenResized() => ScreenResized();
        internal static void RunEngineReset() => EngineReset();
    }
}
