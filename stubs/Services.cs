// Plain stand-ins for the outside services: Google Play Games (sign-in, one cloud save kept in
// memory or in a file the host names, leaderboard), Google Mobile Ads (banner), Unity Ads (videos)
// and Unity Analytics. Each records what it was asked to do in Engine.requests, where the host reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private string savedGameName;
		private byte[] savedGameData;

		/// <summary>The file that keeps the one cloud save as its name and data lines; null keeps it in memory.</summary>
		public static string savedGameFile;

		public static PlayGamesPlatform Instance { get; private set; }

		public static void Activate()
		{
			if (Instance == null)
			{
				Instance = new PlayGamesPlatform();
				if (savedGameFile != null && File.Exists(savedGameFile))
				{
					string[] lines = File.ReadAllLines(savedGameFile);
					Instance.savedGameName = lines[0];
					Instance.savedGameData = Convert.FromBase64String(lines[1]);
				}
			}
		}

		// the sign-in always succeeds
		public void Authenticate(Action<bool> callback) => callback(true);

		public byte[] ReadSavedGame(string name) => name == savedGameName ? savedGameData : null;

		public void CommitSavedGame(string name, byte[] data)
		{
			savedGameName = name;
			savedGameData = data;
			if (savedGameFile != null)
			{
				File.WriteAllLines(savedGameFile, new[] { name, Convert.ToBase64String(data) });
			}
			Engine.Record("cloud save written");
		}

		public void ShowLeaderboardUI(string leaderboardId) => Engine.Record("leaderboard shown " + leaderboardId);
	}
}

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		// the ad answers on a later frame, as a network load would
		public void LoadAd(AdRequest request)
		{
			Engine.Record("ad banner requested");
			Engine.OnNextFrame(() => AdLoaded?.Invoke(this, EventArgs.Empty));
		}

		public void Show() => Engine.Record("ad banner shown");
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>What a shown video reports; only a test sets it to another result.</summary>
		public static ShowResult videoResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode) => isInitialized = true;

		public static bool IsReady() => isInitialized;

		public static bool IsReady(string zoneId) => isInitialized;

		public static void Show() => Engine.Record("ad shown");

		public static void Show(string zoneId, ShowOptions options)
		{
			Engine.Record("ad shown " + zoneId + ": " + videoResult);
			options.resultCallback?.Invoke(videoResult);
		}
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId) => Engine.Record("analytics started");

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Engine.Record("analytics sent " + customEventName + " " + string.Join(" ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
		}
	}
}
