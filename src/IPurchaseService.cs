/// <summary>
/// Purchase backend contract: Init receives a PurchaseManager, and restores take that manager's
/// PurchaseReceiptObject type.
/// </summary>
public interface IPurchaseService
{
	void Init(PurchaseManager manager);
	bool CanPurchasing();
	bool IsShowLoadingInPurchasing { get; }
	bool IsRestoreAfterPurchase { get; }
	void RequestPurchaseProducts();
	void StartPurchase(string productId);
	void RestorePurchase(PurchaseManager.PurchaseReceiptObject receipt);
}
