// Stand-in for Amazon's In-App Purchasing plugin for Unity (com.amazon.device.iap.cpt): a plain
// stand-in, not the plugin. There is no store, no Amazon user and no network, and it answers unpaid:
// a purchase response says FAILED and carries no receipt. Product data comes back for the skus asked
// (this store has no price list, so the price is empty). Purchase updates list no receipts. Each
// answer goes to the listeners at once, during the request.
using System;
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
	public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);
	public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
	public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

	public class RequestOutput
	{
		public string RequestId;
	}

	public class SkuInput
	{
		public string Sku;
	}

	public class SkusInput
	{
		public List<string> Skus;
	}

	public class ResetInput
	{
		public bool Reset;
	}

	public class NotifyFulfillmentInput
	{
		public string ReceiptId;
		public string FulfillmentResult;
	}

	public class AmazonUserData
	{
		public string UserId;
		public string Marketplace;
	}

	public class ProductData
	{
		public string Sku;
		public string Price;
		public string Description;
	}

	public class PurchaseReceipt
	{
		public string ReceiptId;
		public string Sku;
	}

	public class GetUserDataResponse
	{
		public string RequestId;
		public AmazonUserData AmazonUserData;
		public string Status;
	}

	public class GetProductDataResponse
	{
		public string RequestId;
		public Dictionary<string, ProductData> ProductDataMap;
		public List<string> UnavailableSkus;
		public string Status;
	}

	public class PurchaseResponse
	{
		public PurchaseReceipt PurchaseReceipt;
		public string Status;
	}

	public class GetPurchaseUpdatesResponse
	{
		public string RequestId;
		public AmazonUserData AmazonUserData;
		public List<PurchaseReceipt> Receipts;
		public string Status;
		public bool HasMore;
	}

	public interface IAmazonIapV2
	{
		RequestOutput GetUserData();
		RequestOutput GetProductData(SkusInput skusInput);
		RequestOutput Purchase(SkuInput skuInput);
		RequestOutput GetPurchaseUpdates(ResetInput resetInput);
		void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);
		void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
		void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
		void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
		void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
		void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
		void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
		void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
	}

	public class AmazonIapV2Impl : IAmazonIapV2
	{
		static AmazonIapV2Impl instance;

		public static IAmazonIapV2 Instance
		{
			get
			{
				if (instance == null)
					instance = new AmazonIapV2Impl();
				return instance;
			}
		}

		GetUserDataResponseDelegate userDataListeners;
		GetProductDataResponseDelegate productDataListeners;
		PurchaseResponseDelegate purchaseListeners;
		GetPurchaseUpdatesResponseDelegate purchaseUpdatesListeners;

		static RequestOutput NewRequest()
		{
			return new RequestOutput { RequestId = Guid.NewGuid().ToString() };
		}

		public RequestOutput GetUserData()
		{
			RequestOutput output = NewRequest();
			GetUserDataResponse response = new GetUserDataResponse { RequestId = output.RequestId, AmazonUserData = new AmazonUserData(), Status = "FAILED" };
			if (userDataListeners != null)
				userDataListeners(response);
			return output;
		}

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			RequestOutput output = NewRequest();
			Dictionary<string, ProductData> map = new Dictionary<string, ProductData>();
			foreach (string sku in skusInput.Skus)
			{
				// Description is set to the sku itself in this stub, where the real plugin gives
				// the product's description from the store.
				map[sku] = new ProductData { Sku = sku, Description = sku, Price = string.Empty };
			}
			GetProductDataResponse response = new GetProductDataResponse { RequestId = output.RequestId, ProductDataMap = map, UnavailableSkus = new List<string>(), Status = "SUCCESSFUL" };
			if (productDataListeners != null)
				productDataListeners(response);
			return output;
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			RequestOutput output = NewRequest();
			PurchaseResponse response = new PurchaseResponse { PurchaseReceipt = null, Status = "FAILED" };
			if (purchaseListeners != null)
				purchaseListeners(response);
			return output;
		}

		public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
		{
			RequestOutput output = NewRequest();
			GetPurchaseUpdatesResponse response = new GetPurchaseUpdatesResponse { RequestId = output.RequestId, AmazonUserData = new AmazonUserData(), Receipts = new List<PurchaseReceipt>(), Status = "SUCCESSFUL", HasMore = false };
			if (purchaseUpdatesListeners != null)
				purchaseUpdatesListeners(response);
			return output;
		}

		/// <summary>
		/// The body is empty in this stub, so the receipt ID and fulfillment result go nowhere; the
		/// real plugin passes them on to the Amazon store.
		/// </summary>
		public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
		{
		}

		public void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate)
		{
			userDataListeners += responseDelegate;
		}

		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate)
		{
			productDataListeners += responseDelegate;
		}

		public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate)
		{
			productDataListeners -= responseDelegate;
		}

		public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate)
		{
			purchaseListeners += responseDelegate;
		}

		public void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate)
		{
			purchaseListeners -= responseDelegate;
		}

		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate)
		{
			purchaseUpdatesListeners += responseDelegate;
		}

		public void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate)
		{
			purchaseUpdatesListeners -= responseDelegate;
		}
	}
}
