using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The endings that are games of their own (BloodyBaby, Cityboom, PapersPlease, Wargames, Coffee).</summary>
	public static partial class Room
	{
		/// <summary>Scene data of those endings: what their prefabs hold.</summary>
		static void WireGameEnding(Ending e, BaseEnding prefab)
		{
		}
	}
}
