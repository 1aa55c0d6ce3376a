// Stands in for the InControl gamepad library: InputManager's devices and their controls, which the
// host sets; a press shows in WasPressed for the frame it happened in.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        /// <summary>The attached devices; the host attaches one by adding it.</summary>
        public static readonly List<InputDevice> Devices = new List<InputDevice>();

        /// <summary>The last attached device, or InputDevice.Null when none is attached.</summary>
        public static InputDevice ActiveDevice => Devices.Count > 0 ? Devices[Devices.Count - 1] : InputDevice.Null;

        /// <summary>Called by the engine at the end of every frame.</summary>
        internal static void EndFrame()
        {
            foreach (InputDevice d in Devices) d.Commit();
            InputDevice.Null.Commit();
        }
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();

        bool menu;
        public InputControl LeftTrigger { get; } = new InputControl();
        public InputControl RightTrigger { get; } = new InputControl();
        public TwoAxisInputControl RightStick { get; } = new TwoAxisInputControl();
        public bool MenuWasPressed => menu;
        public float LeftMotor { get; private set; }

        public void PressMenu() { menu = true; }

        public void Vibrate(float intensity) { LeftMotor = intensity; }
        public void StopVibration() { Vibrate(0); }

        internal void Commit()
        {
            menu = false;
            LeftTrigger.Commit();
            RightTrigger.Commit();
        }
    }

    public class InputControl
    {
        bool state, last;
        public bool IsPressed => state;
        public bool WasPressed => state && !last;

        public void SetValue(bool pressed) { state = pressed; }
        internal void Commit() { last = state; }
    }

    public class TwoAxisInputControl
    {
        public Vector2 Value { get; private set; }
        public void Set(Vector2 value) { Value = value; }
    }
}
