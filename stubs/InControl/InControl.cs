// Stand-in for InControl (input plug-in): devices, action sets bound to keys (read through
// UnityEngine.Input) and device controls, and the touch control components.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        DPadLeft, DPadRight, LeftStickLeft, LeftStickRight,
        Action1, Action2, Action3, Action4,
        LeftTrigger, RightTrigger, Back, Start, Menu
    }

    public enum Key
    {
        LeftArrow = KeyCode.LeftArrow, RightArrow = KeyCode.RightArrow,
        UpArrow = KeyCode.UpArrow, DownArrow = KeyCode.DownArrow,
        D = KeyCode.D, E = KeyCode.E, F = KeyCode.F, L = KeyCode.L, M = KeyCode.M,
        Q = KeyCode.Q, S = KeyCode.S, W = KeyCode.W, Key2 = KeyCode.Alpha2,
        Tab = KeyCode.Tab, Period = KeyCode.Period, Comma = KeyCode.Comma,
        Return = KeyCode.Return, Escape = KeyCode.Escape, Space = KeyCode.Space
    }

    public static class InputManager
    {
        static List<InputDevice> devices;

        public static ReadOnlyCollection<InputDevice> Devices { get; private set; }

        internal static void SetUp()
        {
            if (Devices == null)
            {
                devices = new List<InputDevice>();
                Devices = devices.AsReadOnly();
            }
        }

        public static void AttachDevice(InputDevice device)
        {
            devices.Add(device);
        }
    }

    public class InputDevice
    {
        // What the host has set, what this frame sees and what the frame before saw.
        HashSet<InputControlType> held = new HashSet<InputControlType>();
        HashSet<InputControlType> now = new HashSet<InputControlType>();
        HashSet<InputControlType> before = new HashSet<InputControlType>();
        int frame = -1;

        public void SetPressed(InputControlType control, bool pressed)
        {
            if (pressed)
            {
                held.Add(control);
            }
            else
            {
                held.Remove(control);
            }
        }

        internal bool IsPressed(InputControlType control)
        {
            Sync();
            return now.Contains(control);
        }

        internal bool WasPressed(InputControlType control)
        {
            Sync();
            return now.Contains(control) && !before.Contains(control);
        }

        void Sync()
        {
            if (frame != Time.frameCount)
            {
                frame = Time.frameCount;
                before = now;
                now = new HashSet<InputControlType>(held);
            }
        }
    }

    public class InControlManager : MonoBehaviour
    {
        void Awake()
        {
            InputManager.SetUp();
        }
    }

    public abstract class PlayerActionSet
    {
        public InputDevice Device { get; set; }

        /// <summary>
        /// The name is dropped in this stub, while InControl's own actions keep it as their Name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(this);
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
        {
            return new PlayerOneAxisAction(negative, positive);
        }
    }

    public class PlayerAction
    {
        PlayerActionSet owner;
        List<Key> keys = new List<Key>();
        List<InputControlType> controls = new List<InputControlType>();

        public PlayerAction(PlayerActionSet owner)
        {
            this.owner = owner;
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            this.keys.AddRange(keys);
        }

        public void AddDefaultBinding(InputControlType control)
        {
            controls.Add(control);
        }

        public bool IsPressed
        {
            get
            {
                foreach (Key key in keys)
                {
                    if (Input.GetKey((KeyCode)key)) return true;
                }
                foreach (InputControlType control in controls)
                {
                    if (owner.Device != null && owner.Device.IsPressed(control)) return true;
                }
                return false;
            }
        }

        public bool WasPressed
        {
            get
            {
                foreach (Key key in keys)
                {
                    if (Input.GetKeyDown((KeyCode)key)) return true;
                }
                foreach (InputControlType control in controls)
                {
                    if (owner.Device != null && owner.Device.WasPressed(control)) return true;
                }
                return false;
            }
        }
    }

    public class PlayerOneAxisAction
    {
        PlayerAction negative, positive;

        public PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        public float Value
        {
            // Only -1, 0 or 1 can result here, from digital key and control states; InControl's
            // one-axis actions also report analog values in between.
            get { return (positive.IsPressed ? 1 : 0) - (negative.IsPressed ? 1 : 0); }
        }
    }

    [System.Serializable]
    public class TouchSprite
    {
        public Color IdleColor = Color.white;
    }

    public class TouchButtonControl : MonoBehaviour
    {
        public TouchSprite button = new TouchSprite();
    }

    public class TouchStickControl : MonoBehaviour
    {
    }

    public class TouchManager : MonoBehaviour
    {
        public bool controlsEnabled = true;
        public bool enableControlsOnTouch;
    }
}
