// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): there is no store. Initialize answers
// OnInitialized on the next frame with the configured products, purchasable, but with empty metadata
// (price 0, empty price text and currency): prices are a store's answer and no store gives one.
// InitiatePurchase answers unpaid, OnPurchaseFailed(UserCancelled), on the next frame. Only a test's
// own call to StandInStore.AnswerPaidForTests(true) makes it answer paid: ProcessPurchase with a
// Google-Play-style receipt. IAppleExtensions.RestoreTransactions answers false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	/// <summary>
	/// Unity IAP also has a Subscription product type, which this stub leaves out.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete, Pending }

	/// <summary>
	/// Unity IAP names reasons such as PurchasingUnavailable and NoProductsAvailable; this stub
	/// defines none and never reports an initialization failure.
	/// </summary>
	public enum InitializationFailureReason { }

	/// <summary>
	/// Unity IAP has further reasons, such as PurchasingUnavailable and ExistingPurchasePending;
	/// this stub has only the one it sends.
	/// </summary>
	public enum PurchaseFailureReason { UserCancelled }

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				_byStore[store] = id;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _byStore.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public sealed class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public sealed class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		/// <summary>
		/// The module is ignored here, unlike Unity IAP, where it supplies the stores the builder
		/// configures.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		// The stand-in store is Google Play: the product's store id is its GooglePlay id, if given.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs.Where(pair => pair.Key == GooglePlay.Name).Select(pair => pair.Value).FirstOrDefault() ?? id;
			products.Add(new Product(new ProductDefinition(id, storeId, type)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, new ProductCollection(builder.products.ToArray()));
			Headless.Post(() => listener.OnInitialized(store, store));
		}
	}

	public sealed class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public sealed class ProductMetadata
	{
		public decimal localizedPrice { get; private set; }
		public string localizedPriceString { get; private set; } = string.Empty;
		public string isoCurrencyCode { get; private set; } = string.Empty;
	}

	public sealed class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public sealed class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			return all.FirstOrDefault(product => product.definition.id == id);
		}
	}

	public sealed class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	// Stand-in only, not Unity API, and for tests only: no host command or setting reaches it.
	public static class StandInStore
	{
		internal static bool answerPaid;
		internal static int transactions;

		static StandInStore()
		{
			Headless.OnReset += () =>
			{
				answerPaid = false;
				transactions = 0;
			};
		}

		// true: the next purchases are paid (ProcessPurchase with a receipt); false: unpaid again.
		public static void AnswerPaidForTests(bool paid)
		{
			answerPaid = paid;
		}
	}

	sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener _listener;

		internal Store(IStoreListener listener, ProductCollection products)
		{
			_listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product, string payload)
		{
			if (!StandInStore.answerPaid)
			{
				Headless.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
				return;
			}
			string transaction = "GPA.STAND-IN." + ++StandInStore.transactions;
			Headless.Post(() =>
			{
				JObject purchase = new JObject
				{
					["orderId"] = transaction,
					["packageName"] = Application.identifier,
					["productId"] = product.definition.storeSpecificId,
					["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
					["purchaseState"] = 0,
					["developerPayload"] = payload,
					["purchaseToken"] = "stand-in-token-" + transaction,
				};
				JObject googlePayload = new JObject
				{
					["json"] = purchase.ToString(Formatting.None),
					["signature"] = string.Empty,
				};
				JObject receipt = new JObject
				{
					["Store"] = GooglePlay.Name,
					["TransactionID"] = transaction,
					["Payload"] = googlePayload.ToString(Formatting.None),
				};
				product.transactionID = transaction;
				product.receipt = receipt.ToString(Formatting.None);
				// The returned result is ignored: unlike Unity IAP, Pending leaves nothing
				// awaiting confirmation here, and there is no ConfirmPendingPurchase.
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			Headless.Post(() => callback(false));
		}
	}
}
