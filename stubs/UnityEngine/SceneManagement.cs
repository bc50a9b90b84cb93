// A stand-in for the Unity engine, not Unity: the active scene, the frame loop that runs its scripts, and UI text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Given by the host: what builds each scene, by build index.</summary>
        public static List<Action> sceneBuilders = new List<Action>();
        static Scene active;
        static int? pending;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect before the next frame's scripts run.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= sceneBuilders.Count) Debug.LogError("Scene " + sceneBuildIndex + " is not in the build");
            else pending = sceneBuildIndex;
        }

        /// <summary>
        /// Runs one frame: a pending scene load, Start once before a script's first Update,
        /// then FixedUpdate and Update on every live, active script; then the frame's Destroys take effect.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            if (pending != null)
            {
                foreach (var g in objects.ToList()) Remove(g);
                doomed.Clear();
                active.buildIndex = pending.Value;
                pending = null;
                sceneBuilders[active.buildIndex]();
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Run("Start", false);
            Run("FixedUpdate", true);
            Run("Update", true);
            foreach (var o in doomed.ToList()) Remove(o);
            doomed.Clear();
            Input.EndFrame();
        }

        static void Run(string message, bool started)
        {
            foreach (var script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (script.started != started || !script.enabled || !script.gameObject.activeInHierarchy || script.destroyed) continue;
                script.started = true;
                Call(script, message);
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.activeInHierarchy);

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (!(o is GameObject g)) return;
            objects.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
        }

        /// <summary>Calls a script's message by reflection, as Unity does; an error is logged and the frame goes on.</summary>
        internal static void Call(object target, string message, object argument = null)
        {
            var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
