using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Car dealer: browses the six cars, buys the shown one with coins and starts a run with an owned
/// one. carId is the car the next run drives.
/// </summary>
public class CarDealer : BaseUI
{
	public static int carId = 0;

	private int shownId = 0;

	public override void Show()
	{
		base.Show();

		shownId = carId;
		updateCar();
	}

	/// <summary>
	/// Closing goes back to the menu, by the Close button or by back.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
	}

	void updateCar()
	{
		setLabel("Name", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_CARNAME]);
		setLabel("Speed", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_SPEED]);
		setLabel("Acc", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_ACC]);
		setLabel("Gold", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_GOLDBONUS]);
		setLabel("Score", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_SCOREBONUS]);
		setLabel("Prop", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_PROPBONUS]);
		setLabel("Rank", GameConfig.SPIDERMAN_DESCRIPTION[shownId, GameConfig.DESCRIPTION_CARRANK]);
		setLabel("Price", string.Format("{0:#,0}", PlayerData.getCost(shownId)));
		setLabel("State", isOwned() ? "Owned" : "For sale");
	}

	void setLabel(string labelName, string text)
	{
		transform.FindChild(labelName).GetComponent<UILabel>().text = text;
	}

	bool isOwned()
	{
		return PlayerData.BuyedCar[shownId] == 1;
	}

	void OnClick(GameObject go)
	{
		int carCount = GameConfig.SPIDERMAN_DESCRIPTION.GetLength(0);
		switch (go.name)
		{
			case "Prev":
				shownId = (shownId + carCount - 1) % carCount;
				updateCar();
				break;
			case "Next":
				shownId = (shownId + 1) % carCount;
				updateCar();
				break;
			case "Buy":
				int price = PlayerData.getCost(shownId);
				if (!isOwned() && PlayerData.Coin >= price)
				{
					PlayerData.updateCoin(PlayerData.Coin - price);
					PlayerData.updateBuyedCar(shownId);
					PlayerData.Save();
					updateCar();
				}
				break;
			case "Play":
				if (isOwned())
				{
					carId = shownId;
					Facade.Instance.SendNotification(Notifications.LOAD_GAME);
				}
				break;
			case "Close":
				Hide();
				break;
		}
	}
}
