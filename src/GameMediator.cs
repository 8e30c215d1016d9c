using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Game scene: pause, resume, restart, and leaving the result screen for the menu. A notification
/// that arrives after the game scene is gone does nothing.
/// </summary>
public class GameMediator : Mediator
{
	public override int[] ListNotificationInterests()
	{
		return new int[]
		{
			Notifications.PAUSE_GAME,
			Notifications.RESUME_GAME,
			Notifications.RESTART_GAME,
			Notifications.CLOSE_RESULT,
		};
	}

	public override void HandleNotification(int id, object body)
	{
		if (Game.instance == null || GameUI._instance == null)
			return;

		switch (id)
		{
			case Notifications.PAUSE_GAME:
				GameUI.pauseGame = true;
				Game.instance.gamePause();
				// Hero moves the car whatever pauseGame says, so time itself is stopped.
				Time.timeScale = 0;
				GameObject root = GameObject.Find("/UIRoot");
				Transform pause = root == null ? null : root.transform.FindChild("Popup/Pause");
				if (pause != null)
					pause.GetComponent<BaseUI>().Show();
				break;
			case Notifications.RESUME_GAME:
				// The countdown runs on scaled time and clears pauseGame when it ends.
				Time.timeScale = 1;
				GameUI._instance.Resume();
				break;
			case Notifications.RESTART_GAME:
				Game.instance.restart();
				break;
			case Notifications.CLOSE_RESULT:
				// A crash slows time down; the menu runs at normal speed.
				Time.timeScale = 1;
				Application.LoadLevel("Main");
				break;
		}
	}
}
