/*
 * Persistent in-app purchase handler: one instance survives scene loads and any extra copy
 * destroys its own object. On Start it asks the billing plugin for the configured products;
 * purchases and restores start on request, and the plugin's events apply the results.
 * PurchaseId[0] turns ads off, while PurchaseId[1] to [3] add 5000, 10000 or 20000 coins. Event
 * handlers are attached in OnEnable and detached in OnDisable, so only an enabled instance reacts.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class PurchaseController: MonoBehaviour
{
    private static PurchaseController _instance;

    public string[] PurchaseId;

    /// <summary>
    /// Keeps other classes from constructing it with new; instances come from the scene.
    /// </summary>
    private PurchaseController()
    {
    }

    public static PurchaseController Instance
    {
        get
        {
            // Lazy lookup for callers that run before Awake: the first instance found is made
            // persistent; if none exists the getter returns null.
            if(_instance == null)
            {
                _instance = FindObjectOfType<PurchaseController>();

                if(_instance)
                    if(_instance.gameObject) // only do this if there is an gameObject attached to this instance.
                        DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;

        }
    }

    void Awake()
    {
        Debug.Log("Awake called !" + name);

        // The first Awake claims the singleton; a later copy, such as one in a reloaded scene,
        // removes itself.
        if(_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        else if(_instance != this)
            Destroy(gameObject);
    }

    void Start()
    {
        RequestBillingProducts();
    }

    public void BuyProduct(int num)
    {
        // num indexes the plugin's product list, so 0 buys the first configured product.
        NPBinding.Billing.BuyProduct(NPSettings.Billing.Products[num]);
    }

    public void RestoreProduct()
    {
        NPBinding.Billing.RestorePurchases();
    }

    public void RequestBillingProducts()
    {
        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
    }

    void OnEnable()
    {
        // Adding event handlers
        Billing.DidFinishRequestForBillingProductsEvent   += OnDidFinishProductsRequest;
        // Subscribing here and removing in OnDisable stops a disabled or destroyed instance from
        // handling billing events.
        Billing.DidFinishProductPurchaseEvent             += OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent          += OnDidFinishRestoringPurchases;

    }

    void OnDisable()
    {
        // Removing event handlers
        Billing.DidFinishRequestForBillingProductsEvent   -= OnDidFinishProductsRequest;
        Billing.DidFinishProductPurchaseEvent             -= OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent          -= OnDidFinishRestoringPurchases;
    }

    #region Event Handlers
    private void OnDidFinishRestoringPurchases(BillingTransaction[] _transactions, string _error)
    {
        Debug.Log(string.Format("Received restore purchases response. Error = {0}.", _error.GetPrintableString()));
        // Restore only re-applies remove-ads; coin packs are not granted again.
        if ((_transactions != null))
        {
            Debug.Log(string.Format("Count of transaction information received = {0}.", _transactions.Length));

            foreach (BillingTransaction _iTransaction in _transactions)
            {
                Debug.Log("Product Identifier = " + _iTransaction.ProductIdentifier);
                // lookout of for  product identifier if their are multiple products
                
                if (_iTransaction.ProductIdentifier == PurchaseId[0])
                {
                     ConsoliAds.Instance.HideBanner();
                    ConsoliAds.Instance.hideAds = true;
                    Preferences.Instance.RemoveAds = 1;
                }

            }
        }
    }

    private void OnDidFinishTransaction(BillingTransaction _transaction)
    {
        // Check whether transaction information is null or not
        if (_transaction != null)
        {

            // Check whether transaction has successfully completed or not.
            if (_transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS
           && _transaction.TransactionState == eBillingTransactionState.PURCHASED)
            {
                // Only verified, completed purchases grant anything; other product ids are
                // ignored.
                if (_transaction.ProductIdentifier == PurchaseId[0])
                {
                    Debug.Log("Test Purchased Successfully !");
                    ConsoliAds.Instance.HideBanner();
                    ConsoliAds.Instance.hideAds = true;
                    Preferences.Instance.RemoveAds = 1;
                }
                else if (_transaction.ProductIdentifier == PurchaseId[1])
                {
                    Debug.Log("Test Purchased Successfully !5000");
                    Preferences.Instance.Coins += 5000;
                }
                else if (_transaction.ProductIdentifier == PurchaseId[2])
                {
                    Debug.Log("Test Purchased Successfully !10000");
                    Preferences.Instance.Coins += 10000;
                }
                else if (_transaction.ProductIdentifier == PurchaseId[3])
                {
                    Debug.Log("Test Purchased Successfully !   20000");
                    Preferences.Instance.Coins += 20000;
                }
            }
        }
    }

    /// <summary>
    /// The product list response is received but nothing uses it.
    /// </summary>
    private void OnDidFinishProductsRequest(BillingProduct[] _regProductsList, string _error)
    {
    }
    #endregion
}
