// Stand-in for the Unity player loop (plain): runs frames of the stand-in engine; the host and tests drive it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>Game seconds per frame.</summary>
        const float FrameTime = 1f / 30f;

        /// <summary>Runs one frame: time, scene load, Start, FixedUpdate, physics, Update, Invoke timers, LateUpdate, destroys.</summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            SceneManager.RunPendingLoad();
            var list = Behaviours();
            foreach (var b in list)
            {
                if (b.isOn && !b.started)
                {
                    b.started = true;
                    b.Send("Start", null);
                }
            }
            Send(list, "FixedUpdate");
            PhysicsStep();
            Send(list, "Update");
            MonoBehaviour.RunTimers();
            Send(list, "LateUpdate");
            AfterFrame();
            Object.RunPendingDestroys();
        }

        /// <summary>Runs frames until that much unscaled game time has passed.</summary>
        public static void Step(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime * 0.01f;
            while (Time.unscaledTime < end)
            {
                Frame();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours())
            {
                b.Send("OnApplicationPause", paused);
            }
        }

        /// <summary>Sends OnApplicationQuit to every active behaviour, as the player does when the app ends.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours())
            {
                b.Send("OnApplicationQuit", null);
            }
        }

        static partial void PhysicsStep();

        static partial void AfterFrame();

        /// <summary>The scene's root objects (those kept across loads too), in creation order.</summary>
        static List<GameObject> Roots() { return GameObject.roots.ToList(); }

        /// <summary>Enabled behaviours on active scene objects, in hierarchy order.</summary>
        static List<MonoBehaviour> Behaviours()
        {
            return GameObject.SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.isOn).ToList();
        }

        static void Send(List<MonoBehaviour> list, string message)
        {
            foreach (var b in list)
            {
                if (b.isOn && b.started)
                {
                    b.Send(message, null);
                }
            }
        }
    }
}
