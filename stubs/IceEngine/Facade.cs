// Stand-in for IceEngine's Facade (IceEngine.Patterns): holds one mediator per class and hands each
// notification to every mediator that lists its id.
using System;
using System.Collections.Generic;

namespace IceEngine.Patterns
{
	public class Facade
	{
		static Facade _instance;
		public static Facade Instance { get { return _instance ??= new Facade(); } }

		readonly List<Mediator> mediators = new List<Mediator>();

		// A mediator of a class already registered takes the old one's place.
		public void RegisterMediator(Mediator mediator)
		{
			int i = mediators.FindIndex(m => m.GetType() == mediator.GetType());
			if (i >= 0) mediators[i] = mediator;
			else mediators.Add(mediator);
		}

		public void SendNotification(int id)
		{
			SendNotification(id, null);
		}

		// Goes over a copy, so a handler may register or replace mediators.
		public void SendNotification(int id, object body)
		{
			foreach (Mediator m in mediators.ToArray())
				if (Array.IndexOf(m.ListNotificationInterests(), id) >= 0)
					m.HandleNotification(id, body);
		}
	}
}
