/*
 * Shows Unity Ads interstitial and rewarded videos, gated by one static timestamp. Both show
 * methods initialize the SDK on demand and show only when the SDK reports ready. Both record the
 * show time in the same field, so an interstitial also pushes back the time gate for a rewarded
 * video, and the reverse. The rewarded path stores the caller's manager in a static field; the
 * result callback reads it later through onVideoPlayed to grant a wheel bonus and open a popup.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class AdUtils : MonoBehaviour
{
    /// <summary>
    /// Milliseconds of local clock time at the last show; starting at 0 means the first call always
    /// passes the time gate.
    /// </summary>
    private static long lastAdDisplayTimeInMs = 0;

    public static WinLoseManager winLoseManager = null;

    public static void initalizeAds()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }

    public static bool isAdsReady()
    {
        return Advertisement.IsReady(null);
    }

    public static bool showAds()
    {
		// Ticks are 100-nanosecond units and TicksPerMillisecond is 10000, so 50,000 ticks become
		// 5 ms.
		long currentTimeInMs = DateTime.Now.Ticks/TimeSpan.TicksPerMillisecond;
        // Interstitials stay at least 3 minutes apart.
        if (lastAdDisplayTimeInMs + GlobalConstants.INS_AD_DISPLAY_FREE_COIN_BONUS_INTERVAL_IN_MS <= currentTimeInMs)
        {
            if(!Advertisement.isInitialized)
            {
                initalizeAds();
            }
            if (Advertisement.IsReady())
            {
                    Advertisement.Show();

                    // The time is stored only after Show is called, so a failed readiness check
                    // leaves the gate open for the next attempt.
                    lastAdDisplayTimeInMs = currentTimeInMs;
                    return true;
            }
        }

        return false;
    }

    public static bool showAdsRewarded(WinLoseManager tmpwinloseManager)
    {
		// Stored before any check, so the field is overwritten even when this method returns
		// false.
		winLoseManager = tmpwinloseManager;
        long currentTimeInMs = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        // Rewarded videos keep a one-minute gap, but a ready rewarded zone passes this check
        // regardless of time.
        if (lastAdDisplayTimeInMs + GlobalConstants.INS_AD_DISPLAY_FREE_COIN_BONUS_INTERVAL_REWARDED_IN_MS <= currentTimeInMs || Advertisement.IsReady("rewardedVideoZone"))
        {
            if (!Advertisement.isInitialized)
            {
                initalizeAds();
            }
            if (Advertisement.IsReady("rewardedVideoZone"))
            {
                Advertisement.Show("rewardedVideoZone", new ShowOptions
                {
                    pause = true,
                    resultCallback = result =>
                    {
                        switch (result)
                        {

                            case ShowResult.Finished:
                                onVideoPlayed(true);
                                //Give 1 wheel
                                break;
                            case ShowResult.Skipped:
                                onVideoPlayed(false);
                                // Do not give 1 wheel
                                break;
                            case ShowResult.Failed:
                                onVideoPlayed(false);
                                break;
                        }
                    }

                });
                // Set right after Show is called, not when the callback fires later.
                lastAdDisplayTimeInMs = currentTimeInMs;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skipped and Failed both pass false, which does nothing. Only a finished video grants the
    /// bonus, before the popup opens.
    /// </summary>
    public static void onVideoPlayed(bool played)
    {
        if (played == true)
        {
            IAPUtils.Instance.give1WheelBonus();
            winLoseManager.CreateBonusWonPopup();
        }
    }
}
