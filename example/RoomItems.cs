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
			var passport = Widget<Passport>("Widget - Passport", false, true);
			Set(passport, "approveCollider", Key(passport.gameObject, "Approve", 0, 2).GetComponent<Collider>());
			Set(passport, "denyCollider", Key(passport.gameObject, "Deny", 1, 2).GetComponent<Collider>());
			Set(passport, "passportRoot", Obj("PassportRoot", passport.transform).transform);
			var stamp = Tool<Stamp>(passport.transform, "StampRest", null);
			stamp.startsRevealed = true;

			var topDrawer = Widget<TopDrawer>("TopDrawer", revealed: true);
			topDrawer.hammerPryPos = Obj("HammerPryPos", topDrawer.transform).transform;
			var hidden = Obj("HiddenDrawer", topDrawer.transform);
			Set(topDrawer, "hiddenDrawer", hidden);
			topDrawer.phoneKeys = "1234567890".Select((c, i) => Key(topDrawer.gameObject, "Key" + c, i, 3, 0.06f)).ToArray();
			var coupler = Key(topDrawer.gameObject, "Coupler", 13, 3, 0.06f);
			topDrawer.couplerSlot = Set(coupler.AddComponent<SlotForHoldable>(), "holdableType", "Receiver");
			var receiver = Tool<Receiver>(hidden.transform, "Cradle", "Receiver");
			Obj("Dtmf", receiver.transform).AddComponent<DtmfPlayer>();
			Obj("MorseCodeBook", hidden.transform).AddComponent<MorseCodeBook>();
			Obj("FloppyDisk", hidden.transform).AddComponent<FloppyDisk>();
			topDrawer.phoneNumbers = new[]
			{
				new TopDrawer.PhoneNumberInfo { number = "8675309", subtitle = "Jenny? Who is this?", responeClip = Clip("jenny", 2) },
				new TopDrawer.PhoneNumberInfo { number = "6529770", subtitle = "This is the sausage king.", responeClip = Clip("sausage", 2) },
				new TopDrawer.PhoneNumberInfo { number = "5551234", isWargameEnding = true, responeClip = Clip("modem", 2) },
			};
			Key(topDrawer.gameObject, "HammerTarget", 14, 3, 0.06f).AddComponent<TopDrawerHammerTarget>();
			Set(Key(topDrawer.gameObject, "CradleButton", 12, 3, 0.06f).AddComponent<TopDrawerPhoneCradleButton>(), "drawer", topDrawer);

			var coffeePlatform = Widget<CoffeePlatform>("CoffeePlatform", false);
			Tool<CoffeeCup>(coffeePlatform.transform, "CupRest", "CoffeeCup");
			Widget<CoffeeButton>("CoffeeButton");
			var trash = Place("TrashCan");
			Box(trash);
			Set(trash.AddComponent<TrashCan>(), "thrownAwayLocations", new[] { "In1", "In2", "In3" }.Select(n => Obj(n, trash.transform).transform).ToArray());
			for (int i = 0; i < 3; i++)
			{
				var spot = Place("PaperballSpot" + (i + 1));
				var ball = Obj("Paperball" + (i + 1), spot.transform);
				Box(ball, 0.08f);
				ball.AddComponent<AudioSource>();
				ball.AddComponent<Paperball>();
			}
			var gasmaskSpot = Place("GasmaskSpot");
			Box(Obj("Gasmask", gasmaskSpot.transform), 0.08f).gameObject.AddComponent<Gasmask>();

		}
	}
}
