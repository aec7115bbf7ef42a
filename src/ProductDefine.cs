/*
 * Pairs a purchase kind with its product id, store id, ADJUST_EVENT value and isConsume flag, all
 * set once in the constructor.
 */
using UnityEngine.Purchasing;

public class ProductDefine {
	public PURCHASE_KIND purchaseKind;
	public string productId;
	public string stroeId;
	public ADJUST_EVENT adjustEvent;
	public bool isConsume;

	public ProductDefine(PURCHASE_KIND kind, string _id, string _storeId, ADJUST_EVENT _event, bool _isConsume) {
		purchaseKind = kind;
		productId = _id;
		stroeId = _storeId;
		adjustEvent = _event;
		isConsume = _isConsume;
	}
}
