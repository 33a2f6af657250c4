using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The endings: one EndingInfo per Ending with a prefab holding its class, and the posters on the wall.</summary>
	public static partial class Room
	{
		/// <summary>One EndingInfo per Ending: a prefab holding that ending's class, and its poster on the wall.</summary>
		static void BuildEndings()
		{
			var endings = Obj("Endings").AddComponent<Endings>();
			var wall = Obj("Wall");
			foreach (Ending e in Enum.GetValues(typeof(Ending)))
			{
				if (e == Ending.None) continue;
				var info = new EndingInfo { ending = e, music = Clip("music " + e, 30) };
				var type = typeof(Game).Assembly.GetType(EndingClass(e));
				var prefab = Prefab(e + "Ending");
				info.prefab = (BaseEnding)prefab.AddComponent(type);
				WireEnding(e, info.prefab);
				WireGameEnding(e, info.prefab);
				if (e != Ending.Coffee)
				{
					var poster = Place("Poster " + e, wall.transform);
					poster.tag = "PosterSlot";
					Box(poster, 0.2f);
					var art = Obj("Art", poster.transform);
					art.AddComponent<MeshRenderer>();
					info.poster = poster.AddComponent<EndingPoster>();
					Set(info.poster, "art", art);
				}
				endings.endingInfos.Add(info);
			}
		}

		/// <summary>Scene data of the endings that play out in the room (countdown endings, Nuke, Illuminati, Poltergeist,
		/// StanleyParable, OfficeSpace, Peace, LitterBug): what their prefabs hold.</summary>
		static void WireEnding(Ending e, BaseEnding prefab)
		{
			switch (e)
			{
				case Ending.Peace:
					((PeaceEnding)prefab).fxPrefab = Dialog("PeaceDialog", "Nothing happened. That is the best ending.");
					break;
				case Ending.LitterBug:
					Set(prefab, "dialogPrefab", Dialog("LitterbugDialog", "Thank you for tidying up."));
					break;
			}
		}

		static string EndingClass(Ending e)
		{
			switch (e)
			{
				case Ending.Cthulhu: return "CthuluEnding";
				case Ending.LitterBug: return "LitterbugEnding";
				case Ending.OfficeSpace: return "OfficeSpace";
				default: return e + "Ending";
			}
		}
	}
}
