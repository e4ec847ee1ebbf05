// Stand-in for the publisher SDK's store listener: what the game implements to hear of store start-up and purchases.
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
	void OnInitializeSuccess();

	void OnInitializeFailure(InitializationFailureReason reason);

	void OnPurchaseComplete(string productId);

	void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}
