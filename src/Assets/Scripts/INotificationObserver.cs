/*
 * Implemented by objects that receive a notification by name, with an argument dictionary.
 */
using System.Collections;

namespace AssemblyCSharp
{
	public interface INotificationObserver
	{
		void notificationPosted(string name, IDictionary args);
	}
}
