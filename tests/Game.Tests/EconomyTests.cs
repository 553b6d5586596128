using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GameAnalytic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EconomyTests : GameTest
	{
		[Fact]
		public void AdServiceAnswersNotLoadedWhenNoBackEndHasAnAd()
		{
			Load(GameScenes.Game);
			Frames(2);
			AdStateResult result = AdStateResult.None;
			int calls = 0;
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
			UnityEngine.Object.Destroy(EconomyArea.Ads.gameObject);
			Frames(1);
			AdStateResult result = AdStateResult.None;
			Assert.False(AdGenerator.Static_ShowRewardVideo(true, r => result = r));
			Assert.Equal(AdStateResult.Error, result);
		}

		[Fact]
		public void PromoPageReadsItsJsonFromTheUrlSet()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			string requested = null;
			var server = Task.Run(() =>
			{
				using (var client = listener.AcceptTcpClient())
				using (var stream = client.GetStream())
				{
					var buffer = new byte[4096];
					int n = stream.Read(buffer, 0, buffer.Length);
					requested = Encoding.ASCII.GetString(buffer, 0, n).Split(' ')[1];
					string body = "{\"needShowPage\":\"true\",\"portrait\":\"false\",\"urlAndroid\":\"http://127.0.0.1/page\"}";
					string head = "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
					var bytes = Encoding.ASCII.GetBytes(head + body);
					stream.Write(bytes, 0, bytes.Length);
				}
			});
			try
			{
				Load(GameScenes.Game);
				Build.Set(EconomyArea.Promo, "m_JsonUrlTag", "http://127.0.0.1:" + port + "/json/");
				for (int i = 0; i < 200 && !PromoSDK.IsCanOpen; i++)
				{
					Frames(1);
					Thread.Sleep(10);
				}
				Assert.True(server.Wait(5000));
				Assert.StartsWith("/json/" + Application.identifier + ".json?v=", requested);
				Assert.True(PromoSDK.IsReceive);
				Assert.True(PromoSDK.IsCanOpen);
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void EachMoneyRangeReachedIsSentOnce()
		{
			ResetStatic(typeof(AnalyticCurrencyCount), "m_IsInit");
			Load(GameScenes.Game);
			var player = PlayerForCurrency();
			Frames(2);
			int before = UserAnalytics.SentMessages.Count;
			player.ControlCurrency.Money = 6000;
			player.ControlCurrency.Money = 100;
			player.ControlCurrency.Money = 7000;
			var sent = UserAnalytics.SentMessages;
			Assert.Equal(3, sent.Count - before);
			Assert.Contains(sent, m => m.Contains("0-1000") && m.Contains("MONEY"));
			Assert.Contains(sent, m => m.Contains("5000-10000"));
			Assert.Equal("1", PlayerPrefs.GetString("1000-5000"));
		}

		/// <summary>The player's currency as the analytics find it (PlayerController.I).</summary>
		static PlayerController PlayerForCurrency()
		{
			if (MonoSingleton<PlayerController>.Can) return PlayerController.I;
			var go = new GameObject("Player");
			var pc = go.AddComponent<PlayerController>();
			pc.enabled = false;
			return pc;
		}

		static void ResetStatic(Type type, string field)
		{
			type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		}
	}
}
