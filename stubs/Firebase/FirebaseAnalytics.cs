// Stand-in for Firebase Analytics (namespace Firebase.Analytics): events and user properties are
// accepted and dropped; nothing is stored or read back.
namespace Firebase.Analytics
{
	/// <summary>
	/// Every method body is empty, so no event, user property or user id is logged or uploaded,
	/// unlike the Firebase SDK, which queues them for upload.
	/// </summary>
	public static class FirebaseAnalytics
	{
		public const string UserPropertySignUpMethod = "sign_up_method";
		public const string EventLogin = "login";
		public const string EventSignUp = "sign_up";
		public const string EventAddPaymentInfo = "add_payment_info";
		public const string ParameterTransactionId = "transaction_id";
		public const string ParameterCurrency = "currency";
		public const string ParameterValue = "value";

		public static void SetAnalyticsCollectionEnabled(bool enabled) { }

		public static void SetUserProperty(string name, string property) { }

		public static void SetUserId(string userId) { }

		public static void LogEvent(string name) { }

		public static void LogEvent(string name, string parameterName, string parameterValue) { }

		public static void LogEvent(string name, params Parameter[] parameters) { }
	}

	public sealed class Parameter
	{
		public Parameter(string parameterName, string parameterValue) { }

		public Parameter(string parameterName, double parameterValue) { }
	}
}
