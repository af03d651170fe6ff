// Stand-in for the More Effective Coroutines plugin (MovementEffects.Timing), written from its
// callers in the game's scripts: coroutines of IEnumerator<float> whose yielded value is the time
// to resume at, run frame by frame on the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        class Handle
        {
            internal IEnumerator<float> routine;
            internal int yieldedFrame;
            internal bool killed;
        }

        static Timing instance;
        readonly List<Handle> running = new List<Handle>();

        /// <summary>Resume on the next frame.</summary>
        public static readonly float WaitForOneFrame = float.NegativeInfinity;

        public static float LocalTime => Time.time;

        /// <summary>The time to resume at, to be yielded.</summary>
        public static float WaitForSeconds(float waitTime) => LocalTime + waitTime;

        static Timing Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("Movement Effects");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Timing>();
                }
                return instance;
            }
        }

        /// <summary>Runs the first step at once, the rest on later frames.</summary>
        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            var handle = new Handle { routine = coroutine };
            Instance.running.Add(handle);
            Instance.Advance(handle);
        }

        /// <summary>Stops every running coroutine.</summary>
        public static void KillCoroutines()
        {
            if (instance == null) return;
            foreach (Handle handle in instance.running) handle.killed = true;
            instance.running.Clear();
        }

        void Update()
        {
            foreach (Handle handle in running.ToList())
                if (!handle.killed && handle.yieldedFrame < PlayerLoop.FrameCount && handle.routine.Current <= LocalTime)
                    Advance(handle);
        }

        void Advance(Handle handle)
        {
            bool more;
            try { more = handle.routine.MoveNext(); }
            catch (Exception e) { PlayerLoop.LogException(e); more = false; }
            handle.yieldedFrame = PlayerLoop.FrameCount;
            if (!more || handle.killed) running.Remove(handle);
        }
    }
}
