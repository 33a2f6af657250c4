using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The room's ambient behaviours, lighting extras and UI (pause menu, settings).</summary>
	public static partial class Room
	{
		static void BuildAmbient()
		{
		}
	}
}
