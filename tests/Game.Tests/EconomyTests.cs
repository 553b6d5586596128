/*
 * Checks the game's money and ad paths by driving the loaded scene through its own UI. The paths
 * covered are ad requests with and without an ad service, the promo page, analytics of money
 * ranges, the bonus panel, shops reached by door, zone or direct entry, gift and loot boxes, and
 * ad-rewarded offers. A tap is made by handing one press and one release at an image's position to
 * a UIPointerDownUpElements group. Private UI parts are reached through a reflection helper that
 * searches the base classes for a named field. Analytics are checked by sending a unique marker
 * line and reading what was sent after it. Where a rewarded video is needed, the test marks one as
 * loaded through Appodeal.LoadedTypes, fires the listener's finish callback itself, and clears the
 * flag in a finally block.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppodealAds.Unity.Api;
using Bonuses;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EconomyTests : PlayerTestBase
	{
		[Fact]
		public void AdServiceAnswersNotLoadedWhenNoBackEndHasAnAd()
		{
			Load(GameScenes.Game);
			Frames(2);
			AdStateResult result = AdStateResult.None;
			int calls = 0;
			// No ad is loaded, so the call returns false and reports NoLoad through its callback
			// exactly once. That happens before it returns, since no frame runs before the
			// asserts.
			bool shown = AdGenerator.Static_ShowAnyAD(true, 0, r => { result = r; calls++; });
			Assert.False(shown);
			Assert.Equal(AdStateResult.NoLoad, result);
			Assert.Equal(1, calls);
			Assert.False(AdGenerator.Static_CanShowAnyAD(true));
		}

		[Fact]
		public void WithoutTheAdServiceEveryAdRequestAnswersError()
		{
			Load(GameScenes.Game);
			Frames(1);
			// Destroy takes effect at the end of the frame, hence the frame after it. With the ad
			// service gone, the static entry points answer Error rather than NoLoad.
			UnityEngine.Object.Destroy(EconomyArea.Ads.gameObject);
			Frames(1);
			AdStateResult result = AdStateResult.None;
			Assert.False(AdGenerator.Static_ShowRewardVideo(true, r => result = r));
			Assert.Equal(AdStateResult.Error, result);
		}

		/// <summary>A first start: the menu's PromoSDK reads the JSON served here while the first scene loads, and the game's start opens the page.</summary>
		[Fact]
		public void PromoPageOpensOnAFirstStartFromTheJsonServedHere()
		{
			// Port 0 lets the system pick a free loopback port, read back from LocalEndpoint, so
			// the promo URL can point at this listener.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			string requested = null;
			// The server answers exactly one request with a single read of up to 4096 bytes. It
			// keeps the request line's second space-separated token, the path, for example
			// "/json/x.json?v=1" from "GET /json/x.json?v=1 HTTP/1.1".
			var server = Task.Run(() =>
			{
				using (var client = listener.AcceptTcpClient())
				using (var stream = client.GetStream())
				{
					var buffer = new byte[4096];
					int n = stream.Read(buffer, 0, buffer.Length);
					requested = Encoding.ASCII.GetString(buffer, 0, n).Split(' ')[1];
					string body = "{\"needShowPage\":\"true\",\"portrait\":\"false\",\"urlAndroid\":\"http://127.0.0.1/page\"}";
					// Content-Length can be body.Length because the body is ASCII, one byte per
					// character. needShowPage true asks the promo to open its page.
					string head = "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
					var bytes = Encoding.ASCII.GetBytes(head + body);
					stream.Write(bytes, 0, bytes.Length);
				}
			});
			try
			{
				Load((int)Scenes.Menu);
				// The promo's JSON URL is pointed at this listener after the menu scene loads and
				// before its first frame runs.
				Build.Set(EconomyArea.Promo, "m_JsonUrlTag", "http://127.0.0.1:" + port + "/json/");
				Frames(1);
				// Waits up to five seconds for the server task to finish. False means no request
				// was answered in that time.
				Assert.True(server.Wait(5000));
				// Each round sleeps 50 ms and runs a frame, up to 100 rounds or about five
				// seconds, until PromoSDK.IsOneShot turns true.
				for (int i = 0; i < 100 && !PromoSDK.IsOneShot; i++)
				{
					Thread.Sleep(50);
					Frames(1);
				}
				// Only the prefix is checked: the app identifier and the start of the v parameter,
				// whose value the test does not fix.
				Assert.StartsWith("/json/" + Application.identifier + ".json?v=", requested);
				Assert.Equal(GameScenes.Tutorial, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
				// The page opening is seen through its analytics message. The page URL itself is
				// not asserted.
				Assert.Contains("Begin Loading: Open Browser", UserAnalytics.SentMessages);
			}
			finally
			{
				// Stopping in finally frees the port even when an assert fails. A server task
				// still blocked in AcceptTcpClient then ends with a SocketException.
				listener.Stop();
			}
		}

		[Fact]
		public void AfterARestartEachMoneyRangeReachedIsSentOnce()
		{
			LoadGame();
			Frames(2);
			var first = PlayerForCurrency();
			TapButton(HudArea.GamePanel.UIMiniMap.Button, 0);
			// The pause panel's reload button restarts the game. The loop waits up to 30 frames
			// for PlayerController.I to become a new instance, then two more frames pass.
			HudArea.InfoGame.transform.Find("ReloadButton").GetComponent<Button>().OnPointerClick(new PointerEventData());
			for (int i = 0; i < 30 && PlayerController.I == first; i++) Frames(1);
			Frames(2);
			var player = PlayerForCurrency();
			var before = Mark();
			// Money goes to 6000, then 100, then 7000. The move back into 5000-10000 must not be
			// sent a second time, so three messages are expected in all. The 1000-5000 range is
			// also recorded as reached in PlayerPrefs.
			player.ControlCurrency.Money = 6000;
			player.ControlCurrency.Money = 100;
			player.ControlCurrency.Money = 7000;
			var sent = SentSince(before);
			Assert.Equal(3, sent.Count);
			Assert.Contains(sent, m => m.Contains("0-1000") && m.Contains("MONEY"));
			Assert.Contains(sent, m => m.Contains("5000-10000"));
			Assert.Equal("1", PlayerPrefs.GetString("1000-5000"));
		}

		[Fact]
		public void BonusPanelOffersOnlyAnAdWithoutEnoughMoneyAndAnUnloadedAdGivesNothing()
		{
			LoadGame();
			var player = PlayerForCurrency();
			var mark = Mark();
			OpenBonusPanel();
			// The money is set after the panel opens, and 500 is too little for the jet pack, as
			// the NoCurrency message confirms.
			player.ControlCurrency.Money = 500;

			var info = ChooseBonus(BonusTypes.JetPack);
			Assert.Contains(SentSince(mark), m => m.Contains("<Bonus><Open><JetPack><NoCurrency>"));
			// Button 1 is the money purchase. Tapped without enough money, it must neither charge
			// nor send a Buy message.
			TapButton(BuyWindowButtons(), 1);
			Assert.Equal(500, player.ControlCurrency.Money);
			Assert.DoesNotContain(SentSince(mark), m => m.Contains("<Buy>"));

			// Button 2 asks for an ad. With none loaded, nothing is watched or paid, NoLoad is
			// sent, and the user message panel shows the not-loaded text.
			TapButton(BuyWindowButtons(), 2);
			Assert.Equal(0, info.WatchedCount);
			Assert.Equal(500, player.ControlCurrency.Money);
			Assert.Contains(SentSince(mark), m => m.Contains("<Bonus><Buy><JetPack><Ads><NoLoad><No>"));
			// The message panel, its attention window and its text are private fields, reached
			// through Field.
			var message = (UIMessageForUser)Field(ControllerMessageForUser.I, "UIMessagePanel");
			Assert.True(message.gameObject.activeSelf);
			Assert.Contains("ADVERTISING IS NOT LOADED", ((Text)Field(Field(message, "m_AttentionWindow"), "m_Text")).text);
		}

		[Fact]
		public void BonusPanelSellsABonusForMoney()
		{
			StaticData.LoadPlayerData();
			LoadGame();
			var player = PlayerForCurrency();
			OpenBonusPanel();
			player.ControlCurrency.Money = 1000;
			var mark = Mark();
			ChooseBonus(BonusTypes.Shotgun);
			TapButton(BuyWindowButtons(), 1);
			// A balance of 1000 that falls to 200 shows the shotgun bonus costs 800 here. The
			// bonus grants weapon kind Stack_1798 at index 0.
			Assert.Equal(200, player.ControlCurrency.Money);
			Assert.True(player.ControlWeapon.CheckAvailable(WeaponsKinds.Stack_1798, 0));
			Assert.Contains(SentSince(mark), m => m.Contains("<Bonus><Buy><Shotgun><Money><Yes>"));

			// Closing must also hide the pause panel and restore time scale 1, so the panel leaves
			// no pause behind.
			CloseBonusPanel();
			Assert.False(EconomyArea.BonusPanelUI.IsActive);
			Assert.False(HudArea.PausePanel.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheTankBonusMarksItsTankOnTheMinimap()
		{
			LoadGame();
			OpenBonusPanel();
			// A large balance keeps the purchase from failing on price.
			PlayerForCurrency().ControlCurrency.Money = 100000;
			ChooseBonus(BonusTypes.Tank);
			TapButton(BuyWindowButtons(), 1);
			CloseBonusPanel();
			Frames(2);
			// Without an includeInactive argument, only icons in active objects are searched. The
			// mark must also have its own ActiveSelf set.
			var mark = Array.Find(HudArea.GamePanel.UIMiniMap.MinimapIconsRoot.GetComponentsInChildren<Maps.MiniMapIcon>(), i => i.Icon.sprite.name == "MarkCAR");
			Assert.True(mark != null && mark.ActiveSelf);
		}

		/// <summary>The free-spot search reads the prefabs' measured size, so the tank is not put where the fire truck stands.</summary>
		[Fact]
		public void TheFireTruckAndTheTankBoughtOneAfterTheOtherStandApart()
		{
			LoadGame();
			OpenBonusPanel();
			PlayerForCurrency().ControlCurrency.Money = 100000;
			ChooseBonus(BonusTypes.FireTruck);
			TapButton(BuyWindowButtons(), 1);
			ChooseBonus(BonusTypes.Tank);
			TapButton(BuyWindowButtons(), 1);
			CloseBonusPanel();
			Frames(2);
			var cars = UnityEngine.Object.FindObjectsOfType<CarInfo>();
			var a = Array.Find(cars, c => c.Kind == CarsKinds.FireEngine).GetComponentInChildren<BoxCollider>().bounds;
			var b = Array.Find(cars, c => c.Kind == CarsKinds.Tank).GetComponentInChildren<BoxCollider>().bounds;
			// The bounds count as apart when one box lies wholly to one side of the other on x or
			// on z. For example, a.max.x 3 and b.min.x 4 passes. Heights are not compared.
			Assert.True(a.max.x <= b.min.x || b.max.x <= a.min.x || a.max.z <= b.min.z || b.max.z <= a.min.z);
		}

		/// <summary>Through the door: the shop's camera, then the window's buttons (the pistol for money, refused without, the shotgun for gems); the exits close both windows and give back the main camera.</summary>
		[Fact]
		public void WeaponShopBehindItsDoorSwitchesToItsCameraAndSellsForMoneyOrGems()
		{
			LoadGame();
			var player = PlayerForCurrency();
			Frames(5);
			player.ControlCurrency.Money = 100;
			player.ControlCurrency.Gems = 20;
			// Moving the player onto the shop's door position brings up the entry dialog within
			// three frames. Its button 1 accepts.
			player.PlayerTarget.transform.position = EconomyArea.WeaponShopPosition;
			Frames(3);
			var dialog = (UserMessages.UIUserDialogMessage)Field(HudArea.Messages, "m_UIUserDialogMessagePanel");
			TapButton((UIPointerDownUpElements)Field(dialog, "Buttons"), 1);
			Assert.IsType<WeaponShopCamera>(CameraUtillity.GetManageActiveCamera());
			Assert.True(CameraUtillity.GetActiveCamera().enabled);
			var ui = EconomyArea.ShopUI;
			// The window opens on G-17, the pistol.
			Assert.Equal("G-17", ui.Items.InfoItems.Name.text);
			// The weapon window made the preview camera's texture; this window shows it as well.
			Assert.NotNull(ui.ModelView.Img.texture);

			// 100 is too little for the pistol, so the money buy is refused. With 1000 the balance
			// then falls to 700, which shows the pistol costs 300.
			TapButton(ui.ButtonsStore.BuyButtonsTrigger, (int)CurrencyType.MONEY);
			Assert.Equal(100, player.ControlCurrency.Money);
			player.ControlCurrency.Money = 1000;
			TapButton(ui.Categories.CategoryButtons, 0);
			TapButton(ui.ButtonsStore.BuyButtonsTrigger, (int)CurrencyType.MONEY);
			Assert.Equal(700, player.ControlCurrency.Money);

			TapButton(ui.Categories.CategoryButtons, 1);
			// 20 gems falling to 5 shows the shotgun costs 15 gems. The money is untouched.
			TapButton(ui.ButtonsStore.BuyButtonsTrigger, (int)CurrencyType.GEMS);
			Assert.Equal(5, player.ControlCurrency.Gems);
			Assert.Equal(700, player.ControlCurrency.Money);
			Assert.True(player.ControlWeapon.CheckAvailable(WeaponsKinds.Stack_1798, 0));

			// Closing the shop window leaves the weapon shop's other UI up. Its exit button, three
			// private fields deep, gives back the main camera.
			ui.transform.Find("Close").GetComponent<Button>().OnPointerClick(new PointerEventData());
			Assert.False(ui.IsActive);
			TapButton((UIPointerDownUpElements)Field(Field(Field(EconomyArea.WeaponShop, "m_AnotherUI"), "m_Other"), "m_ExitButton"), 0);
			Assert.IsType<MainCameraWrapper>(CameraUtillity.GetManageActiveCamera());
		}

		[Fact]
		public void ClothesShopSellsAClothForMoney()
		{
			LoadGame();
			var player = PlayerForCurrency();
			Frames(5);
			player.ControlCurrency.Money = 1000;
			// Immediate entry skips the door and the dialog, and the clothes shop opens on its
			// first item, the bear mask.
			ControllerEnterToBuilding.I.EnterToInteractiveImmediate(ObjectType.CLOTHES_SHOP, 0);
			Assert.True(EconomyArea.ShopUI.IsActive);
			Assert.Equal("Bear", EconomyArea.ShopUI.Items.InfoItems.Name.text);
			TapButton(EconomyArea.ShopUI.ButtonsStore.BuyButtonsTrigger, (int)CurrencyType.MONEY);
			// 1000 falling to 600 shows the mask costs 400. Buying it also dresses the player and
			// adds its model to the house's clothes.
			Assert.Equal(600, player.ControlCurrency.Money);
			Assert.True(player.ControlCloth.GetClothStatus(ClothKinds.MaskBear));
			Assert.True(player.ControlCloth.GetClothDressStatus(ClothKinds.MaskBear));
			Assert.NotNull(EconomyArea.Home.Clothes.GetHouseModel((int)ClothesSubTypes.HEAD, (int)ClothKinds.MaskBear, 0));
		}

		[Fact]
		public void VehicleShopBehindItsZoneSellsACarForMoney()
		{
			LoadGame();
			var player = PlayerForCurrency();
			Frames(5);
			player.ControlCurrency.Money = 10000;
			// The player is moved into the vehicle shop's zone, and its dialog is expected within
			// three frames.
			player.PlayerTarget.transform.position = EconomyArea.VehicleShopPosition;
			Frames(3);
			var dialog = (UserMessages.UIUserDialogMessage)Field(HudArea.Messages, "m_UIUserDialogMessagePanel");
			Assert.True(dialog.gameObject.activeSelf);
			TapButton((UIPointerDownUpElements)Field(dialog, "Buttons"), 1);
			Assert.True(EconomyArea.ShopUI.IsActive);
			TapButton(EconomyArea.ShopUI.ButtonsStore.BuyButtonsTrigger, (int)CurrencyType.MONEY);
			// 10000 falling to 2000 shows the hot rod costs 8000. The shop closes itself on the
			// purchase, and two frames later the player's vehicle is the new car at the bought-car
			// position.
			Assert.Equal(2000, player.ControlCurrency.Money);
			Assert.False(EconomyArea.ShopUI.IsActive);
			Frames(2);
			var car = (CarInfo)player.VehicleControl.GetVehicle();
			Assert.Equal(CarsKinds.HotRod, car.Kind);
			Assert.Equal(EconomyArea.BoughtCarPosition, car.transform.position);
		}

		[Fact]
		public void HouseEquipsAnOwnedCloth()
		{
			LoadGame();
			// The cat mask is marked owned in the player data but not dressed. The house's clothes
			// element then lists it, and its button 0 puts it on.
			StaticData.PD.Clothes[(int)ClothKinds.MaskCat] = 1;
			var player = PlayerForCurrency();
			Frames(5);
			Assert.False(player.ControlCloth.GetClothDressStatus(ClothKinds.MaskCat));
			ControllerEnterToBuilding.I.EnterToInteractiveImmediate(ObjectType.HOUSE, (int)House.HouseElementType.Clothes);
			Assert.Equal("Cat", EconomyArea.ShopUI.Items.InfoItems.Name.text);
			TapButton(EconomyArea.ShopUI.ButtonsHouse.ButtonTrigger, 0);
			Assert.True(player.ControlCloth.GetClothDressStatus(ClothKinds.MaskCat));
		}

		[Fact]
		public void GiftBoxOpensActivatesItsGiftAndReturnsToThePool()
		{
			LoadGame();
			Frames(5);
			var events = new System.Collections.Generic.List<int>();
			EconomyArea.GiftBoxes.Events += a => events.Add(a.State);
			var gift = GiftBoxController.GetDefaultBoxGift<LootBoxWrapper>();
			gift.GiftSubType = 1;
			gift.StationTarget = new GameObject("Station");
			bool activated = false;
			gift.ActivationEvent += () => activated = true;

			// The gift's subtype 1 becomes the box's OtherID.
			var box = GiftBoxController.Static_CreateGiftBox(gift);
			Assert.Equal(1, box.Type.OtherID);
			Assert.True(box.gameObject.activeSelf);
			// A tap on the box, set in sight of the camera beside the player.
			var cam = Camera.main.transform;
			// Placing the box 6 units ahead of the camera and 4 to its right puts it on screen and
			// beside the player. The touch lands at its collider centre's screen point.
			box.transform.position = cam.position + cam.forward * 6f + cam.right * 4f;
			// Press and release fall in separate frames, as in a real tap.
			StandIn.Engine.PressTouch(0, Camera.main.WorldToScreenPoint(box.Collider.bounds.center));
			Frames(1);
			StandIn.Engine.ReleaseTouch(0);
			Frames(1);
			Assert.True(activated);
			Assert.False(box.Collider.enabled);
			// The box's wait after opening is counted in frames at 30 a second plus 5. A
			// two-second wait, for example, gives 65 frames. After that the box is back in the
			// pool, inactive.
			Frames((int)(EconomyArea.GiftBoxWaitAfterOpen * 30) + 5);
			Assert.False(box.gameObject.activeSelf);
			Assert.Equal(new[] { GiftBoxController.CREATE_CONST, GiftBoxController.OPEN_CONST }, events);

			activated = false;
			// Opening the pooled box again must not fire its activation a second time.
			GiftBoxController.Static_OpenGiftBox(box);
			Assert.False(activated);
		}

		[Fact]
		public void LootBoxIsPlacedNearThePlayerAndDropsItsLootAroundIt()
		{
			LoadGame();
			Frames(5);
			GiftBoxContainer box = null;
			// The box is taken from the create event, since the call's result is not used.
			EconomyArea.GiftBoxes.Events += a => { if (a.IsCreate) box = a.Object; };
			LootBoxControl.Static_CreateLootBox(0);
			Assert.InRange(Vector3.Distance(PlayerController.I.PlayerTarget.transform.position, box.transform.position), 1f, 10f);
			// Zones present before the opening are recorded so that only the new ones, the loot,
			// are counted.
			var zones = new System.Collections.Generic.List<TriggerZone>(UnityEngine.Object.FindObjectsOfType<TriggerZone>());
			GiftBoxController.Static_OpenGiftBox(box);
			var loot = Array.FindAll(UnityEngine.Object.FindObjectsOfType<TriggerZone>(), z => !zones.Contains(z));
			Assert.Equal(2, loot.Length);
			Assert.All(loot, z => Assert.InRange(Vector3.Distance(z.transform.position, box.transform.position), 0.5f, 3f));
		}

		/// <summary>The test plays the SDK's part: a rewarded video is loaded, and the game's listener hears it finish.</summary>
		[Fact]
		public void BonusAndLowHealthOfferGiveTheirRewardOnceTheAdFinishes()
		{
			LoadGame();
			var player = PlayerForCurrency();
			// A rewarded video is reported as loaded from here on. The finally block clears the
			// flag so later tests see no ad.
			Appodeal.LoadedTypes = Appodeal.REWARDED_VIDEO;
			try
			{
				Frames(5);
				var life = player.PlayerTarget.LifeControl;
				// At 30% health the fill-health offer shows. Its button 1 starts the ad, but
				// health stays where it is until the finish callback fires.
				life.SetValueHealth(life.HealthPoints.Max * 0.3f);
				var offer = (UserMessages.UIUserOfferMessage)Field(HudArea.Messages, "m_UIUserOfferMessagePanel");
				TapButton(offer.transform.Find("OfferFillHealth/Buttons").GetComponent<UIPointerDownUpElements>(), 1);
				Frames(2);
				Assert.Equal(life.HealthPoints.Max * 0.3f, life.HealthPoints.Value);
				// The test fires the SDK's finish callback itself, and that refills health to its
				// maximum.
				Appodeal.RewardedVideoListener.onRewardedVideoFinished(1, "reward");
				Frames(2);
				Assert.Equal(life.HealthPoints.Max, life.HealthPoints.Value);

				OpenBonusPanel();
				// The balance is 500 before the ad and 1500 after its finish, so the money bonus
				// pays 1000.
				player.ControlCurrency.Money = 500;
				ChooseBonus(BonusTypes.Money);
				TapButton(BuyWindowButtons(), 2);
				Frames(2);
				Assert.Equal(500, player.ControlCurrency.Money);
				Appodeal.RewardedVideoListener.onRewardedVideoFinished(1, "reward");
				Frames(2);
				Assert.Equal(1500, player.ControlCurrency.Money);
			}
			finally
			{
				Appodeal.LoadedTypes = 0;
			}
		}

		/// <summary>After the offers' period of play the gift offer, first in their order, shows; its accept plays an ad, and a finished ad lays a loot box by the player.</summary>
		[Fact]
		public void TimedGiftOfferGivesALootBoxOnceTheAdFinishes()
		{
			LoadGame();
			// The scene's setting of the offers' period (300 s as built), shortened to keep the test short.
			Build.Set(EconomyArea.Offers, "periodOrderOffer", 10f);
			Appodeal.LoadedTypes = Appodeal.REWARDED_VIDEO;
			try
			{
				GiftBoxContainer box = null;
				EconomyArea.GiftBoxes.Events += a => { if (a.IsCreate) box = a.Object; };
				var offer = (UserMessages.UIUserOfferMessage)Field(HudArea.Messages, "m_UIUserOfferMessagePanel");
				var gift = offer.transform.Find("OfferGetLootbox");
				// With the period set to 10 s, the offer is not up after 300 frames but is by 360.
				// Its button 1 plays an ad, and the loot box appears only after the finish
				// callback.
				Frames(10 * 30);
				Assert.False(gift.gameObject.activeInHierarchy);
				Frames(2 * 30);
				Assert.True(gift.gameObject.activeInHierarchy);
				TapButton(gift.Find("Buttons").GetComponent<UIPointerDownUpElements>(), 1);
				Frames(2);
				Assert.Null(box);
				Appodeal.RewardedVideoListener.onRewardedVideoFinished(1, "reward");
				Frames(2);
				Assert.NotNull(box);
			}
			finally
			{
				Appodeal.LoadedTypes = 0;
			}
		}

		[Fact]
		public void LowHealthOfferIsHeldBackWhileNoAdIsLoadedAndShowsWhenForced()
		{
			StaticData.LoadPlayerData();
			LoadGame();
			Frames(5);
			var events = new System.Collections.Generic.List<ControllerOfferEvents.Args>();
			ControllerOfferEvents.I.ShowOfferEvent += a => events.Add(a);
			var life = PlayerController.I.PlayerTarget.LifeControl;
			life.SetValueHealth(life.HealthPoints.Max * 0.3f);
			// At 30% health no offer event comes while no ad is loaded.
			Assert.Empty(events);

			// With the last argument true, the offer shows even though no ad is loaded.
			ControllerOfferEvents.I.ShowOffer(TypeOffer.FillHealth, ShowTypeOffer.Ad, true);
			Assert.Contains(events, a => a.Event == ControllerOfferEvents.EventType.Show && a.Type == TypeOffer.FillHealth);
		}

		[Fact]
		public void PlusButtonOpensTheBonusPanelAndAnalyticsHearIt()
		{
			LoadGame();
			PlayerForCurrency();
			var mark = Mark();
			OpenBonusPanel();
			Assert.True(EconomyArea.BonusPanelUI.IsActive);
			Assert.Contains("<BonusPanel><Main><Open>", SentSince(mark));
			// Opening the panel through the plus button also stores PlusScaling as 1.
			Assert.Equal(1, PlayerPrefs.GetInt("PlusScaling"));
		}

		[Fact]
		public void RateButtonOnThePausePanelOpensTheStorePage()
		{
			LoadGame();
			Frames(2);
			TapButton(HudArea.GamePanel.UIMiniMap.Button, 0);
			// The store page is seen as the OpenURL line written to the console, so output is
			// redirected to a StringWriter. The original writer is restored in finally even if the
			// click throws.
			var console = Console.Out;
			var log = new System.IO.StringWriter();
			Console.SetOut(log);
			try
			{
				HudArea.InfoGame.GetComponentInChildren<RateButton>().GetComponent<Button>().OnPointerClick(new PointerEventData());
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.app", log.ToString());
		}

		/// <summary>The HUD's "+" button is tapped.</summary>
		internal static void OpenBonusPanel()
		{
			Frames(5);
			TapButton(HudArea.GamePanel.PlusButton.Button, 0);
			Frames(1);
		}

		/// <summary>Taps the bonus's element on the panel (placed apart, as the panel's layout would) and returns what the panel holds for it.</summary>
		/// <summary>The bonus panel's close button is tapped.</summary>
		internal static void CloseBonusPanel()
		{
			EconomyArea.BonusPanelUI.transform.Find("Close").GetComponent<Button>().OnPointerClick(new PointerEventData());
		}

		internal static UIContainerBonusInfoWithSavedParameters ChooseBonus(BonusTypes type)
		{
			// Inactive elements are included, and they are taken to follow the order of
			// BonusStaticData.Bonuses, so the bonus's index there picks its element.
			var elements = EconomyArea.BonusPanelUI.GetComponentsInChildren<BonusUIElement>(true);
			int index = Array.FindIndex(BonusStaticData.Bonuses, b => b.Type == type);
			var element = elements[index];
			// a bonus chosen before is moved off the tap point, to where this one was
			foreach (var other in elements) if (other.transform.position == new Vector3(1000, 650, 0)) other.transform.position = element.transform.position;
			element.transform.position = new Vector3(1000, 650, 0);
			var buttons = (UIPointerDownUpElements)Field(Field(EconomyArea.BonusPanelUI, "m_BonusPanel"), "m_Buttons");
			// The tap goes to the panel's private button group, at the icon's position.
			Tap(buttons, element.Icon);
			// The panel's registered bonuses are searched by type. Null comes back if none
			// matches.
			var registered = (System.Collections.IDictionary)Field(EconomyArea.BonusPanel, "m_RegisteredBonuses");
			foreach (UIContainerBonusInfoWithSavedParameters info in registered.Values)
				if (info.Type == type) return info;
			return null;
		}

		internal static UIPointerDownUpElements BuyWindowButtons()
		{
			return (UIPointerDownUpElements)Field(Field(EconomyArea.BonusPanelUI, "m_BuyWindow"), "m_Buttons");
		}

		internal static void TapButton(UIPointerDownUpElements buttons, int id)
		{
			// GetButtonInfo gives the element for the id, and the tap lands on its TriggerTarget
			// image.
			Tap(buttons, buttons.GetButtonInfo(id).TriggerTarget);
		}

		/// <summary>A touch on the image: the group's pointer handlers get a press and a release at its place.</summary>
		static void Tap(UIPointerDownUpElements buttons, Image image)
		{
			var p = image.rectTransform.position;
			// One data object carries both the press and the release, so they fall at the same
			// point.
			var data = new PointerEventData { position = new Vector2(p.x, p.y), pointerId = 1 };
			((IPointerDownHandler)buttons).OnPointerDown(data);
			((IPointerUpHandler)buttons).OnPointerUp(data);
		}

		/// <summary>A line sent to mark this point: the channel keeps only its last lines, earlier tests' too.</summary>
		static string Mark()
		{
			// A GUID makes the mark unique, so IndexOf finds this one and not a line from an
			// earlier test.
			var mark = "<Test><Mark><" + Guid.NewGuid() + ">";
			UserAnalytics.PushMessageSent(mark);
			return mark;
		}

		static System.Collections.Generic.List<string> SentSince(string mark)
		{
			var all = new System.Collections.Generic.List<string>(UserAnalytics.SentMessages);
			// Returns every line after the mark. If the mark has already dropped out of the kept
			// lines, IndexOf gives -1 and GetRange(0, Count) returns the whole list.
			return all.GetRange(all.IndexOf(mark) + 1, all.Count - all.IndexOf(mark) - 1);
		}

		static object Field(object owner, string name)
		{
			// Walks from the runtime type up through its bases with DeclaredOnly, so a private
			// field declared in a base class is found. GetField on the derived type alone would
			// miss it. The match nearest the runtime type wins.
			for (var t = owner.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(owner);
			}
			// A name found on no type in the chain throws, naming the runtime type.
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		/// <summary>The player's controller, whose currency the shops, the bonus panel and the analytics use.</summary>
		static PlayerController PlayerForCurrency()
		{
			// A restart replaces PlayerController.I, so callers fetch it again after one.
			return PlayerController.I;
		}
	}
}
