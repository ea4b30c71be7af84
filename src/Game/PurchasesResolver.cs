/*
 * Applies completed store purchases. Product index 0 disables ads and raises ADS_REMOVED. Indexes
 * 1 to 5 each add a fixed coin amount to the profile, save it and raise COINS_AMOUNT_CHANGED.
 * Start registers the handler with the purchaser.
 */
namespace Game
{
	using Core;
    using Profiles;
	using FenneRa;

	/// <summary>
	/// Bought products resolver.
	/// </summary>
	public class PurchasesResolver : BaseGameEntity
	{
        private const int REMOVE_ADS_PRODUCT = 0;
        private const int COINS_7000_PRODUCT = 1;
        private const int COINS_25000_PRODUCT = 2;
        private const int COINS_45000_PRODUCT = 3;
        private const int COINS_100000_PRODUCT = 4;
        private const int COINS_175000_PRODUCT = 5;

        private void Start()
		{
			FenneRaInstance.main.purchaser.SetProductBoughtCallback(OnProductBought);
		}

		private void OnProductBought(int productIndex)
		{
			if (productIndex == REMOVE_ADS_PRODUCT)
            {
                FenneRaInstance.main.adMob.DisableAdsInGame();
                Notify(GameEvent.ADS_REMOVED);
            }
            else
            {
                // An index outside 0 to 5 leaves this at 0, yet the profile is still saved and the
                // coin event still raised.
                int coinsAmount = 0;

                switch (productIndex)
                {
                    case COINS_7000_PRODUCT: 
                        coinsAmount = 7000;
                        break;
                    case COINS_25000_PRODUCT:
                        coinsAmount = 25000;
                        break;
                    case COINS_45000_PRODUCT:
                        coinsAmount = 45000;
                        break;
                    case COINS_100000_PRODUCT:
                        coinsAmount = 100000;
                        break;
                    case COINS_175000_PRODUCT:
                        coinsAmount = 175000;
                        break;
                }

                Profile.main.coins += coinsAmount;
                // Saved at once, so the new coin total reaches the file without waiting for
                // another save.
                Profile.main.Save();
                Notify(GameEvent.COINS_AMOUNT_CHANGED);
            }
		}
	}
}
