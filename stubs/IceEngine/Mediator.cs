// Stand-in for IceEngine's Mediator (IceEngine.Patterns): a screen controller that the Facade hands the
// notifications it lists.
namespace IceEngine.Patterns
{
	public abstract class Mediator
	{
		public abstract int[] ListNotificationInterests();
		public abstract void HandleNotification(int id, object body);
	}
}
