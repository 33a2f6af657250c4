// Stand-in for the InControl input library (the library and its gamepad drivers are not here): the parts that
// src/InControl and the game's input code use. The one device, InputManager.ActiveDevice, is the keyboard and
// mouse of the engine stand-in: Action1 <- Mouse0/Space/Return (accept), Action2 <- Mouse1/Backspace (cancel),
// Action4 <- R (quick reset), Command <- Escape (pause). Action3 is not mapped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	// Explicit values: saved bindings store them as ints.
	public enum InputControlType
	{
		None = 0,
		Action1 = 1,
		Action2 = 2,
		Action3 = 3,
		Action4 = 4,
		Command = 5,
	}

	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
	}

	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
		bool GetState(InputDevice inputDevice);
	}

	public class InputControl
	{
		public static readonly InputControl Null = new InputControl("None", new KeyCode[0]);

		readonly KeyCode[] keys;

		public InputControl(string handle, KeyCode[] keys)
		{
			Handle = handle;
			this.keys = keys;
		}

		public string Handle { get; private set; }

		public bool IsPressed
		{
			get
			{
				foreach (var k in keys) if (Input.GetKey(k)) return true;
				return false;
			}
		}

		// Held in the previous frame: held now but not just pressed, or just released.
		bool WasPressedBefore
		{
			get
			{
				foreach (var k in keys) if ((Input.GetKey(k) && !Input.GetKeyDown(k)) || Input.GetKeyUp(k)) return true;
				return false;
			}
		}

		public bool WasPressed { get { return IsPressed && !WasPressedBefore; } }
		public bool State { get { return IsPressed; } }
		public float Value { get { return IsPressed ? 1f : 0f; } }
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None", new Dictionary<InputControlType, KeyCode[]>());

		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice(string name, IDictionary<InputControlType, KeyCode[]> map)
		{
			Name = name;
			foreach (var pair in map)
				controls[pair.Key] = new InputControl(string.Join(" / ", Array.ConvertAll(pair.Value, k => k.ToString())), pair.Value);
		}

		public string Name { get; private set; }

		public InputControl GetControl(InputControlType controlType)
		{
			InputControl control;
			return controls.TryGetValue(controlType, out control) ? control : InputControl.Null;
		}

		public bool HasControl(InputControlType controlType) { return controls.ContainsKey(controlType); }

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl Command { get { return GetControl(InputControlType.Command); } }
	}

	public static class InputManager
	{
		static readonly InputDevice keyboardAndMouse = new InputDevice("Keyboard and Mouse", new Dictionary<InputControlType, KeyCode[]>
		{
			{ InputControlType.Action1, new[] { KeyCode.Mouse0, KeyCode.Space, KeyCode.Return } },
			{ InputControlType.Action2, new[] { KeyCode.Mouse1, KeyCode.Backspace } },
			{ InputControlType.Action4, new[] { KeyCode.R } },
			{ InputControlType.Command, new[] { KeyCode.Escape } },
		});

		public static InputDevice ActiveDevice { get { return keyboardAndMouse; } }
	}

	public class PlayerAction
	{
		InputDevice device;

		// The action's own device if one was set, else the active device.
		public InputDevice Device
		{
			get { return device ?? InputManager.ActiveDevice; }
			set { device = value; }
		}
	}

	public static class Utility
	{
		// Every named control of the standard layout is a standard target.
		public static bool TargetIsStandard(InputControlType target)
		{
			return target != InputControlType.None && Enum.IsDefined(typeof(InputControlType), target);
		}
	}
}
