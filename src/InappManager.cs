/*
 * Drives in-app purchases through Unity IAP together with a game server, and grants the bought
 * items. Init fills a table from purchase kinds to product definitions, InitializePurchasing
 * registers them with the store, and OnInitialized keeps the controller and per-kind price data,
 * then resends any server confirmations saved after earlier failures. A purchase runs
 * InappPurchase, a server order, BuyProductID, ProcessPurchase, a server completion and then
 * GiveItmeToUser; restores skip the server and grant directly. The steps share _kind, _orderId,
 * _storedRequest and m_Args, so the code handles one purchase at a time and each grant ends by
 * clearing them.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Implements IStoreListener, so Unity IAP calls OnInitialized, OnInitializeFailed, ProcessPurchase
/// and OnPurchaseFailed on this instance after UnityPurchasing.Initialize(this, ...).
/// </summary>
public class InappManager : UnitySingleton<InappManager>, IStoreListener
{
    /// <summary>
    /// Checks receipts locally in ProcessPurchase; it is created in InitializePurchasing, so it is
    /// null until that method has run.
    /// </summary>
    CrossPlatformValidator validator;
    /// <summary>
    /// Kind of the purchase in progress, read by the popup callbacks, the server callbacks,
    /// SaveFailIabInfo and GiveItmeToUser; NONE means nothing is pending, and GiveItmeToUser resets
    /// it after each grant.
    /// </summary>
    PURCHASE_KIND _kind;

    // Unity IAP objects
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// General product IDs, registered with Unity IAP and matched against definition.id by
    /// GeProductKind.
    /// </summary>
    private const string kProductIDConsumableHint5 = "consumable_hint5";
    private const string kProductIDConsumableHint25 = "consumable_hint25";
    private const string kProductIDConsumableUndo5 = "consumable_undo5";
    private const string kProductIDConsumableUndo25 = "consumable_undo25";
    private const string kProductIDConsumableShuffle5 = "consumable_shuffle5";
    private const string kProductIDConsumableShuffle25 = "consumable_shuffle25";
    private const string kProductIDConsumableSpecial = "nonconsumable_special";
    private const string kProductIDConsumableStar50 = "consumable_star50";
    private const string kProductIDConsumableStar100 = "consumable_star100";
    private const string kProductIDConsumableStar500 = "consumable_star500";
    private const string kProductIDConsumableStar1000 = "consumable_star1000";
    private const string kProductIDNonConsumableAdSkip = "nonconsumable_adskip";
    private const string kProductIDNonConsumablePackage01 = "nonconsumable_package01";

    /// <summary>
    /// Keyed by purchase kind and built once in Init; every lookup below reads it, so Init has to
    /// run before any of them.
    /// </summary>
    public Dictionary<PURCHASE_KIND, ProductDefine> _productDefine { get; private set; }
    /// <summary>
    /// True while an Apple restore is running, so ADSKIP and Limited01 grants show restore texts
    /// instead of purchase texts.
    /// </summary>
    private bool _isRestore;
    /// <summary>
    /// Set by GiveItmeToUser when a restore granted ADSKIP or Limited01; the restore callback shows
    /// the norestore popup when it is still false.
    /// </summary>
    private bool _existRestoreContent;
    private IEnumerator _updateExtraProc;
    private int _isExtraInfoCount;
    private bool _isUpdateExtraInfo;

    /// <summary>
    /// Per-kind store data built in OnInitialized; it is null until then and holds only kinds whose
    /// store product matched a known ID.
    /// </summary>
    public Dictionary<PURCHASE_KIND, PRODUCT_INFO> _metaInfo { get; private set; }

    /// <summary>
    /// A null controller means setup has not succeeded yet, so calling this again after a failed
    /// setup starts it anew.
    /// </summary>
    public void InappInit()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Server completion request for the current purchase: filled in ProcessPurchase, resent on
    /// network retries, written out by SaveFailIabInfo, and set to null once the server accepts it
    /// or the order is cancelled.
    /// </summary>
    private ApiProtocol.ApiPayCompleteRequest _storedRequest = new ApiProtocol.ApiPayCompleteRequest();
    /// <summary>
    /// Parallel lists: index i of _requestList is the saved request for the kind at index i of
    /// _purchaseKindList; CheckFailIabInfo fills them and FailPurchaseRetryProc walks them.
    /// </summary>
    private List<ApiProtocol.ApiPayCompleteRequest> _requestList = new List<ApiProtocol.ApiPayCompleteRequest>();
    private List<PURCHASE_KIND> _purchaseKindList = new List<PURCHASE_KIND>();

    #region [===Init ProductID===]
    /// <summary>
    /// Store-specific IDs; InitializePurchasing maps the general IDs to them for Google Play, and
    /// InappPurchase sends them to the server as product_id.
    /// </summary>
    public const string kProductNameConsumable1 = "ct_hint5";
    public const string kProductNameConsumable2 = "ct_hint25";
    public const string kProductNameConsumable3 = "ct_undo5";
    public const string kProductNameConsumable4 = "ct_undo25";
    public const string kProductNameConsumable5 = "ct_shuffle5";
    public const string kProductNameConsumable6 = "ct_shuffle25";
    public const string kProductNameConsumable7 = "ct_special";
    public const string kProductNameConsumable8 = "ct_star50";
    public const string kProductNameConsumable9 = "ct_star100";
    public const string kProductNameConsumable10 = "ct_star500";
    public const string kProductNameConsumable11 = "ct_star1000";

    public const string kProductNameNonConsumable1 = "ct_skip";
    public const string kProductNameNonConsumable2 = "ct_package1";
    /// <summary>
    /// Each entry pairs a kind with its general ID, store ID, analytics event and a consumable
    /// flag. Dictionary.Add throws on a duplicate kind, so each kind appears once, and a kind left
    /// out here is never registered with the store.
    /// </summary>
    protected override void Init()
    {
        _productDefine = new Dictionary<PURCHASE_KIND, ProductDefine>();
        _productDefine.Add(PURCHASE_KIND.HINT5, new ProductDefine(PURCHASE_KIND.HINT5, kProductIDConsumableHint5, kProductNameConsumable1, ADJUST_EVENT.HINT_5, true));
        _productDefine.Add(PURCHASE_KIND.HINT25, new ProductDefine(PURCHASE_KIND.HINT25, kProductIDConsumableHint25, kProductNameConsumable2, ADJUST_EVENT.HINT_25, true));
        _productDefine.Add(PURCHASE_KIND.UNDO5, new ProductDefine(PURCHASE_KIND.UNDO5, kProductIDConsumableUndo5, kProductNameConsumable3, ADJUST_EVENT.UNDO_5, true));
        _productDefine.Add(PURCHASE_KIND.UNDO25, new ProductDefine(PURCHASE_KIND.UNDO25, kProductIDConsumableUndo25, kProductNameConsumable4, ADJUST_EVENT.UNDO_25, true));
        _productDefine.Add(PURCHASE_KIND.SHUFFLE5, new ProductDefine(PURCHASE_KIND.SHUFFLE5, kProductIDConsumableShuffle5, kProductNameConsumable5, ADJUST_EVENT.SHUFFLE_5, true));
        _productDefine.Add(PURCHASE_KIND.SHUFFLE25, new ProductDefine(PURCHASE_KIND.SHUFFLE25, kProductIDConsumableShuffle25, kProductNameConsumable6, ADJUST_EVENT.SHUFFLE_25, true));
        _productDefine.Add(PURCHASE_KIND.SPECIAL, new ProductDefine(PURCHASE_KIND.SPECIAL, kProductIDConsumableSpecial, kProductNameConsumable7, ADJUST_EVENT.SPECIALPACKAGE, true));
        _productDefine.Add(PURCHASE_KIND.STAR100, new ProductDefine(PURCHASE_KIND.STAR100, kProductIDConsumableStar100, kProductNameConsumable9, ADJUST_EVENT.STAR_100, true));
        _productDefine.Add(PURCHASE_KIND.STAR500, new ProductDefine(PURCHASE_KIND.STAR500, kProductIDConsumableStar500, kProductNameConsumable10, ADJUST_EVENT.STAR_500, true));
        _productDefine.Add(PURCHASE_KIND.ADSKIP, new ProductDefine(PURCHASE_KIND.ADSKIP, kProductIDNonConsumableAdSkip, kProductNameNonConsumable1, ADJUST_EVENT.AD_SKIP, false));
        _productDefine.Add(PURCHASE_KIND.Limited01, new ProductDefine(PURCHASE_KIND.Limited01, kProductIDNonConsumablePackage01, kProductNameNonConsumable2, ADJUST_EVENT.LIMITED01, false));
    }
    #endregion

    #region [===Get Info]
    /// <summary>
    /// Returns null before OnInitialized has run or when the store returned no product for the
    /// kind; callers that read .Value then throw InvalidOperationException.
    /// </summary>
    public PRODUCT_INFO? LogMetaData(PURCHASE_KIND kind)
    {
        if (_metaInfo == null)
        {
            return null;
        }
        if (_metaInfo.ContainsKey(kind) == false)
        {
            return null;
        }
        return _metaInfo[kind];
    }

    /// <summary>
    /// GetProductDefine, GetProductID and GeProductStoreID return null or string.Empty for a kind
    /// not in the table instead of throwing.
    /// </summary>
    public ProductDefine GetProductDefine(PURCHASE_KIND kind)
    {
        if (_productDefine.ContainsKey(kind))
        {
            return _productDefine[kind];
        }
        return null;
    }

    public string GetProductID(PURCHASE_KIND kind)
    {
        if (_productDefine.ContainsKey(kind))
        {
            return _productDefine[kind].productId;
        }
        return string.Empty;
    }

    public string GeProductStoreID(PURCHASE_KIND kind)
    {
        if (_productDefine.ContainsKey(kind))
        {
            return _productDefine[kind].stroeId;
        }
        return string.Empty;
    }
    /// <summary>
    /// Linear scan with ordinal string comparison that returns the first kind whose general ID
    /// matches, or NONE for an unknown or null ID; OnInitialized and GiveItmeToUser use it to turn
    /// a store product back into a kind.
    /// </summary>
    public PURCHASE_KIND GeProductKind(string product_id)
    {
        foreach(KeyValuePair<PURCHASE_KIND, ProductDefine> item in _productDefine)
        {
            if(string.Equals(item.Value.productId, product_id))
            {
                return item.Value.purchaseKind;
            }
        }
        return PURCHASE_KIND.NONE;
    }
    /// <summary>
    /// Same scan as GeProductKind, but over the store-specific IDs.
    /// </summary>
    public PURCHASE_KIND GeProductKindByStoreID(string store_id)
    {
        foreach (KeyValuePair<PURCHASE_KIND, ProductDefine> item in _productDefine)
        {
            if (string.Equals(item.Value.stroeId, store_id))
            {
                return item.Value.purchaseKind;
            }
        }
        return PURCHASE_KIND.NONE;
    }
    #endregion

    #region [===Billing BackEnd===]
    /// <summary>
    /// Registers every table entry and starts setup asynchronously; the result arrives later in
    /// OnInitialized or OnInitializeFailed, so nothing here may assume the controller exists.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // isConsume decides the product type: consumables can be bought again, while
        // non-consumables are the ones a restore can return.
        foreach (KeyValuePair<PURCHASE_KIND, ProductDefine> _define in _productDefine)
        {
            if (_define.Value.isConsume)
            {
                // The IDs entry replaces the general ID with the store ID on Google Play only;
                // other stores keep the general ID.
                builder.AddProduct(_define.Value.productId, ProductType.Consumable, new IDs { { _define.Value.stroeId, GooglePlay.Name } });
            }
            else
            {
                builder.AddProduct(_define.Value.productId, ProductType.NonConsumable, new IDs { { _define.Value.stroeId, GooglePlay.Name } });
            }
        }
        // Built from the generated tangle data and the app's bundle identifier; Validate throws
        // IAPSecurityException for a receipt it cannot verify.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Rebuilt from scratch on each successful initialization, so no entries from an earlier
        // setup remain.
        _metaInfo = new Dictionary<PURCHASE_KIND, PRODUCT_INFO>();
        DataManager dataManager = UnitySingleton<DataManager>.Instance;
        foreach (Product _product in m_StoreController.products.all)
        {
            // Store products with unknown IDs map to NONE and are left out, so LogMetaData returns
            // null for them.
            PURCHASE_KIND _kind = GeProductKind(_product.definition.id);
            if (_kind != PURCHASE_KIND.NONE)
            {
                // The count is read from DataManager.GetIabData using the kind's enum value cast
                // to int, so that data has to line up with the PURCHASE_KIND numbering.
                _metaInfo.Add(_kind, new PRODUCT_INFO(_product.metadata.localizedPrice, _product.metadata.localizedPriceString, 
                    _product.definition.storeSpecificId, _product.hasReceipt, dataManager.GetIabData((int)_kind).count, 
                    _product.metadata.isoCurrencyCode));
            }
        }
        // Saved confirmations are resent only from here, after the store is ready, so items bought
        // during an earlier failed confirmation can still be granted.
        CheckFailIabInfo();
    }

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Callback for the server order created in InappPurchase. On success the server's order_id is
    /// kept for InitiatePurchase and for any later cancel. On failure the progress indicator is
    /// hidden and _kind is cleared once the user closes the popup.
    /// </summary>
    private void OnApiPayOrder(ApiProtocol.ApiResult result, ApiProtocol.ApiPayOrderNotify noti)
    {
        if (result.success == true)
        {
            _orderId = noti.order_id;
            // GetProductID maps _kind to the general ID, which BuyProductID looks up in the
            // controller.
            BuyProductID(GetProductID(_kind));
        }
        else
        {
            UnitySingleton<AppManager>.Instance.ShowProgress = false;
            var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
            prefab.popupTween = UIPopupTween.Tween;
            prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("ordercancel");
            prefab.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    _kind = PURCHASE_KIND.NONE;
                }
            };
        }
    }
    /// <summary>
    /// Checks the network, asks for confirmation, then creates a server order before anything
    /// reaches the store. _kind is set before the popup, so its callback and the server callback
    /// read the chosen kind.
    /// </summary>
    public void InappPurchase(PURCHASE_KIND value)
    {
        if (!AppManager.IsNetworkConnected())
        {
            var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
            prefab.popupTween = UIPopupTween.Tween;
            prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("checkinternet");
            prefab.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    _kind = PURCHASE_KIND.NONE;
                }
            };
            return;
        }
        _kind = value;
        var _prefab = UIPopupBase.Push(UIPopupPrefab.OkCancel);
        _prefab.popupTween = UIPopupTween.Tween;
        _prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
        _prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("purchase_check");
        _prefab.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
                // Marks this as a server-backed purchase, so ProcessPurchase sends the receipt to
                // the server instead of granting at once.
                _canNetworkMangerCall = true;
                ApiProtocol.ApiPayOrderRequest request = new ApiProtocol.ApiPayOrderRequest();
                // The server order carries the store-specific ID, not the general one.
                request.product_id = GeProductStoreID(_kind);
                request.store_type = ApiProtocol.STORE_TYPE.STORE_GOOGLEPLAY;
                UnitySingleton<AppManager>.Instance.ShowProgress = true;
                UnitySingleton<NetworkManager>.Instance.ApiPayOrder(request, OnApiPayOrder);
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
            {
                _kind = PURCHASE_KIND.NONE;
            }
        };
    }

    /// <summary>
    /// Returns without action when the store is not ready or the product is missing or unavailable,
    /// and any exception is caught; in those cases neither ProcessPurchase nor OnPurchaseFailed
    /// follows for this order.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product, _orderId);
                }
            }
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// Only Apple platforms run a restore; elsewhere this returns without action. Restored
    /// transactions come back through ProcessPurchase, and because _canNetworkMangerCall is false
    /// they are granted directly without a server call.
    /// </summary>
    public void RestorePurchases()
    {
        if(IsInitialized()==false)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            _canNetworkMangerCall = false;
            _isRestore = true;
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback clears _isRestore and shows norestore only when no grant during the
            // restore set _existRestoreContent, so that popup depends on the grants arriving
            // before this callback runs.
            apple.RestoreTransactions((result) =>
            {
                _isRestore = false;
                if (!_existRestoreContent)
                {
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("norestore");
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                    };
                }

            });
        }
    }

    /// <summary>
    /// Chooses the path in ProcessPurchase: true for purchases confirmed through the server, and
    /// false (its default) for restores and for purchases the store delivers before any
    /// InappPurchase call.
    /// </summary>
    private bool _canNetworkMangerCall;
    /// <summary>
    /// Counts network failures of the current server completion; it is reset on success and after
    /// the last retry.
    /// </summary>
    private int _failCount;

    /// <summary>
    /// Nothing is stored, so m_StoreController stays null, IsInitialized returns false, and a later
    /// InappInit call starts setup again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }
    /// <summary>
    /// Order ID from the server: sent with InitiatePurchase, copied into the completion request and
    /// used to cancel the order. It is cleared on success, on store failure and after a confirmed
    /// cancel.
    /// </summary>
    private string _orderId;
    /// <summary>
    /// Handles the server's answer to a completion request. Success grants through
    /// GiveItmeToUser(null), which relies on _kind and m_Args still holding the current purchase.
    /// Network errors are retried after the user confirms, and any other error cancels the order on
    /// the server.
    /// </summary>
    private void OnPayComplete(ApiProtocol.ApiResult result, ApiProtocol.ApiPayCompleteNotify noti)
    {
        UnitySingleton<AppManager>.Instance.ShowProgress = false;
        if (result.success)
        {
            _failCount = 0;
            _storedRequest = null;
            _orderId = string.Empty;
            GiveItmeToUser(null);
        }
        else if (result.IsNetworkError())
        {
            // Trace: the first three failures raise _failCount to 1, 2 and 3, each followed by a
            // retry; the fourth failure finds 3, resets it and saves the request for the next
            // OnInitialized. That gives up to four attempts in all.
            if (_failCount < 3)
            {
                ++_failCount;
                var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                prefab.popupTween = UIPopupTween.Tween;
                prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                prefab.PopupText = string.Format("{0}\n{1}", UnitySingleton<DataManager>.Instance.GetGameText("fail_connection"), UnitySingleton<DataManager>.Instance.GetGameText("will_retry"));
                prefab.onPopupMessage = (popupBase) =>
                {
                    UIPopupBase.Pop(popupBase);
                    if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                    {
                        UnitySingleton<AppManager>.Instance.ShowProgress = true;
                        // Resends the same _storedRequest, so the order ID, receipt and signature
                        // stay as they were filled in ProcessPurchase.
                        UnitySingleton<NetworkManager>.Instance.ApiPayComplete(_storedRequest, OnPayComplete);
                    }
                };
            }
            else
            {
                _failCount = 0;
                var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                prefab.popupTween = UIPopupTween.Tween;
                prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("iab_fail_info");
                prefab.onPopupMessage = (popupBase) =>
                {
                    UIPopupBase.Pop(popupBase);
                    if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                    {
                        // Persists the request so that CheckFailIabInfo can resend it after the
                        // next successful store setup; the store transaction was already completed
                        // in ProcessPurchase.
                        SaveFailIabInfo();
                    }
                };
            }
        }
        else
        {
            // Any non-network failure cancels the server order under _orderId, and no item is
            // granted.
            ApiProtocol.ApiPayCancelRequest request = new ApiProtocol.ApiPayCancelRequest();
            request.order_id = _orderId;
            UnitySingleton<AppManager>.Instance.ShowProgress = true;
            UnitySingleton<NetworkManager>.Instance.ApiPayCancel(request, OnCancelOrder);
        }
    }

    /// <summary>
    /// Stores the pending request under the kind's name as order_id|receipt|signature. There is one
    /// key per kind, so a second failed purchase of the same kind overwrites the first. With _kind
    /// NONE nothing is stored and _storedRequest is kept.
    /// </summary>
    private void SaveFailIabInfo()
    {
        switch(_kind)
        {
            case PURCHASE_KIND.NONE:
                break;
            default:
                EncryptedPlayerPrefs.SetString(_kind.ToString(), string.Format("{0}|{1}|{2}", _storedRequest.order_id, _storedRequest.receipt, _storedRequest.signature));
                _storedRequest = null;
                break;
        }
    }

    /// <summary>
    /// Loads every saved request, one per PURCHASE_KIND except NONE, and deletes each key as it is
    /// read; a resend that fails again writes the key back through SaveFailIabInfo.
    /// </summary>
    private void CheckFailIabInfo()
    {
        _requestList.Clear();
        _purchaseKindList.Clear();
        var values = System.Enum.GetValues(typeof(PURCHASE_KIND));
        var it = values.GetEnumerator();
        while (it.MoveNext())
        {
            var kind = (PURCHASE_KIND)it.Current;

            switch (kind)
            {
                case PURCHASE_KIND.NONE:
                    break;
                default:
                    {
                        if (EncryptedPlayerPrefs.HasKey(kind.ToString()))
                        {
                            ApiProtocol.ApiPayCompleteRequest request = new ApiProtocol.ApiPayCompleteRequest();
                            // Expects exactly the three fields written by SaveFailIabInfo; a value
                            // with fewer fields makes the indexing below throw.
                            var temps = EncryptedPlayerPrefs.GetString(kind.ToString()).Split('|');
                            request.order_id = temps[0];
                            request.receipt = temps[1];
                            request.signature = temps[2];
                            _requestList.Add(request);
                            _purchaseKindList.Add(kind);
                            EncryptedPlayerPrefs.DeleteKey(kind.ToString());
                        }
                    }
                    break;
            }
        }
        if (_requestList.Count > 0)
        {
            StartCoroutine(FailPurchaseRetryProc());
        }
    }
    private bool _failPurchaseComplete;

    /// <summary>
    /// Resends saved requests one at a time, because each answer is handled through the shared
    /// _kind and _storedRequest. The inner loop polls _failPurchaseComplete once per frame until
    /// OnPayCompleteFromFail sets it.
    /// </summary>
    private IEnumerator FailPurchaseRetryProc()
    {
        int index = 0;
        while (index < _requestList.Count)
        {
            _failPurchaseComplete = false;
            // _kind and _storedRequest are set for this entry, so GiveItmeToUser grants the
            // matching item and SaveFailIabInfo saves the matching request again.
            _kind = _purchaseKindList[index];
            _storedRequest = _requestList[index];
            UnitySingleton<AppManager>.Instance.ShowProgress = true;
            UnitySingleton<NetworkManager>.Instance.ApiPayComplete(_requestList[index], OnPayCompleteFromFail);
            while(!_failPurchaseComplete)
            {
                yield return null;
            }
            ++index;
        }
        // Both lists are emptied only after the last entry has been answered.
        _requestList.Clear();
        _purchaseKindList.Clear();
    }

    /// <summary>
    /// Works like OnPayComplete but with no retries and no order cancel. Success grants the item. A
    /// network error saves the request again after the popup. Any other error drops the entry,
    /// whose key CheckFailIabInfo already deleted. Each branch ends by releasing the waiting
    /// coroutine.
    /// </summary>
    private void OnPayCompleteFromFail(ApiProtocol.ApiResult result, ApiProtocol.ApiPayCompleteNotify noti)
    {
        UnitySingleton<AppManager>.Instance.ShowProgress = false;
        if (result.success)
        {
            _failCount = 0;
            GiveItmeToUser(null);
            _failPurchaseComplete = true;
        }
        else if (result.IsNetworkError())
        {
            var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
            prefab.popupTween = UIPopupTween.Tween;
            prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("iab_fail_info");
            prefab.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    // The coroutine checks the flag only on a later frame, so SaveFailIabInfo
                    // below still sees this entry's _kind and _storedRequest.
                    _failPurchaseComplete = true;
                    SaveFailIabInfo();
                }
            };
        }
        else
        {
            _failPurchaseComplete = true;
        }
    }

    /// <summary>
    /// Grants the item for _kind, shows a popup and saves the user data. With args (a direct grant)
    /// the kind comes from the product and analytics are sent here. With null (a server-confirmed
    /// grant) _kind must already be set, and analytics come from m_Args at the end. Each return
    /// leaves _kind NONE and m_Args null.
    /// </summary>
    private void GiveItmeToUser(PurchaseEventArgs args)
    {
        // Cleared first, so only an ADSKIP or Limited01 grant in this call can set it again.
        _existRestoreContent = false;
        if(args!=null)
        {
            _kind = GeProductKind(args.purchasedProduct.definition.id);
            if (_kind != PURCHASE_KIND.NONE)
            {
                ProductDefine _define = GetProductDefine(_kind);
                UnitySingleton<FireBaseAnalyticsManager>.Instance.SetPurchaseLog(args.purchasedProduct.definition.id, (double)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.transactionID);
                UnitySingleton<AdjustManager>.Instance.SendEvent(_define.adjustEvent, (double)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            }
        }
        int presentCount = 0;
        int preCount = 0;
        // Looked up once before the switch; it is null when the shop popup is not open, and the
        // flying animations are then skipped.
        var popupShop = (UIPopupShop)UIPopupBase.GetPopupTagName("ui_popup_shop");
        switch (_kind)
        {
            case PURCHASE_KIND.HINT5:
            case PURCHASE_KIND.HINT25:
                {
                    // The amount comes from _metaInfo; with no entry for _kind, .Value throws
                    // before anything is granted.
                    presentCount = LogMetaData(_kind).Value._presentCount;
                    preCount = UnitySingleton<AppManager>.Instance.UserItem.hint;
                    UnitySingleton<AppManager>.Instance.SetHintItem(presentCount);
                    // Any consumable purchase also switches on the no-ads option.
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }
                    UnitySingleton<BotUI>.Instance.SetHint();
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("addhint"), presentCount);
                    // Copied because _kind is reset to NONE at the end of this method, before the
                    // popup is closed.
                    var flyingKind = _kind;

                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                        if (null != popupShop)
                        {
                            popupShop.CallFlyingItem(flyingKind);
                        }
                    };
                }
                break;
            case PURCHASE_KIND.UNDO5:
            case PURCHASE_KIND.UNDO25:
                {
                    presentCount = LogMetaData(_kind).Value._presentCount;
                    preCount = UnitySingleton<AppManager>.Instance.UserItem.undo;
                    UnitySingleton<AppManager>.Instance.SetUndoItem(presentCount);
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }
                    UnitySingleton<BotUI>.Instance.SetUndo();
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("addundo"), presentCount);
                    var flyingKind = _kind;
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                        if (null != popupShop)
                        {
                            popupShop.CallFlyingItem(flyingKind);
                        }
                    };
                }
                break;
            case PURCHASE_KIND.SHUFFLE5:
            case PURCHASE_KIND.SHUFFLE25:
                {
                    presentCount = LogMetaData(_kind).Value._presentCount;
                    preCount = UnitySingleton<AppManager>.Instance.UserItem.shuffle;
                    UnitySingleton<AppManager>.Instance.SetShuffleItem(presentCount);
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }
                    UnitySingleton<BotUI>.Instance.SetShuffle();
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("addshuffle"), presentCount);

                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                        if (null != popupShop)
                        {
                            popupShop.CallFlyingItem(PURCHASE_KIND.SHUFFLE5);
                        }
                    };
                }
                break;
            case PURCHASE_KIND.SPECIAL:
                {
                    // SPECIAL adds the same presentCount to hint, undo and shuffle; for example, a
                    // count of 5 gives 5 of each, and the text receives that count three times.
                    presentCount = LogMetaData(_kind).Value._presentCount;
                    var preCounts = new int[] { UnitySingleton<AppManager>.Instance.UserItem.hint, UnitySingleton<AppManager>.Instance.UserItem.undo, UnitySingleton<AppManager>.Instance.UserItem.shuffle };
                    UnitySingleton<AppManager>.Instance.SetHintItem(presentCount);
                    UnitySingleton<AppManager>.Instance.SetUndoItem(presentCount);
                    UnitySingleton<AppManager>.Instance.SetShuffleItem(presentCount);
                    UnitySingleton<BotUI>.Instance.SetHint();
                    UnitySingleton<BotUI>.Instance.SetUndo();
                    UnitySingleton<BotUI>.Instance.SetShuffle();
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }

                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("addspecial"), presentCount, presentCount, presentCount);
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                        if (null != popupShop)
                        {
                            popupShop.CallFlyingItem(PURCHASE_KIND.SPECIAL);
                        }
                    };
                }
                break;
            case PURCHASE_KIND.STAR100:
            case PURCHASE_KIND.STAR500:
                {
                    presentCount = LogMetaData(_kind).Value._presentCount;
                    // preCount holds the star total before the addition, and it is handed to
                    // CallFylingStar together with the kind.
                    preCount = UnitySingleton<AppManager>.Instance.UserItem.star;
                    UnitySingleton<AppManager>.Instance.SetStarAdd(presentCount, false);
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("addstar"), presentCount);
                    PURCHASE_KIND flyingKind = _kind;
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                        if (null != popupShop)
                        {
                            popupShop.CallFylingStar(preCount, flyingKind);
                        }
                    };
                }
                break;
            case PURCHASE_KIND.ADSKIP:
                {
                    // An ADSKIP that is already owned only ensures no-ads, resets the shared state
                    // and saves, with no popup.
                    if (UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
                    {
                        _isRestore = false;
                        if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                        {
                            UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                        }
                        m_Args = null;
                        _kind = PURCHASE_KIND.NONE;
                        UnitySingleton<AppManager>.Instance.UserInfoSave();
                        return;
                    }
                
                    if(!UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
                    {
                        UnitySingleton<AppManager>.Instance.SetAdsSkipItem(true);
                    }
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }
                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    // presentCount is still 0 in this case, because no count is read for ADSKIP.
                    if (_isRestore)
                    {
                        prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("adskiprestore"), presentCount);
                        // Tells the restore callback that something was restored.
                        _existRestoreContent = true;
                    }
                    else
                    {
                        prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("adskippurchase"), presentCount);
                    }
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                    };
                    if (null != popupShop)
                    {
                        popupShop.RefreshNoneConsumeBtns();
                    }
                }
                break;
            case PURCHASE_KIND.Limited01:
                {
                    // Ownership of card 12 marks Limited01 as already granted; the early return
                    // matches the ADSKIP case.
                    if (UnitySingleton<AppManager>.Instance.IsOwnCard(12) == true)
                    {
                        _isRestore = false;
                        if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                        {
                            UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                        }
                        m_Args = null;
                        _kind = PURCHASE_KIND.NONE;
                        UnitySingleton<AppManager>.Instance.UserInfoSave();
                        return;
                    }

                    // Limited01 uses the SPECIAL entry's count for each of hint, undo and shuffle,
                    // so it needs SPECIAL in _metaInfo.
                    presentCount = LogMetaData(PURCHASE_KIND.SPECIAL).Value._presentCount;
                    var preCounts = new int[] { UnitySingleton<AppManager>.Instance.UserItem.hint, UnitySingleton<AppManager>.Instance.UserItem.undo, UnitySingleton<AppManager>.Instance.UserItem.shuffle };
                    UnitySingleton<AppManager>.Instance.SetHintItem(presentCount);
                    UnitySingleton<AppManager>.Instance.SetUndoItem(presentCount);
                    UnitySingleton<AppManager>.Instance.SetShuffleItem(presentCount);
                    UnitySingleton<BotUI>.Instance.SetHint();
                    UnitySingleton<BotUI>.Instance.SetUndo();
                    UnitySingleton<BotUI>.Instance.SetShuffle();
                    if (!UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
                    {
                        UnitySingleton<AppManager>.Instance.SetNoAdsItem(true);
                    }

                    // Recording card 12 here is what makes the check above skip a repeated grant.
                    UnitySingleton<AppManager>.Instance.PurchaseCardDeckId(12, true);

                    var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
                    prefab.popupTween = UIPopupTween.Tween;
                    prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    if (_isRestore)
                    {
                        prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("limited01restore"), presentCount);
                        _existRestoreContent = true;
                    }
                    else
                    {
                        prefab.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("limited01purchase"), presentCount);
                    }
                    prefab.onPopupMessage = (popupBase) =>
                    {
                        UIPopupBase.Pop(popupBase);
                    };
                    if (null != popupShop)
                    {
                        popupShop.RefreshNoneConsumeBtns();
                        popupShop.LoadUserViewCardList();
                        popupShop.RefreshLimited01CardGrid();
                    }

                    // The package popup, when it is open, refreshes its price display after this
                    // purchase.
                    var popupPackage = (UIPopupPackage)UIPopupBase.GetPopupTagName("ui_popup_package");
                    if (null != popupPackage)
                    {
                        popupPackage.RefreshPrice();
                    }
                }
                break;
        }

        // m_Args is set only on the server path in ProcessPurchase, so server-confirmed grants are
        // logged here, while direct grants were logged at the top.
        if (null != m_Args)
        {
            ProductDefine purchasedDefine = GetProductDefine(_kind);
            if (null != purchasedDefine)
            {
                UnitySingleton<FireBaseAnalyticsManager>.Instance.SetPurchaseLog(m_Args.purchasedProduct.definition.id, (double)m_Args.purchasedProduct.metadata.localizedPrice, m_Args.purchasedProduct.metadata.isoCurrencyCode, m_Args.purchasedProduct.transactionID);
                UnitySingleton<AdjustManager>.Instance.SendEvent(purchasedDefine.adjustEvent, (double)m_Args.purchasedProduct.metadata.localizedPrice, m_Args.purchasedProduct.metadata.isoCurrencyCode);
            }
        }
        // Clearing here ends the purchase, so the next InappPurchase or resend starts from NONE.
        m_Args = null;
        _kind = PURCHASE_KIND.NONE;
        UnitySingleton<AppManager>.Instance.UserInfoSave();
    }

    /// <summary>
    /// Store event for the purchase awaiting server confirmation; GiveItmeToUser reads it for
    /// analytics and clears it.
    /// </summary>
    PurchaseEventArgs m_Args;
    /// <summary>
    /// Called by Unity IAP for new, redelivered and restored purchases. Every path returns
    /// Complete, so the store will not deliver this transaction again; if the server confirmation
    /// later fails, the request survives only through _storedRequest and SaveFailIabInfo.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            try
            {
                // Checked only on Android, iPhone and macOS players. A Google receipt whose state
                // is not Purchased, or a receipt that fails validation, is completed with no
                // grant.
                var result = validator.Validate(args.purchasedProduct.receipt);
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google && GooglePurchaseState.Purchased != google.purchaseState)
                    {
                        return PurchaseProcessingResult.Complete;
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                    }
                }
            }
            catch (IAPSecurityException)
            {
                return PurchaseProcessingResult.Complete;
            }
        }
        if (_canNetworkMangerCall)
        {
            // Kept so that GiveItmeToUser can log analytics after the server answers.
            m_Args = args;
            if (_storedRequest == null)
                _storedRequest = new ApiProtocol.ApiPayCompleteRequest();
            _storedRequest.order_id = _orderId;
            // Unity's receipt is JSON whose Payload field holds, for Google Play, another JSON
            // string with the purchase data under json and its signature under signature; both are
            // sent to the server.
            Newtonsoft.Json.Linq.JObject _json = Newtonsoft.Json.Linq.JObject.Parse(args.purchasedProduct.receipt);
            _json = Newtonsoft.Json.Linq.JObject.Parse(_json["Payload"].ToString());
            _storedRequest.receipt = _json["json"].ToString();
            _storedRequest.signature = _json["signature"].ToString();
            UnitySingleton<AppManager>.Instance.ShowProgress = true;
            UnitySingleton<NetworkManager>.Instance.ApiPayComplete(_storedRequest, OnPayComplete);
        }
        else
        {
            GiveItmeToUser(args);
        }
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Runs on a store failure or a user cancel and cancels the server order. The request already
    /// holds _orderId, so clearing the field afterwards does not affect the call.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        ApiProtocol.ApiPayCancelRequest request = new ApiProtocol.ApiPayCancelRequest();
        request.order_id = _orderId;
        UnitySingleton<AppManager>.Instance.ShowProgress = true;
        UnitySingleton<NetworkManager>.Instance.ApiPayCancel(request, OnCancelOrder);
        _orderId = string.Empty;
    }

    /// <summary>
    /// On success, tells the user and, once the popup is closed with Ok, drops the stored request
    /// and order ID. A failed cancel only hides the progress indicator.
    /// </summary>
    private void OnCancelOrder(ApiProtocol.ApiResult result, ApiProtocol.ApiPayCancelNotify noti)
    {
        UnitySingleton<AppManager>.Instance.ShowProgress = false;
        if (result.success)
        {
            var prefab = UIPopupBase.Push(UIPopupPrefab.Ok);
            prefab.popupTween = UIPopupTween.Tween;
            prefab.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            prefab.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("ordercancel");
            prefab.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    _storedRequest = null;
                    _orderId = string.Empty;
                }

            };
        }
    }
    #endregion
}
