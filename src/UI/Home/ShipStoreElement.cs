namespace UI.Home
{
    using Game;
    using Game.Profiles;
    
    
    /// <summary>
    /// A ship entry in the store. Its elementIndex is used to index the ship prices in the config
    /// and the unlock state in the profile.
    /// </summary>
    public class ShipStoreElement : StoreElement
    {
        /// <summary>
        /// Gets the element price.
        /// </summary>
        public override int price
        {
            get
            {
                return Config.main.shipPrices[this.elementIndex];
            }
        }
        
        /// <summary>
        /// Gets whether the item is unlocked.
        /// </summary>
        public override bool unlocked
        {
            get
            {
                // A ship priced at zero counts as unlocked without being recorded in the profile.
                return ((this.price == 0) || Profile.main.IsShipUnlocked(this.elementIndex));
            }
        }
        
        /// <summary>
        /// Used to save the unlock state of the element.
        /// </summary>
        protected override void SavePurchase()
        {
            // The purchase is saved at once, so it survives even if the game closes before the
            // widget does.
            Profile.main.UnlockShip(this.elementIndex);
            Profile.main.Save();
        }
    }
}
