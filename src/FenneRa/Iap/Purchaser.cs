/*
 * Wraps Unity IAP. On Start it registers the products for the current platform, using Google Play,
 * the App Store or a test list elsewhere, and starts initialization with itself as the store
 * listener. Products are addressed by their index in the active array, and results reach callbacks
 * as that index. A purchase that arrives before a bought callback is set is queued and left
 * pending. SetProductBoughtCallback then delivers and confirms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace FenneRa.Iap
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        [Tooltip("The Google Play Store products IDs.")]
        public Purchaser.ProductInfo[] androidProductIds;

        [Tooltip("The App Store products IDs.")]
        public Purchaser.ProductInfo[] iosProductIds;

        [Tooltip("The products IDs which are used to test purchases in the Unity Editor mode.")]
        public Purchaser.ProductInfo[] testProductsIds;

        // Handle initialization and provide the necessary objects to make purchases.
        private static IStoreController storeController;      
        /// <summary>
        /// Static, so every Purchaser shares them. IsInitialized requires both to be set by
        /// OnInitialized.
        /// </summary>
        private static IExtensionProvider storeExtensionProvider;

        private OnProductBoughtDelegate OnProductBought;
        private OnProductPurchaseFailedDelegate OnProductPurchaseFailed;

        /// <summary>
        /// Indices of purchases reported while no bought callback was set. Each stays pending with
        /// the store until it is confirmed.
        /// </summary>
        private Queue<int> pendingProductsIndices = new Queue<int>();

        /// <summary>
        /// The platform array chosen in Start. Every index in this class refers to it. It is null
        /// before Start runs.
        /// </summary>
        private Purchaser.ProductInfo[] activeProducts;



        [Serializable]
        public class ProductInfo
        {
            public string productId;
            public ProductType productType;
        }

        void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            if (Application.platform == RuntimePlatform.Android)
            {
                ActivateAndroidProducts(builder);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                ActivateIosProducts(builder);
            }
            else
            {
                ActivateTestProducts(builder);
            }
            
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            return storeController != null && storeExtensionProvider != null;
        }

        private void ActivateAndroidProducts(ConfigurationBuilder builder)
        {
            // Each product is registered under its own id for the Google Play store.
            foreach(Purchaser.ProductInfo product in androidProductIds)
            {
                builder.AddProduct(product.productId, product.productType, new IDs()
                {
                    { product.productId, GooglePlay.Name }
                });
            }

            activeProducts = androidProductIds;
        }

        private void ActivateIosProducts(ConfigurationBuilder builder)
        {
            foreach (Purchaser.ProductInfo product in iosProductIds)
            {
                builder.AddProduct(product.productId, product.productType, new IDs()
                {
                    { product.productId, AppleAppStore.Name }
                });
            }

            activeProducts = iosProductIds;
        }

        private void ActivateTestProducts(ConfigurationBuilder builder)
        {
            foreach (Purchaser.ProductInfo product in testProductsIds)
            {
                builder.AddProduct(product.productId, product.productType);
            }

            activeProducts = testProductsIds;
        }

        /// <summary>
        /// Setting a callback flushes the queue. Each pending index is delivered first and
        /// confirmed only afterwards, so no queued purchase is confirmed unseen. Passing null just
        /// clears the callback.
        /// </summary>
        public void SetProductBoughtCallback(OnProductBoughtDelegate del)
        {
            OnProductBought = del;
            if (OnProductBought != null)
            {
                while (pendingProductsIndices.Count > 0)
                {
                    int productIndex = pendingProductsIndices.Dequeue();

                    OnProductBought(productIndex);
                
                    var product = storeController.products.WithID(GetProductId(productIndex));
                    storeController.ConfirmPendingPurchase(product);
                }
            }
        }

        public void SetProductPurchaseFailedCallback(OnProductPurchaseFailedDelegate del)
        {
            OnProductPurchaseFailed = del;
        }

        private string GetProductId(int productIndex)
        {
            return activeProducts[productIndex].productId;
        }

        public int totalProducts
        {
            get { return activeProducts.Length; }
         }

        /// <summary>
        /// Indices at or past totalProducts return false. True means only that a purchase started;
        /// the outcome comes later through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public bool BuyProduct(int productIndex)
        {
            if (productIndex >= totalProducts)
            {
                return false;
            }

            string productId = GetProductId(productIndex);
            if (productId == null)
            {
                return false;
            }

            return BuyProductID(productId);
        }

        /// <summary>
        /// Returns false before initialization finishes, or when the store does not know the
        /// product or does not offer it.
        /// </summary>
        private bool BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    storeController.InitiatePurchase(product);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs initialization to have finished, since it uses the stored extension provider. The
        /// result callback is ignored, and restored purchases arrive through ProcessPurchase.
        /// </summary>
        public void RestorePurchases()
        {
            IAppleExtensions apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => { });
        }

        public delegate void OnProductBoughtDelegate(int productIndex);
        public delegate void OnProductPurchaseFailedDelegate(int productIndex, PurchaseFailureReason failureReason);


        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            storeExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        /// <summary>
        /// A product missing from the active array gives -1 and is completed without notice. A
        /// known product is reported at once if a callback is set. Otherwise it is queued, and
        /// Pending tells the store to hold it until ConfirmPendingPurchase.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            PurchaseProcessingResult result = PurchaseProcessingResult.Complete;

            int productIndex = GetProductIndex(args.purchasedProduct);
            if (productIndex != -1)
            {
                if (OnProductBought != null)
                {
                    OnProductBought(productIndex);
                }
                else
                {
                    pendingProductsIndices.Enqueue(productIndex);
                    result = PurchaseProcessingResult.Pending;
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Matches on the store definition id and returns -1 when there is no match.
        /// </summary>
        private int GetProductIndex(Product product)
        {
            return Array.FindIndex(activeProducts, (pi) => pi.productId == product.definition.id);
        }

        /// <summary>
        /// The index passed on may be -1 for a product outside the active array.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            if (OnProductPurchaseFailed != null)
            {
                OnProductPurchaseFailed(GetProductIndex(product), failureReason);
            }
        }
    }
}
