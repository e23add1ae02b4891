// Stand-in helper for FairyGUI's frame-driven work (transitions, tweens, movie clips, typing); own code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// Runs the stand-in's timed work on EngineLoop.OnUpdate with unscaled time, and drops all FairyGUI
    /// static state (GRoot, packages, extensions, pending work) on EngineLoop.OnReset.
    /// </summary>
    internal static class FguiLoop
    {
        /// <summary>A step gets the elapsed unscaled seconds and returns true when it is finished.</summary>
        private static readonly List<Func<float, bool>> s_steps = new List<Func<float, bool>>();
        private static bool s_hooked;

        internal static void Ensure()
        {
            if (s_hooked)
            {
                return;
            }
            s_hooked = true;
            EngineLoop.OnUpdate += Update;
            EngineLoop.OnReset += Reset;
        }

        internal static void Add(Func<float, bool> step)
        {
            Ensure();
            s_steps.Add(step);
        }

        private static void Update()
        {
            float dt = Time.unscaledDeltaTime;
            var steps = s_steps.ToArray();
            foreach (var step in steps)
            {
                if (step(dt))
                {
                    s_steps.Remove(step);
                }
            }
        }

        private static void Reset()
        {
            s_steps.Clear();
            GRoot.Drop();
            UIPackage.Drop();
            UIObjectFactory.Drop();
            DragDropManager.Drop();
            DisplayObject.Drop();
        }
    }
}
