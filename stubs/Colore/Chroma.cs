// Stand-in for the Colore (Razer Chroma) SDK (the lighting devices are not here): the SDK is "available", and
// SetAll / each device's Clear record the colour last set, readable through Current. Reset by EngineLoop.Reset.
using UnityEngine;

namespace Corale.Colore.Core
{
	public struct Color
	{
		public static readonly Color Black = new Color(0f, 0f, 0f);

		public byte R { get; private set; }
		public byte G { get; private set; }
		public byte B { get; private set; }

		// Channels are 0-1, stored as device bytes 0-255.
		public Color(float red, float green, float blue) : this()
		{
			R = ToByte(red);
			G = ToByte(green);
			B = ToByte(blue);
		}

		static byte ToByte(float v) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f); }

		public override string ToString() { return "(" + R + ", " + G + ", " + B + ")"; }
	}

	public interface IDevice
	{
		Color Current { get; }
		void Clear();
	}

	public interface IKeyboard : IDevice { }
	public interface IMouse : IDevice { }
	public interface IMousepad : IDevice { }
	public interface IHeadset : IDevice { }

	public interface IChroma
	{
		IKeyboard Keyboard { get; }
		IMouse Mouse { get; }
		IMousepad Mousepad { get; }
		IHeadset Headset { get; }
		Color Current { get; }
		void SetAll(Color color);
	}

	public static class Chroma
	{
		static readonly ChromaInstance instance = new ChromaInstance();

		static Chroma() { EngineLoop.Resetting += () => instance.Reset(); }

		/// <summary>
		/// Fixed at true in this stub, unlike Colore, which reports whether the Chroma SDK is
		/// installed on the machine.
		/// </summary>
		public static bool SdkAvailable { get { return true; } }

		public static IChroma Instance { get { return instance; } }

		class Device : IKeyboard, IMouse, IMousepad, IHeadset
		{
			public Color Current { get; set; }
			public void Clear() { Current = Color.Black; }
		}

		class ChromaInstance : IChroma
		{
			readonly Device keyboard = new Device(), mouse = new Device(), mousepad = new Device(), headset = new Device();

			public IKeyboard Keyboard { get { return keyboard; } }
			public IMouse Mouse { get { return mouse; } }
			public IMousepad Mousepad { get { return mousepad; } }
			public IHeadset Headset { get { return headset; } }
			public Color Current { get; private set; }

			public void SetAll(Color color)
			{
				Current = keyboard.Current = mouse.Current = mousepad.Current = headset.Current = color;
			}

			public void Reset() { SetAll(Color.Black); }
		}
	}
}
