namespace BrivaRo.Store
{
	/// <summary>
	/// Stores the result of a purchase event.
	/// </summary>
	public class IAPPurchaseResult
	{
		/// <summary>
		/// When false, StoreManagerBase calls the failure handler of the matching pending purchase.
		/// </summary>
		public bool Success;
		public string Error;
		public int StoreItemId;
		public string PlatformSpecificId;
		public string CurrencyCode;
		public decimal LocalPrice;
		public string Receipt;
	}
}
