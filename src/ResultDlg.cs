using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Result screen after game over: this run's score and coins and the best score, with restart and
/// back to the menu.
/// </summary>
public class ResultDlg : PopupUI
{
	public override void Show()
	{
		base.Show();

		setLabel("Score", GameUI.score);
		setLabel("Coins", GameUI.coin);
		setLabel("Best", PlayerData.BestScore);
	}

	void setLabel(string labelName, int value)
	{
		transform.FindChild(labelName).GetComponent<UILabel>().text = string.Format("{0:0,0}", value);
	}

	void OnClick(GameObject go)
	{
		switch (go.name)
		{
			case "Restart":
				// Restarting hides this dialog through GameUI.init.
				Facade.Instance.SendNotification(Notifications.RESTART_GAME);
				break;
			case "Close":
				Facade.Instance.SendNotification(Notifications.CLOSE_RESULT);
				break;
		}
	}
}
