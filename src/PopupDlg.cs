using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Plain popup (help, rank, rate, settings, career lock, shop, pause). Closing it, by its Close
/// button or by back, hides it and sends closeNotification.
/// </summary>
public class PopupDlg : PopupUI
{
	public int closeNotification = Notifications.SHOW_MAIN;

	public override void Hide()
	{
		// Already hidden: the notification was sent when it closed.
		if (!selfEnabled)
			return;

		base.Hide();
		Facade.Instance.SendNotification(closeNotification);
	}

	void OnClick(GameObject go)
	{
		if (go.name == "Close")
			Hide();
	}
}
