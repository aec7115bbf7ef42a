// Stand-in for NGUI's EventDelegate: a list entry wrapping a parameterless callback (the only form the game uses).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback _callback;

	private EventDelegate(Callback callback)
	{
		_callback = callback;
	}

	// Adds the callback unless the list already holds it; returns its entry.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i]._callback == callback)
			{
				return list[i];
			}
		}
		EventDelegate entry = new EventDelegate(callback);
		list.Add(entry);
		return entry;
	}

	// Replaces the list's contents with this one callback.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		list.Clear();
		return Add(list, callback);
	}

	// Runs every callback in list order (a callback may change the list while it runs).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate entry = list[i];
			if (entry != null && entry._callback != null)
			{
				entry._callback();
			}
		}
	}
}
