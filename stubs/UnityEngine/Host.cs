// Stand-in for the Unity engine's player loop, clock and input, which can't be had here. Host is not
// Unity's API: it is the host's part, with which the example and the tests drive the game frame by
// frame.
using System;

namespace UnityEngine
{
    public static class Host
    {
        internal static int frameCount;
        internal static double now;
        static double fixedNow;
        static bool click;

        /// <summary>
        /// One frame of 1/60 s scaled by Time.timeScale: Start for new scripts, the fixed steps of
        /// 0.02 s with physics, Update, coroutines and Invoke calls, animations, then the destroys.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Input.down = click;
            click = false;
            float dt = Time.timeScale / 60f;
            now += dt;
            Starts();
            while (fixedNow + Time.fixedDeltaTime <= now + 1e-6)
            {
                fixedNow += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Starts();
            SendAll("Update");
            foreach (MonoBehaviour mb in World.All<MonoBehaviour>())
            {
                if (mb.gameObject.activeInHierarchy)
                {
                    mb.RunRoutines();
                }
            }
            foreach (Animation animation in World.All<Animation>())
            {
                if (animation.isEnabled && animation.gameObject.activeInHierarchy)
                {
                    animation.Tick(dt);
                }
            }
            World.FlushDestroys();
            Input.down = false;
        }

        /// <summary>The message to every started, enabled script on an active object.</summary>
        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in World.All<MonoBehaviour>())
            {
                if (mb.started && mb.isEnabled && mb.gameObject.activeInHierarchy)
                {
                    mb.Send(message);
                }
            }
        }

        static void Starts()
        {
            foreach (MonoBehaviour mb in World.All<MonoBehaviour>())
            {
                if (mb.awoken && !mb.started && mb.isEnabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
        }

        /// <summary>Frames until that much unscaled time has passed, so it also ends while the game is paused.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>Mouse button 0 goes down at that screen point for the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            click = true;
        }

        /// <summary>Every object destroyed, time back to 0, the time scale to 1, no scene loaded.</summary>
        public static void Reset()
        {
            World.Clear();
            Physics.Clear();
            now = 0;
            fixedNow = 0;
            click = false;
            Input.down = false;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            SceneManagement.SceneManager.active = new SceneManagement.Scene();
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static bool down;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }
    }
}
