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
			switch (e)
			{
				case Ending.BloodyBaby:
					WireBloodyBaby(prefab);
					break;
				case Ending.Cityboom:
					WireCityboom(prefab);
					break;
				case Ending.Wargames:
					WireWargames((WargamesEnding)prefab);
					break;
				case Ending.Coffee:
					((CoffeeEnding)prefab).creditsScreenPrefab = Credits();
					break;
			}
		}

		/// <summary>A prefab the held hammer can hit.</summary>
		static GameObject HammerTarget<T>(string name) where T : Component
		{
			var go = Prefab(name);
			Box(go, 0.15f);
			go.AddComponent<Animator>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<AudioSource>();
			go.AddComponent<T>();
			return go;
		}

		/// <summary>The baby appears in front of the player; three waves of one, two and three blobs spawn below it.</summary>
		static void WireBloodyBaby(BaseEnding prefab)
		{
			var root = prefab.transform;
			Set(prefab, "babyPrefab", HammerTarget<BloodyBaby>("Baby"));
			Set(prefab, "blobPrefab", HammerTarget<BloodyBlob>("Blob"));
			var streak = Obj("TimerStreak", root).AddComponent<MeshRenderer>();
			streak.sharedMaterial = new Material(Shader.Find("Streak"));
			Set(prefab, "timerStreak", streak);
			// Blood streaks bleed in down the room's walls: their shared material's transition is tweened in.
			var blood = Obj("Bloodstreaks", root).AddComponent<MeshRenderer>();
			blood.sharedMaterial = new Material(Shader.Find("Bloodstreak"));
			Set(blood.gameObject.AddComponent<Bloodstreaks>(), "bloodstreakMaterial", blood.sharedMaterial);
			var spawn = Obj("BabySpawn", root).transform;
			spawn.localPosition = new Vector3(0, 1f, 1.2f);
			Set(prefab, "babySpawnPoint", spawn);
			Set(prefab, "waveRoots", Enumerable.Range(1, 3).Select(w =>
			{
				var wave = Obj("Wave" + w, root).transform;
				wave.localPosition = new Vector3(0, 0.7f, 1.2f);
				for (int i = 0; i < w; i++) Obj("Spot" + (i + 1), wave).transform.localPosition = new Vector3(0.3f * (i - 1), 0, 0);
				return wave;
			}).ToArray());
		}

		static Transform RoomScreen { get { return roots.First(r => r.name == "Screen").transform; } }

		/// <summary>An object of the ending's prefab at the room's screen, facing the player.</summary>
		static GameObject AtScreen(string name, BaseEnding prefab)
		{
			var go = Obj(name, prefab.transform);
			go.transform.localPosition = RoomScreen.position;
			go.transform.localRotation = RoomScreen.rotation;
			return go;
		}

		/// <summary>A UI element (RectTransform) under parent at a canvas position, with a box collider of the given size.</summary>
		static GameObject Rect(string name, Transform parent, float x, float y, float width = 0, float height = 0)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent, false);
			((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
			if (width > 0) go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
			return go;
		}

		/// <summary>The game screen: a canvas of 180 by 70 units in front of the room's screen; the plane starts at height
		/// 60 and flies right one unit a physics step; three buildings 20 wide (heights 20, 30, 40) stand on the floor.
		/// The buildings and the floor are kinematic bodies; the plane and bombs are triggers.</summary>
		static void WireCityboom(BaseEnding prefab)
		{
			var screen = AtScreen("CityboomScreen", prefab);
			Box(screen).size = new Vector3(0.2f, 0.1f, 0.01f);
			screen.AddComponent<CityboomScreen>().startsRevealed = true;
			var canvas = Rect("Canvas", screen.transform, 0, 0);
			canvas.transform.localPosition = new Vector3(-0.09f, -0.04f, 0.01f);
			canvas.transform.localScale = Vector3.one * 0.001f;
			Set(prefab, "screenCanvas", canvas.AddComponent<Canvas>());
			Set(prefab, "planeStartPosition", Rect("PlaneStart", canvas.transform, -10, 60).transform);
			Set(prefab, "startScreen", Rect("StartScreen", canvas.transform, 90, 35));
			Set(prefab, "bombIcons", Enumerable.Range(1, 4).Select(i => Rect("BombIcon" + i, canvas.transform, 5 * i, 68)).ToArray());
			foreach (var name in new[] { "loseScreen", "winScreen" })
			{
				var end = Rect(name, canvas.transform, 90, 35);
				end.SetActive(false);
				Set(prefab, name, end);
			}
			var buildings = Rect("Buildings", canvas.transform, 0, 0);
			buildings.AddComponent<Rigidbody>().isKinematic = true;
			for (int i = 1; i <= 3; i++) Rect("Building" + i, buildings.transform, 40 * i, 5 * i + 5, 20, 10 * i + 10);
			Set(prefab, "buildingsRoot", buildings);
			Rect("Floor", canvas.transform, 90, -2, 200, 4).AddComponent<Rigidbody>().isKinematic = true;
			Set(prefab, "bombExplosionClips", Enumerable.Range(1, 4).Select(i => Clip("explosion" + i)).ToArray());

			var parts = Prefab("CityboomParts");
			var explosion = Rect("Explosion", parts.transform, 0, 0);
			var plane = Rect("Plane", parts.transform, 0, 0, 10, 4);
			plane.GetComponent<Collider>().isTrigger = true;
			Set(plane.AddComponent<CityboomPlane>(), "explosionPrefab", explosion);
			var bomb = Rect("Bomb", parts.transform, 0, 0, 2, 2);
			bomb.GetComponent<Collider>().isTrigger = true;
			Set(bomb.AddComponent<CityboomBomb>(), "explosionPrefab", explosion);
			Set(prefab, "airplanePrefab", plane);
			Set(prefab, "bombPrefab", bomb);
		}

		/// <summary>The wargames screen at the room's screen: its five screens in order (the connecting text crawls on the
		/// first, nine cells on the game screen, the last one's text for the end), the siren and the blast as ending effects.</summary>
		static void WireWargames(WargamesEnding prefab)
		{
			prefab.gameObject.AddComponent<AudioSource>();
			var screen = AtScreen("WargamesScreen", prefab);
			Set(prefab, "warGamesScreen", screen);
			var background = Obj("Background", prefab.transform);
			background.SetActive(false);
			Set(prefab, "backgroundScreen", background);
			var screens = new[] { "Connecting", "Intro", "Board", "Replay", "Win" }.Select(n => Rect(n, screen.transform, 0, 0)).ToArray();
			Set(prefab, "screens", screens);
			var connecting = Rect("ConnectingText", screens[0].transform, 0, 0);
			((RectTransform)connecting.transform).sizeDelta = new Vector2(300, 160);
			var text = connecting.AddComponent<Text>();
			Set(prefab, "connectingText", text);
			Set(prefab, "textCrawler", Set(connecting.AddComponent<TextCrawler>(), "text", text));
			Rect("WinText", screens[4].transform, 0, 0).AddComponent<Text>();
			Set(prefab, "cells", Enumerable.Range(0, 9).Select(i => Rect("Cell" + i, screens[2].transform, i % 3 * 10, -i / 3 * 10).AddComponent<WargamesCell>()).ToArray());
			var siren = Prefab("AirRaidSiren");
			siren.tag = "EndingFX";
			siren.AddComponent<AudioSource>();
			prefab.airRaidSirenPrefab = siren;
			prefab.fxPrefab = Prefab("NukeFX");
			prefab.fxPrefab.tag = "EndingFX";
		}

		/// <summary>The credits at the room's screen: two names with their icons, then the crawl until its footer is up.</summary>
		static GameObject Credits()
		{
			var prefab = Prefab("CreditsScreen");
			prefab.transform.position = RoomScreen.position;
			prefab.transform.rotation = RoomScreen.rotation;
			var screen = prefab.AddComponent<CreditsScreen>();
			var crawl = Obj("CrawlRoot", prefab.transform).transform;
			Set(screen, "CrawlRoot", crawl);
			var footer = Obj("Footer", crawl).transform;
			footer.localPosition = new Vector3(0, -2, 0);
			Set(screen, "CreditsFooterObject", footer);
			screen.credits = new[] { "Design", "Code" }.Select(title => new Credits
			{
				Name = "Someone", Title = title, Icon = Obj(title + "Icon", prefab.transform).AddComponent<SpriteRenderer>()
			}).ToList();
			return prefab;
		}
	}
}
