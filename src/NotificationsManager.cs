using UnityEngine;
using System.Collections.Generic;

public class NotificationsManager : MonoBehaviour {

	// Listeners registered under each notification name.
	private Dictionary<string, List<Component>> Listeners = new Dictionary<string, List<Component>>();

	public void AddListener(Component listener, string notification)
	{
		if (!Listeners.ContainsKey(notification))
		{
			Listeners.Add(notification, new List<Component>());
		}
		Listeners[notification].Add(listener);
	}

	// Sends the message named by the notification to each listener, with the sender as its argument.
	public void PostNotification(Component sender, string notification)
	{
		if (!Listeners.ContainsKey(notification))
		{
			return;
		}
		foreach (Component listener in Listeners[notification])
		{
			listener.gameObject.SendMessage(notification, sender);
		}
	}
}
