/*
 * Holds one store product as a value type: price, display price string, id, receipt flag, reward
 * count, currency and purchase kind.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using FlatBuffers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public struct PRODUCT_INFO {
	public decimal _price;
	public string _priceString;
	public string _id;
	public bool _hasReceipt;
	public int _presentCount;
	public PURCHASE_KIND _purchaseKind;
	public string _currency;

	public PRODUCT_INFO( decimal price, string str, string id, bool hasReceipt, int count, string currency ) {
		_price = price;
		_priceString = str;
		_id = id;
		_hasReceipt = hasReceipt;
		_presentCount = count;
		_currency = currency;
		// The constructor takes no kind, so _purchaseKind starts as NONE until it is assigned
		// separately.
		_purchaseKind = PURCHASE_KIND.NONE;
	}
}
