/*
 * Soomla store catalog with one lifetime item, unlimited lives, bought through the platform
 * market. Currencies, currency packs and categories are all empty.
 */
using Soomla.Store;

namespace AssemblyCSharp
{
	public class StoreAssets : IStoreAssets {
		/// <summary>
		/// The same string serves as the virtual item id and the market product id.
		/// </summary>
		public const string UNLIMITED_LIVES_LIFETIME_PRODUCT_ID = "unlimited_lives";
		
		public static VirtualGood UNLIMITED_LIVES = new LifetimeVG (
			"Unlimited lives",											// name
			"Get unlimited lives!",										// description
			UNLIMITED_LIVES_LIFETIME_PRODUCT_ID,						// item id
			new PurchaseWithMarket (UNLIMITED_LIVES_LIFETIME_PRODUCT_ID, Constants.INF_LIVES_COST_NUM)			// purchase type
			);

		/// <summary>
		/// Catalog version reported to Soomla.
		/// </summary>
		public int GetVersion () {
			return 1;
		}
		
		public VirtualCurrency[] GetCurrencies () {
			return new VirtualCurrency[]{};
		}
		
		public VirtualGood[] GetGoods () {
			return new VirtualGood[]{UNLIMITED_LIVES};
		}
		
		public VirtualCurrencyPack[] GetCurrencyPacks () {
			return new VirtualCurrencyPack[]{};
		}
		
		public VirtualCategory[] GetCategories () {
			return new VirtualCategory[]{};
		}
	}
}
