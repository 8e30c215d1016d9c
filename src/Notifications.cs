/// <summary>
/// Holds the integer IDs passed to Facade.SendNotification, numbered in a row from 0 to 31 with no
/// repeats. They are grouped by screen, mostly in show and hide or show and close pairs. A new ID
/// needs an unused number, because two constants that share a value cannot be told apart once they
/// are sent.
/// </summary>
public sealed class Notifications
{
    public const int SHOW_COUNTDOWN = 0;
    public const int PLAY_SOUND = 1;
    public const int STOP_SOUND = 2;
    public const int PLAY_MUSIC = 3;
    public const int PLAY_BGMUSIC = 4;

    public const int SHOW_MAIN = 5;
    public const int HIDE_MAIN = 6;

    public const int SHOW_HELP = 7;
    public const int HIDE_HELP = 8;

    public const int SHOW_RANK = 9;
    public const int SHOW_RATE = 10;

    public const int LOAD_GAME = 11;
    public const int SHOW_SELECT_CAR = 12;
    public const int HIDE_SELECT_CAR = 13;

    public const int SHOW_NOT_ENOUGH_GOLD = 14;

    public const int SHOW_EXIT = 15;

    public const int START_GAME = 16;
    public const int RESTART_GAME = 17;
    public const int PAUSE_GAME = 18;
    public const int GAME_OVER = 19;
    public const int RESUME_GAME = 20;
    public const int SOUND_OFF = 21;
    public const int SHOW_REVIVE_DLG = 22;

    public const int SHOW_CARDEALER = 23;
    public const int CLOSE_LOCK = 24;
    public const int SHOW_LOCK = 25;

	public const int SHOW_RESULT = 26;
	public const int CLOSE_RESULT = 27;

	public const int SHOW_OPTION = 28;
	public const int CLOSE_OPTION = 29;

	public const int SHOW_SHOP = 30;
	public const int CLOSE_SHOP = 31;
}
