// Stand-in for the engine's in-app purchasing types: products and failure reasons as plain values.
namespace UnityEngine.Purchasing {
	public class ProductDefinition {
		public string id { get; private set; }
		public ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata {
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
		public ProductMetadata(string isoCurrencyCode, decimal localizedPrice) { this.isoCurrencyCode = isoCurrencyCode; this.localizedPrice = localizedPrice; }
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; private set; }
		public string transactionID { get; private set; }
		// Test-facing: the store builds products itself.
		public Product(string id, string isoCurrencyCode, decimal localizedPrice, string receipt, string transactionID) {
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(isoCurrencyCode, localizedPrice);
			this.receipt = receipt;
			this.transactionID = transactionID;
		}
	}

	/// <summary>
	/// Only PaymentDeclined is defined here, with the value 5 it has in Unity, which has several
	/// other failure reasons.
	/// </summary>
	public enum PurchaseFailureReason { PaymentDeclined = 5 }

	public enum InitializationFailureReason { PurchasingUnavailable }
}
