// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; only StandInStore.MarkPaid (tests) makes a product paid.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
	public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	/// <summary>Host/test side of the store stand-in.</summary>
	public static class StandInStore
	{
		static readonly HashSet<string> paid = new HashSet<string>();
		static readonly List<Action> pending = new List<Action>();
		/// <summary>Tests only: the product with this id is paid from now on (a purchase succeeds, it has a receipt).</summary>
		public static void MarkPaid(string productId) { paid.Add(productId); }
		internal static bool IsPaid(string id) => paid.Contains(id);
		internal static void Later(Action a) { pending.Add(a); }
		/// <summary>Runs the store's answers queued during the previous frame (EngineHost.Frame calls it).</summary>
		internal static void Pump()
		{
			if (pending.Count == 0) return;
			Action[] a = pending.ToArray();
			pending.Clear();
			foreach (Action x in a)
			{
				try { x(); } catch (Exception e) { EngineHost.Report(e); }
			}
		}
		internal static void Reset() { paid.Clear(); pending.Clear(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		/// <summary>
		/// Always true here, whereas Unity IAP reports false for a product the store did not
		/// return.
		/// </summary>
		public bool availableToPurchase => true;
		public bool hasReceipt => StandInStore.IsPaid(definition.id);
		public string receipt => hasReceipt ? "stand-in receipt " + definition.id : null;
		internal Product(ProductDefinition d) { definition = d; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();
		public Product WithID(string id) { foreach (Product p in list) if (p.definition.id == id) return p; return null; }
		public Product[] all => list.ToArray();
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> defs = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) { defs.Add(new ProductDefinition(id, type)); return this; }
	}

	// The store: purchases are answered on the next frame (as a store answers later), failing unless paid.
	class StandInController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly ProductCollection prods = new ProductCollection();
		readonly IStoreListener listener;
		internal StandInController(IStoreListener l, ConfigurationBuilder b) { listener = l; foreach (ProductDefinition d in b.defs) prods.list.Add(new Product(d)); }
		public ProductCollection products => prods;
		public void InitiatePurchase(Product product)
		{
			StandInStore.Later(() =>
			{
				// The PurchaseProcessingResult the listener returns is ignored, so Pending never
				// holds a purchase back for confirmation as it does in Unity IAP.
				if (product.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(product));
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			});
		}
		public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);
		public void RestoreTransactions(Action<bool> callback)
		{
			StandInStore.Later(() =>
			{
				callback?.Invoke(true);
				foreach (Product p in prods.list) if (p.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(p));
			});
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInController c = new StandInController(listener, builder);
			// OnInitialized is called at once, inside Initialize, and OnInitializeFailed never;
			// Unity IAP initializes asynchronously and calls one of them later.
			listener.OnInitialized(c, c);
		}
	}
}
