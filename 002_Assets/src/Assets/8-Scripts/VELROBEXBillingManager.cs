/*
 * Wraps the native billing plugin. It caches store products returned by a product request and runs
 * one purchase at a time, reporting each outcome through a callback. OnEnable subscribes to the
 * plugin events and requests products if the cache is empty. OnDidFinishProductsRequest fills the
 * cache by product identifier. Buy checks for a pending purchase, billing availability and a
 * cached product before it starts a purchase. OnDidFinishTransaction matches the stored product
 * ID, clears the pending state and reports Success or Failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.DesignPatterns;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class VELROBEXBillingManager : GSingletonMono<VELROBEXBillingManager>
{
    public enum E_BILLING_RESULT
    {
        Success,
        Failed,             // 결제 실패 / 취소
        InvalidProduct,     // 스토어에 없는 상품
        NotAvailable,       // 결제 불가
        Busy,               // 다른 결제 진행중
    }

    public delegate void func(E_BILLING_RESULT eResult, BillingTransaction transaction);

    /// <summary>
    /// Entries are keyed by ProductIdentifier, and a later response overwrites an entry with the
    /// same identifier.
    /// </summary>
    Dictionary<string, BillingProduct> m_hashProduct = new Dictionary<string, BillingProduct>();

    /// <summary>
    /// Pending purchase state: a non-null m_onBuyCallback marks a purchase in flight, and
    /// m_strBuyProductID is the identifier the completion event must match.
    /// </summary>
    string m_strBuyProductID = null;
    func m_onBuyCallback = null;

    /// <summary>
    /// Both plugin checks must pass: billing is supported, and payments are allowed.
    /// </summary>
    public bool available { get { return NPBinding.Billing.IsAvailable() && NPBinding.Billing.CanMakePayments(); } }

    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;

        // Products are requested only while the cache is empty, so re-enabling after products have
        // arrived sends no new request.
        if (0 == m_hashProduct.Count)
        {
            RequestProducts();
        }
    }

    void OnDisable()
    {
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
    }

    public void RequestProducts()
    {
        if (false == NPBinding.Billing.IsAvailable())
        {
            return;
        }

        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
    }

    public BillingProduct GetProduct(string productId)
    {
        BillingProduct product = null;

        // A null identifier returns null instead of reaching TryGetValue, which would throw on a
        // null key.
        if (null != productId && m_hashProduct.TryGetValue(productId, out product))
        {
            return product;
        }
        return null;
    }

    public void Buy(string productId, func onCallback)
    {
        if (null != m_onBuyCallback)
        {
            // Each early rejection calls the callback synchronously with a made-up FAILED
            // transaction and leaves the pending state untouched.
            if (null != onCallback) { onCallback.Invoke(E_BILLING_RESULT.Busy, new BillingTransaction(productId, eBillingTransactionState.FAILED, "busy")); }
            return;
        }

        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(E_BILLING_RESULT.NotAvailable, new BillingTransaction(productId, eBillingTransactionState.FAILED, "billing not available")); }
            return;
        }

        BillingProduct product = GetProduct(productId);
        if (null == product)
        {
            if (null != onCallback) { onCallback.Invoke(E_BILLING_RESULT.InvalidProduct, new BillingTransaction(productId, eBillingTransactionState.FAILED, "invalid product")); }
            return;
        }

        // These are stored before BuyProduct so that the completion event can be matched to this
        // request.
        m_strBuyProductID = productId;
        m_onBuyCallback = onCallback;

        NPBinding.Billing.BuyProduct(product);
    }

    void OnDidFinishProductsRequest(BillingProduct[] _products, string _error)
    {
        if (false == string.IsNullOrEmpty(_error))
        {
            Debug.LogError("VELROBEXBillingManager::OnDidFinishProductsRequest error=" + _error);
            return;
        }

        if (null != _products)
        {
            for (int i = 0; i < _products.Length; ++i)
            {
                m_hashProduct[_products[i].ProductIdentifier] = _products[i];
            }
        }
    }

    void OnDidFinishTransaction(BillingTransaction _transaction)
    {
        // Transactions for other products are ignored, and so are transactions that arrive when no
        // identifier is stored.
        if (null == _transaction || _transaction.ProductIdentifier != m_strBuyProductID)
        {
            return;
        }

        // The pending state is cleared before the callback runs, so the callback can start another
        // Buy without getting Busy.
        func onCallback = m_onBuyCallback;
        m_onBuyCallback = null;
        m_strBuyProductID = null;

        E_BILLING_RESULT eResult = E_BILLING_RESULT.Failed;
        // Any state other than PURCHASED, such as a cancel, is reported as Failed.
        if (eBillingTransactionState.PURCHASED == _transaction.TransactionState)
        {
            eResult = E_BILLING_RESULT.Success;
        }
        else
        {
            Debug.Log("VELROBEXBillingManager::OnDidFinishTransaction " + _transaction);
        }

        if (null != onCallback)
        {
            onCallback.Invoke(eResult, _transaction);
        }
    }
}
