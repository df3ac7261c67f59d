// Stand-in for the Unity engine (UnityEngine): not Unity, only the members that src/ calls, and
// Engine, a frame loop that plays the engine's part for one object.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Pending = System.Collections.Generic.List<(float at, System.Action action)>;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        /// <summary>Calls this object's method of that name, private too, time seconds of game time later.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Later(time, () => Engine.Call(this, methodName));
        }
    }

    public static class Application
    {
        /// <summary>The folder the game is started from; a test may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>The game ends after the current frame.</summary>
        public static void Quit()
        {
            Engine.quitting = true;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>
    /// Start calls Awake on each component, then Start on each. Frame advances game time by its
    /// length, calls Update on each, then runs what has come due; after a frame in which
    /// Application.Quit was called, it calls OnDestroy on each and returns false. What an await
    /// hands back runs on the next frame of the run.
    /// </summary>
    public static class Engine
    {
        internal static bool quitting;
        private static float time;
        private static MonoBehaviour[] components;
        private static Pending pending;

        public static void Start(params MonoBehaviour[] components)
        {
            Engine.components = components;
            time = 0;
            quitting = false;
            pending = new Pending();
            SynchronizationContext.SetSynchronizationContext(new Context());
            foreach (MonoBehaviour component in components) Call(component, "Awake");
            foreach (MonoBehaviour component in components) Call(component, "Start");
        }

        public static bool Frame(float length)
        {
            time += length;
            foreach (MonoBehaviour component in components) Call(component, "Update");
            Pending due;
            lock (pending)
            {
                due = pending.FindAll(p => p.at <= time);
                pending.RemoveAll(p => p.at <= time);
            }
            foreach (var each in due) each.action();
            bool quit = quitting;
            quitting = false;
            if (quit) foreach (MonoBehaviour component in components) Call(component, "OnDestroy");
            return !quit;
        }

        /// <summary>Runs the action on the first later frame that ends delay seconds from now or after.</summary>
        internal static void Later(float delay, Action action)
        {
            lock (pending) pending.Add((time + delay, action));
        }

        internal static void Call(MonoBehaviour component, string methodName)
        {
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }

        private class Context : SynchronizationContext
        {
            private readonly Pending run = pending;

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (this.run) this.run.Add((0, () => callback(state)));
            }
        }
    }
}

// Named in a using of AdManager; a namespace needs a type to reach the compiled stand-in.
namespace UnityEngine.Advertisements
{
    internal class Placeholder { }
}
