// Stand-in for Unity IAP's receipt validation (namespace UnityEngine.Purchasing.Security):
// CrossPlatformValidator parses a Google Play receipt (Store, Payload -> json, signature), checks its
// package name against the bundle id and returns its purchase state; malformed receipts, other stores
// and a wrong package throw IAPSecurityException. The signature is not checked: GooglePlayTangle and
// AppleTangle are per-project generated key classes and no key is made here (their Data() is empty).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt { }

	public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

	public sealed class GooglePlayReceipt : IPurchaseReceipt
	{
		internal GooglePlayReceipt(GooglePurchaseState purchaseState)
		{
			this.purchaseState = purchaseState;
		}

		public GooglePurchaseState purchaseState { get; private set; }
	}

	public sealed class AppleInAppPurchaseReceipt : IPurchaseReceipt { }

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public sealed class CrossPlatformValidator
	{
		readonly string _bundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			_bundleId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			JObject purchase;
			GooglePurchaseState state;
			try
			{
				JObject receipt = JObject.Parse(unityIAPReceipt);
				if ((string)receipt["Store"] != GooglePlay.Name)
				{
					throw new IAPSecurityException("Store not supported: " + receipt["Store"]);
				}
				JObject payload = JObject.Parse((string)receipt["Payload"]);
				purchase = JObject.Parse((string)payload["json"]);
				state = (GooglePurchaseState)(int)purchase["purchaseState"];
			}
			catch (IAPSecurityException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new IAPSecurityException("Malformed receipt: " + e.Message);
			}
			if ((string)purchase["packageName"] != _bundleId)
			{
				throw new IAPSecurityException("Invalid bundle id: " + purchase["packageName"]);
			}
			return new IPurchaseReceipt[] { new GooglePlayReceipt(state) };
		}
	}
}
