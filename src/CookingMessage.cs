/// <summary>
/// Static broadcast hub: callbacks subscribe or unsubscribe, and PushEventMessage passes a
/// CookingEvent to every current subscriber, doing nothing when none exist.
/// </summary>
public static class CookingMessage
{
	private static event OnCookingEventDelegate cookingEvent;

	public static void AddEventCallcak(OnCookingEventDelegate callback)
	{
		cookingEvent += callback;
	}
	public static void RemoveEventCallcak(OnCookingEventDelegate callback)
	{
		cookingEvent -= callback;
	}

	public static void PushEventMessage(CookingEvent event_msg)
	{
		if (cookingEvent == null) {
			return;
		}

		cookingEvent (event_msg);
	}
}
