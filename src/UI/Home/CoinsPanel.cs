using UnityEngine;
using UnityEngine.EventSystems;
using FenneRa;

namespace UI.Home
{
    /// <summary>
    /// Represent coin panel item.
    /// </summary>
    public class CoinsPanel : MonoBehaviour, IPointerClickHandler
    {
        [Tooltip("The product index which the user should receive when clicks on the panel.")]
        public int productIndex;
        
        /// <summary>
        /// The OnPointerClick method of the IPointerClickHandler interface.
        /// </summary>
        /// <param name="eventData">The pointer event data.</param>
        public void OnPointerClick(PointerEventData eventData) {
            // The index refers to Purchaser's product list.
            FenneRaInstance.main.purchaser.BuyProduct(productIndex);
        }
    }
}
