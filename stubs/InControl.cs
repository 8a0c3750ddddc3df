// Stand-in for InControl, the controller library the game reads pads through. Only what the plug-in
// calls: a device with its D-pad, Action4, right stick button and GetControl(type). A host presses,
// holds and releases controls; a press counts as "was pressed" for one frame.
using System.Collections.Generic;

namespace InControl
{
    public enum InputControlType { DPadUp, DPadDown, DPadLeft, DPadRight, Action4, RightStickButton, Back, Select }

    public class InputControl
    {
        private bool down, pressedThisFrame;

        public bool IsPressed => down;
        public bool WasPressed => pressedThisFrame;

        /// <summary>Host: the control goes down (and counts as pressed this frame).</summary>
        public void Press() { pressedThisFrame = !down || pressedThisFrame; down = true; }
        /// <summary>Host: the control comes up.</summary>
        public void Release() { down = false; }
        internal void EndFrame() { pressedThisFrame = false; }
    }

    public class InputDevice
    {
        private readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public InputDevice() { InputManager.Devices.Add(this); }

        public InputControl GetControl(InputControlType type)
        {
            if (!controls.TryGetValue(type, out var c)) controls[type] = c = new InputControl();
            return c;
        }

        public InputControl DPadUp => GetControl(InputControlType.DPadUp);
        public InputControl DPadDown => GetControl(InputControlType.DPadDown);
        public InputControl DPadLeft => GetControl(InputControlType.DPadLeft);
        public InputControl DPadRight => GetControl(InputControlType.DPadRight);
        public InputControl Action4 => GetControl(InputControlType.Action4);
        public InputControl RightStickButton => GetControl(InputControlType.RightStickButton);

        internal void EndFrame() { foreach (var c in controls.Values) c.EndFrame(); }
    }

    public static class InputManager
    {
        public static readonly List<InputDevice> Devices = new List<InputDevice>();

        /// <summary>Called by the engine at the end of every frame: presses last one frame.</summary>
        public static void EndFrame() { foreach (var d in Devices) d.EndFrame(); }
    }
}
