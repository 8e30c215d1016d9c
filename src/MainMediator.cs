using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Menu scene: shows the screen each menu button asks for, the menu again when a screen closes,
/// and loads the game. Screens are looked up when a notification comes, so one that arrives after
/// the menu scene is gone does nothing.
/// </summary>
public class MainMediator : Mediator
{
	public override int[] ListNotificationInterests()
	{
		return new int[]
		{
			Notifications.SHOW_MAIN,
			Notifications.SHOW_SELECT_CAR,
			Notifications.SHOW_CARDEALER,
			Notifications.SHOW_HELP,
			Notifications.SHOW_RANK,
			Notifications.SHOW_RATE,
			Notifications.SHOW_OPTION,
			Notifications.SHOW_LOCK,
			Notifications.SHOW_SHOP,
			Notifications.SHOW_EXIT,
			Notifications.LOAD_GAME,
		};
	}

	public override void HandleNotification(int id, object body)
	{
		switch (id)
		{
			case Notifications.SHOW_MAIN:
				Main main = find("Main") as Main;
				if (main != null)
				{
					// Coins may have been spent at the car dealer.
					main.initState();
					main.Show();
				}
				break;
			case Notifications.SHOW_SELECT_CAR:
			case Notifications.SHOW_CARDEALER:
				show("CarDealer");
				break;
			case Notifications.SHOW_HELP:
				show("Popup/Help");
				break;
			case Notifications.SHOW_RANK:
				show("Popup/Rank");
				break;
			case Notifications.SHOW_RATE:
				show("Popup/Rate");
				break;
			case Notifications.SHOW_OPTION:
				show("Popup/Option");
				break;
			case Notifications.SHOW_LOCK:
				show("Popup/Lock");
				break;
			case Notifications.SHOW_SHOP:
				show("Popup/Shop");
				break;
			case Notifications.SHOW_EXIT:
				UnityFacade.instance().showInterstitial();
				UnityFacade.instance().quit();
				break;
			case Notifications.LOAD_GAME:
				Application.LoadLevel("Game");
				break;
		}
	}

	/// <summary>
	/// The screen at path under UIRoot, or null when this scene has none.
	/// </summary>
	static BaseUI find(string path)
	{
		GameObject root = GameObject.Find("/UIRoot");
		if (root == null)
			return null;

		Transform screen = root.transform.FindChild(path);
		return screen == null ? null : screen.GetComponent<BaseUI>();
	}

	static void show(string path)
	{
		BaseUI ui = find(path);
		if (ui != null)
			ui.Show();
	}
}
