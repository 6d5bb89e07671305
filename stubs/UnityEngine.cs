// Stand-in for the Unity engine, which hosts the scripts in src/; it is not Unity. It holds only
// the UnityEngine members the scripts call, and in Engine the engine's part that they rely on:
// frames, Start, coroutines, Invoke and trigger entries.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AudioClip
    {
        public string name;
        public float length; // seconds
    }

    public class AudioSource
    {
        public AudioClip clip;
        public float volume = 1f;
        private float endTime = -1f;

        public bool isPlaying => clip != null && Time.time < endTime;
        public void Play() => endTime = Time.time + (clip?.length ?? 0f);
        public void Stop() => endTime = -1f;
    }

    public class Collider
    {
        public string tag;
        public bool CompareTag(string tag) => this.tag == tag;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour
    {
        private class Routine { public IEnumerator body; public int frame; public float time; }
        private readonly List<Routine> routines = new();
        private readonly List<(string method, float time)> invokes = new();
        internal bool started;

        public MonoBehaviour() => Engine.behaviours.Add(this);

        public void StartCoroutine(IEnumerator routine) => Resume(new Routine { body = routine });
        public void StopAllCoroutines() => routines.Clear();
        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        private void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext())
                return;
            routine.frame = Engine.frame + 1;
            routine.time = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0f);
            routines.Add(routine);
        }

        internal void Tick()
        {
            foreach (var invoke in invokes.ToArray())
                if (Time.time >= invoke.time && invokes.Remove(invoke))
                    Call(invoke.method);
            foreach (var routine in routines.ToArray())
                if (routines.Contains(routine) && Engine.frame >= routine.frame && Time.time >= routine.time)
                    Resume(routine);
        }
    }

    /// <summary>The engine's frame loop; every MonoBehaviour created joins it.</summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static int frame;

        /// <summary>Runs one frame of the given length: Start where due, then Invoke timers and coroutines.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Tick();
            }
        }

        /// <summary>Delivers OnTriggerEnter, as the physics does when a collider walks into the trigger.</summary>
        public static void TriggerEnter(MonoBehaviour trigger, Collider other) => trigger.Call("OnTriggerEnter", other);

        /// <summary>Empties the scene and sets game time back to 0.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            frame = 0;
            Time.time = 0f;
        }
    }
}
