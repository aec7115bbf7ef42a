// Stand-in for the studio's payment-server client (namespaces ApiProtocol and ApiProtocol.Client):
// no server here; ApiMessageHandler answers locally one frame after its coroutine starts. An order
// gets a fresh order id; cancel and complete succeed for an open order id (and close it) and fail
// (success false, not a network error) for any other; with the network down every call fails as a
// network error. Open orders are the server's state and outlive the app: one file per order id in
// the machine's temp folder, so a receipt the app kept is still accepted at its next start.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ApiProtocol
{
	public enum STORE_TYPE { GOOGLE, STORE_GOOGLEPLAY }

	[Serializable]
	public class ApiPayOrderRequest
	{
		public string product_id;
		public STORE_TYPE store_type;
		public string user_id;
	}

	[Serializable]
	public class ApiPayOrderNotify
	{
		public string order_id;
	}

	[Serializable]
	public class ApiPayCancelRequest
	{
		public string order_id;
	}

	[Serializable]
	public class ApiPayCancelNotify { }

	[Serializable]
	public class ApiPayCompleteRequest
	{
		public string order_id;
		public string receipt;
		public string signature;
	}

	[Serializable]
	public class ApiPayCompleteNotify { }

	public class ApiResult
	{
		readonly bool _networkError;

		internal ApiResult(bool success, bool networkError)
		{
			this.success = success;
			_networkError = networkError;
		}

		public bool success;

		public bool IsNetworkError()
		{
			return _networkError;
		}
	}
}

namespace ApiProtocol.Client
{
	public class ApiMessageHandler
	{
		static readonly string OpenOrders = Path.Combine(Path.GetTempPath(), "stand-in-payment-server");

		public int HTTP_REQUEST_TIMEOUT;

		public void SetAppKey(string appId, string appKey) { }

		public void SetServerUrl(string url) { }

		public IEnumerator ApiPayOrder(ApiPayOrderRequest request, Action<ApiResult, ApiPayOrderNotify> onComplete)
		{
			yield return null;
			if (!Headless.InternetReachable)
			{
				onComplete(new ApiResult(false, true), null);
				yield break;
			}
			ApiPayOrderNotify notify = new ApiPayOrderNotify { order_id = Guid.NewGuid().ToString("N") };
			Directory.CreateDirectory(OpenOrders);
			File.WriteAllText(Path.Combine(OpenOrders, notify.order_id), request.product_id);
			onComplete(new ApiResult(true, false), notify);
		}

		public IEnumerator ApiPayCancel(ApiPayCancelRequest request, Action<ApiResult, ApiPayCancelNotify> onComplete)
		{
			yield return null;
			ApiResult result = Close(request.order_id);
			onComplete(result, result.success ? new ApiPayCancelNotify() : null);
		}

		public IEnumerator ApiPayComplete(ApiPayCompleteRequest request, Action<ApiResult, ApiPayCompleteNotify> onComplete)
		{
			yield return null;
			ApiResult result = Close(request.order_id);
			onComplete(result, result.success ? new ApiPayCompleteNotify() : null);
		}

		static ApiResult Close(string orderId)
		{
			if (!Headless.InternetReachable)
			{
				return new ApiResult(false, true);
			}
			string order = Path.Combine(OpenOrders, Path.GetFileName(orderId ?? string.Empty));
			bool open = orderId != null && File.Exists(order);
			if (open)
				File.Delete(order);
			return new ApiResult(open, false);
		}
	}
}
