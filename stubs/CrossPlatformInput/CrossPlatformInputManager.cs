// Stand-in for Unity Standard Assets' CrossPlatformInputManager (virtual axes and buttons, mobile mode); own code written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Named virtual axes and buttons, as on a phone: the game's Joystick and button handlers (or the start
    /// program through SetAxis/SetButtonDown/SetButtonUp) set them; GetAxis/GetButton* read them. A press or
    /// release reads as Down/Up during the frame after the one it happened in. Emptied by EngineLoop.Reset.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        private static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();
        private static bool hooked;

        private static void Hook()
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnReset += Drop;
            }
        }

        private static void Drop()
        {
            axes.Clear();
            buttons.Clear();
            hooked = false;
            EngineLoop.OnReset -= Drop;
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            Hook();
            axes.Add(axis.name, axis);
        }

        public static void RegisterVirtualButton(VirtualButton button)
        {
            if (buttons.ContainsKey(button.name))
            {
                Debug.LogError("There is already a virtual button named " + button.name + " registered.");
                return;
            }
            Hook();
            buttons.Add(button.name, button);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        public static void UnRegisterVirtualButton(string name)
        {
            buttons.Remove(name);
        }

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        public static bool ButtonExists(string name)
        {
            return buttons.ContainsKey(name);
        }

        /// <summary>
        /// An unknown name reads as 0 here, and as false in the button getters, and nothing is
        /// registered. The Standard Assets mobile input adds a missing axis or button on its first
        /// read. This stub has no standalone mode either, so UnityEngine.Input axes are never read.
        /// </summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        }

        public static bool GetButton(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.GetButton;
        }

        public static bool GetButtonDown(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.GetButtonDown;
        }

        public static bool GetButtonUp(string name)
        {
            VirtualButton button;
            return buttons.TryGetValue(name, out button) && button.GetButtonUp;
        }

        /// <summary>Sets an axis (registering it if needed).</summary>
        public static void SetAxis(string name, float value)
        {
            if (!axes.ContainsKey(name))
            {
                RegisterVirtualAxis(new VirtualAxis(name));
            }
            axes[name].Update(value);
        }

        /// <summary>Presses a button (registering it if needed).</summary>
        public static void SetButtonDown(string name)
        {
            if (!buttons.ContainsKey(name))
            {
                RegisterVirtualButton(new VirtualButton(name));
            }
            buttons[name].Pressed();
        }

        /// <summary>Releases a button (registering it if needed).</summary>
        public static void SetButtonUp(string name)
        {
            if (!buttons.ContainsKey(name))
            {
                RegisterVirtualButton(new VirtualButton(name));
            }
            buttons[name].Released();
        }

        public class VirtualAxis
        {
            private float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }
            public float GetValue { get { return value; } }

            public void Update(float value)
            {
                this.value = value;
            }
        }

        public class VirtualButton
        {
            private int lastPressedFrame = -5;
            private int releasedFrame = -5;
            private bool pressed;

            public VirtualButton(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public void Pressed()
            {
                if (pressed)
                {
                    return;
                }
                pressed = true;
                lastPressedFrame = Time.frameCount;
            }

            public void Released()
            {
                pressed = false;
                releasedFrame = Time.frameCount;
            }

            public bool GetButton { get { return pressed; } }
            public bool GetButtonDown { get { return lastPressedFrame == Time.frameCount - 1; } }
            public bool GetButtonUp { get { return releasedFrame == Time.frameCount - 1; } }
        }
    }
}
