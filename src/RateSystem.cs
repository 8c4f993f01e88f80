/*
 * Decides whether and how to ask for a rating. Show does nothing once the player has rated or
 * outside the menu. Otherwise, on iPhone a version of at least 10.3 with fewer than three earlier
 * requests takes the iOS path and raises the persisted count, and every other case loads the
 * standard rating panel.
 */
using UnityEngine;
using System;

public class RateSystem
{
	private static void RateiOS()
	{
	}

	private static void RateStandard(UI_RATE.RateMessage message)
	{
        UI_RATE.Load(message);
    }

    public static void Show()
    { 
        Show(null);
    }

    public static void Show(UI_RATE.RateMessage msg)
	{
        if (UI_RATE.IsRated) return;

        if (!CORE.InMenu)  return;

        switch (Application.platform){
			case RuntimePlatform.IPhonePlayer:

                string version = string.Empty;

                Version dCurrent;
                // A version that doesn't parse falls back to 0.0, which is below 10.3, so it takes
                // the standard panel.
                if (!Version.TryParse(version, out dCurrent))
                    dCurrent = new Version(0, 0);
				var dParamatr = new Version("10.3");
                if (dCurrent >= dParamatr && UI_RATE.iOSRatesCount < 3)
				{
                    UI_RATE.iOSRatesCount++;
				    RateiOS();
				}else{
				    RateStandard(msg);
				}
				break;
			case RuntimePlatform.Android:
                RateStandard(msg);
				break;
            default:
				RateStandard(msg);
				break;
		}
	}

    public static void OpenAppInMarket()
    {
        ApplicationManager.WriteReview(CORE.ApplicationIdentifier);
    }
}
