using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
	/// <summary>The holdables and where they rest: drawers and tools, the passport and stamp, the top-drawer phone, coffee, paper balls.</summary>
	public static partial class Room
	{
		static void BuildItems()
		{
			var hammerDrawer = Widget<HammerDrawer>("HammerDrawer", false);
			Tool<Hammer>(hammerDrawer.transform, "HammerRest", "Hammer", "Drawer");
			var screwDrawer = Widget<ScrewdriverDrawer>("ScrewdriverDrawer", false);
			Tool<Screwdriver>(screwDrawer.transform, "ScrewdriverRest", "Screwdriver", "Drawer");
			var lightDrawer = Widget<BlackLightDrawer>("BlackLightDrawer", false);
			Tool<BlackLight>(lightDrawer.transform, "BlackLightRest", "BlackLight", "Drawer");
			// The passport widget sits under a holder that stays active while the widget is off (the menu turns it on);
			// taking up the stamp reveals it, a restart closes it again.
			var passport = Widget<Passport>("Passport", false);
			passport.transform.SetParent(Obj("Widget - Passport").transform, true);
			Set(passport, "approveCollider", Key(passport.gameObject, "Approve", 0, 2).GetComponent<Collider>());
			Set(passport, "denyCollider", Key(passport.gameObject, "Deny", 1, 2).GetComponent<Collider>());
			Set(passport, "passportRoot", Obj("PassportRoot", passport.transform).transform);
			var stamp = Tool<Stamp>(passport.transform, "StampRest", null);
			stamp.startsRevealed = true;

			// Shut until the hammer pries it open at its hammer target, which takes the hammer once; then the target's
			// collider is the drawer's own (the coupler comes only from the RYYB code). The phone keys sit on a
			// small-scale phone, so a pressed key dips half a unit of it (1 cm).
			var topDrawer = Widget<TopDrawer>("TopDrawer", false);
			topDrawer.hammerPryPos = Obj("HammerPryPos", topDrawer.transform).transform;
			Key(topDrawer.gameObject, "HammerTarget", 0, 10, 0.06f).AddComponent<TopDrawerHammerTarget>();
			var phone = Obj("Phone", topDrawer.transform);
			phone.transform.localScale = Vector3.one * 0.02f;
			topDrawer.phoneKeys = "1234567890".Select((c, i) => Key(phone, "Key" + c, 10 + i, 10, 3f)).ToArray();
			var coupler = Key(topDrawer.gameObject, "Coupler", 9, 10, 0.06f);
			topDrawer.couplerSlot = Set(coupler.AddComponent<SlotForHoldable>(), "holdableType", "Receiver");
			Set(Key(topDrawer.gameObject, "CradleButton", 8, 10, 0.06f).AddComponent<TopDrawerPhoneCradleButton>(), "drawer", topDrawer);
			var receiver = Tool<Receiver>(topDrawer.transform, "Cradle", "Receiver");
			receiver.transform.parent.localPosition = new Vector3(0, 0.06f, 0);
			Set(Obj("Dtmf", receiver.transform).AddComponent<DtmfPlayer>(), "tones", "0123456789*#".Select(c => Clip("dtmf" + c, 0.2f)).ToArray());
			Obj("MorseCodeBook", topDrawer.transform).AddComponent<MorseCodeBook>();
			Obj("FloppyDisk", topDrawer.transform).AddComponent<FloppyDisk>();
			// Seven service lines that put the caller on hold (looping), the two named numbers, one modem; ten to dial in all.
			topDrawer.phoneNumbers = "2345679".Select(d => new TopDrawer.PhoneNumberInfo { number = d + "11", subtitle = "Please hold.", responeClip = Clip("hold", 2), isLoopingResponse = true }).Concat(new[]
			{
				new TopDrawer.PhoneNumberInfo { number = "8675309", subtitle = "Jenny? Who is this?", responeClip = Clip("jenny", 2), numberOfResponseRepeats = 1, callEndedClip = Clip("click", 1) },
				new TopDrawer.PhoneNumberInfo { number = "6529770", subtitle = "This is the sausage king.", responeClip = Clip("sausage", 2) },
				new TopDrawer.PhoneNumberInfo { number = "5551234", subtitle = "Shall we play a game?", isWargameEnding = true, responeClip = Clip("modem", 2) },
				new TopDrawer.PhoneNumberInfo { number = "invalid", subtitle = "The number you have dialed is not in service.", responeClip = Clip("invalid", 2) },
				new TopDrawer.PhoneNumberInfo { number = "offhook", subtitle = "Please hang up and try again.", responeClip = Clip("offhook", 2) },
			}).ToArray();

			// The cup is put down by using it on the platform itself (its collider), not on a slot.
			var coffeePlatform = Widget<CoffeePlatform>("CoffeePlatform");
			Tool<CoffeeCup>(coffeePlatform.transform, "CupRest", null);
			Widget<CoffeeButton>("CoffeeButton", revealed: true);
			var trash = Place("TrashCan");
			Box(trash);
			Set(trash.AddComponent<TrashCan>(), "thrownAwayLocations", new[] { "In1", "In2", "In3" }.Select(n => Obj(n, trash.transform).transform).ToArray());
			for (int i = 0; i < 3; i++)
			{
				var spot = Place("PaperballSpot" + (i + 1));
				var ball = Obj("Paperball" + (i + 1), spot.transform);
				ball.transform.localPosition = new Vector3(0, 0.04f, 0);
				ball.AddComponent<SphereCollider>().radius = 0.04f;
				ball.AddComponent<AudioSource>();
				ball.AddComponent<Paperball>();
			}
			var gasmaskSpot = Place("GasmaskSpot");
			Box(Obj("Gasmask", gasmaskSpot.transform), 0.08f).gameObject.AddComponent<Gasmask>();

		}
	}
}
