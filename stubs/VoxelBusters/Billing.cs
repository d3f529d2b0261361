// Stand-in for VoxelBusters Native Plugins' billing (in-app purchases through the device's store): the store knows
// the game's products with their prices; a purchase answers, on the next frame, unpaid (a failed transaction).
// Only a test's own code can make it answer paid, through Billing.AnswerPaid; no setting or variable enables it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eBillingTransactionState
	{
		PURCHASED,
		FAILED
	}

	public class BillingProduct
	{
		public string ProductIdentifier { get; private set; }
		public string Name { get; private set; }
		public float Price { get; private set; }
		public string LocalizedPrice { get; private set; }
		public string CurrencyCode { get; private set; }

		internal BillingProduct(string _productID, string _name, float _price, string _localizedPrice, string _currencyCode)
		{
			ProductIdentifier = _productID;
			Name = _name;
			Price = _price;
			LocalizedPrice = _localizedPrice;
			CurrencyCode = _currencyCode;
		}

		public override string ToString()
		{
			return string.Format("[BillingProduct: {0} \"{1}\" {2}]", ProductIdentifier, Name, LocalizedPrice);
		}
	}

	public class BillingTransaction
	{
		public string ProductIdentifier { get; private set; }
		public string TransactionIdentifier { get; private set; }
		public eBillingTransactionState TransactionState { get; private set; }
		public DateTime TransactionDateUTC { get; private set; }
		public string Error { get; private set; }

		public BillingTransaction(string _productID, eBillingTransactionState _state, string _error)
		{
			ProductIdentifier = _productID;
			TransactionState = _state;
			Error = _error;
			TransactionDateUTC = DateTime.UtcNow;
			TransactionIdentifier = _state == eBillingTransactionState.PURCHASED ? Guid.NewGuid().ToString("N") : null;
		}

		public override string ToString()
		{
			return string.Format("[BillingTransaction: {0} {1}{2}]", ProductIdentifier, TransactionState, null == Error ? "" : " " + Error);
		}
	}

	public class Billing : MonoBehaviour
	{
		public delegate void RequestForBillingProductsCompletion(BillingProduct[] _products, string _error);
		public delegate void TransactionCompletion(BillingTransaction _transaction);

		public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
		public static event TransactionCompletion DidFinishProductPurchaseEvent;

		// false (the default): every purchase answers unpaid. Only a test sets it, from its own code.
		public static bool AnswerPaid { get; set; }

		// the store's catalogue: identifier, name, price in KRW
		static readonly string[,] CATALOGUE = new string[,]
		{
			{ "berry10",      "10 Berry",        "3000" },
			{ "berry30",      "30 Berry",        "8900" },
			{ "berry70",      "70 Berry",        "17900" },
			{ "berry120",     "120 Berry",       "27900" },
			{ "package_a",    "Package A",       "21000" },
			{ "package_b",    "Package B",       "43000" },
			{ "package_c",    "Package C",       "70000" },
			{ "package_d",    "Package D",       "100000" },
			{ "eventberry30", "30 Berry (Event)", "8900" },
			{ "eventberry70", "70 Berry (Event)", "17900" },
		};

		bool m_IsPurchasing = false;

		internal static BillingProduct[] CatalogueProducts(bool _localized)
		{
			var list = new List<BillingProduct>();
			for (int i = 0; i < CATALOGUE.GetLength(0); ++i)
			{
				float price = float.Parse(CATALOGUE[i, 2], System.Globalization.CultureInfo.InvariantCulture);
				list.Add(_localized
					? new BillingProduct(CATALOGUE[i, 0], CATALOGUE[i, 1], price, "\u20a9" + price.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), "KRW")
					: new BillingProduct(CATALOGUE[i, 0], CATALOGUE[i, 1], 0f, null, null));
			}
			return list.ToArray();
		}

		public bool IsAvailable()
		{
			return true;
		}

		public bool CanMakePayments()
		{
			return true;
		}

		// answers at once with the store's version (localized price) of each asked product it knows
		public void RequestForBillingProducts(BillingProduct[] _products)
		{
			var known = new Dictionary<string, BillingProduct>();
			foreach (BillingProduct p in CatalogueProducts(true))
				known[p.ProductIdentifier] = p;

			var list = new List<BillingProduct>();
			if (null != _products)
				foreach (BillingProduct p in _products)
				{
					BillingProduct storeProduct;
					if (null != p && known.TryGetValue(p.ProductIdentifier, out storeProduct))
						list.Add(storeProduct);
				}

			if (null != DidFinishRequestForBillingProductsEvent)
				DidFinishRequestForBillingProductsEvent(list.ToArray(), null);
		}

		public void BuyProduct(BillingProduct _product)
		{
			string id = null == _product ? null : _product.ProductIdentifier;
			StartCoroutine(AnswerPurchase(id));
		}

		IEnumerator AnswerPurchase(string _productID)
		{
			bool busy = m_IsPurchasing;
			m_IsPurchasing = true;
			yield return null;	// the store's dialog

			BillingTransaction transaction;
			bool known = false;
			foreach (BillingProduct p in CatalogueProducts(false))
				known |= p.ProductIdentifier == _productID;

			if (busy)
				transaction = new BillingTransaction(_productID, eBillingTransactionState.FAILED, "Another purchase is in progress.");
			else if (!known)
				transaction = new BillingTransaction(_productID, eBillingTransactionState.FAILED, "The store does not know this product.");
			else if (AnswerPaid)
				transaction = new BillingTransaction(_productID, eBillingTransactionState.PURCHASED, null);
			else
				transaction = new BillingTransaction(_productID, eBillingTransactionState.FAILED, "Payment was not made (store stand-in: purchases are unpaid).");

			if (!busy)
				m_IsPurchasing = false;

			Debug.Log("Billing: " + transaction);
			if (null != DidFinishProductPurchaseEvent)
				DidFinishProductPurchaseEvent(transaction);
		}
	}
}
