// Stand-in for the Tenjin attribution SDK: the calls are logged.
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour {
	public abstract void Init(string apiKey);
	public abstract void Init(string apiKey, string sharedSecret);
	public abstract void Connect();
	public abstract void OptIn();
	public abstract void OptOut();
	public abstract void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature);
}

public class AndroidTenjin : BaseTenjin {
	public override void Init(string apiKey) { Debug.Log("[Tenjin] init " + apiKey); }
	public override void Init(string apiKey, string sharedSecret) { Debug.Log("[Tenjin] init " + apiKey + " with a shared secret"); }
	public override void Connect() { Debug.Log("[Tenjin] connect"); }
	public override void OptIn() { Debug.Log("[Tenjin] opt in"); }
	public override void OptOut() { Debug.Log("[Tenjin] opt out"); }
	public override void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature) {
		Debug.Log("[Tenjin] transaction " + productId + " " + quantity + " x " + unitPrice + " " + currencyCode + " id " + (transactionId ?? "null") + " receipt " + (receipt ?? "null") + " signature " + (signature ?? "null"));
	}
}
