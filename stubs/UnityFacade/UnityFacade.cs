// Stand-in for the ad and channel SDK bridge UnityFacade: shows no ad, each request is only a Debug.Log line;
// quit ends the game through Application.Quit.
using UnityEngine;

public class UnityFacade
{
	public enum BannerPos { Middle_Top, Middle_Bottom }

	static UnityFacade _instance;

	public static UnityFacade instance()
	{
		if (_instance == null) _instance = new UnityFacade();
		return _instance;
	}

	public void showInterstitial()
	{
		Debug.Log("UnityFacade: interstitial requested (no ad shown)");
	}

	public void showBanner(BannerPos pos)
	{
		Debug.Log("UnityFacade: banner requested at " + pos + " (no ad shown)");
	}

	public void quit()
	{
		Debug.Log("UnityFacade: quit");
		Application.Quit();
	}
}
