// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging): no push service here. The
// host's `push k=v ...` command calls the stand-in-only Deliver, which raises MessageReceived at the
// start of the next frame. As in the SDK, a message that arrives before any handler is registered is
// kept and delivered once one is. Handlers and kept messages are cleared on Headless.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		static EventHandler<MessageReceivedEventArgs> _messageReceived;
		static readonly List<FirebaseMessage> _kept = new List<FirebaseMessage>();

		static FirebaseMessaging()
		{
			Headless.OnReset += () =>
			{
				_messageReceived = null;
				TokenReceived = null;
				_kept.Clear();
			};
		}

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
				_messageReceived += value;
				foreach (FirebaseMessage message in _kept)
				{
					Deliver(message);
				}
				_kept.Clear();
			}
			remove
			{
				_messageReceived -= value;
			}
		}

		// Stand-in only, not Firebase API: a data message arrives from the push service.
		public static void Deliver(IDictionary<string, string> data)
		{
			Deliver(new FirebaseMessage(new Dictionary<string, string>(data)));
		}

		static void Deliver(FirebaseMessage message)
		{
			Headless.Post(() =>
			{
				if (_messageReceived == null)
				{
					_kept.Add(message);
				}
				else
				{
					_messageReceived(null, new MessageReceivedEventArgs(message));
				}
			});
		}
	}

	public sealed class FirebaseMessage
	{
		internal FirebaseMessage(IDictionary<string, string> data)
		{
			Data = data;
		}

		public IDictionary<string, string> Data { get; private set; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		internal MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
	}
}
