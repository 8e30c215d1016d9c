// Stand-in for IceEngine's LocalDB (IceEngine.Json): the framework's local store; Init opens it and it
// holds nothing (the game keeps its data in PlayerPrefs).
namespace IceEngine.Json
{
	public static class LocalDB
	{
		public static void Init()
		{
		}
	}
}
