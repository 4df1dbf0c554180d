// Stand-in for the VoxelBusters native billing plug-in: no store is reached, so it answers unpaid.
// A purchase reports a failed transaction and a restore finds nothing. ReportPurchase and
// ReportRestore raise the events as a store would; only a test's own call passes them a purchase.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED }

    public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

    public class BillingProduct
    {
        public string ProductIdentifier;
    }

    public class BillingTransaction
    {
        public string ProductIdentifier;
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
    }

    public delegate void BillingProductsRequestCompletion(BillingProduct[] products, string error);
    public delegate void BillingTransactionCompletion(BillingTransaction transaction);
    public delegate void BillingRestoreCompletion(BillingTransaction[] transactions, string error);

    public class Billing
    {
        public static event BillingProductsRequestCompletion DidFinishRequestForBillingProductsEvent;
        public static event BillingTransactionCompletion DidFinishProductPurchaseEvent;
        public static event BillingRestoreCompletion DidFinishRestoringPurchasesEvent;

        public void RequestForBillingProducts(BillingProduct[] products)
        {
            Debug.Log("Billing: products requested, " + products.Length);
            // This stub echoes the requested products back at once with no error; the real plug-in
            // asks the store and answers later.
            DidFinishRequestForBillingProductsEvent?.Invoke(products, null);
        }

        public void BuyProduct(BillingProduct product)
        {
            Debug.Log("Billing: buy " + product.ProductIdentifier + ", not paid");
            ReportPurchase(new BillingTransaction { ProductIdentifier = product.ProductIdentifier, TransactionState = eBillingTransactionState.FAILED, VerificationState = eBillingTransactionVerificationState.FAILED });
        }

        public void RestorePurchases()
        {
            Debug.Log("Billing: restore");
            ReportRestore();
        }

        public void ReportPurchase(BillingTransaction transaction) => DidFinishProductPurchaseEvent?.Invoke(transaction);

        public void ReportRestore(params BillingTransaction[] transactions) => DidFinishRestoringPurchasesEvent?.Invoke(transactions, null);
    }

    public static class NPBinding
    {
        public static readonly Billing Billing = new Billing();
    }

    public class BillingSettings
    {
        public BillingProduct[] Products;
    }

    public static class NPSettings
    {
        public static readonly BillingSettings Billing = new BillingSettings();
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value) => value ?? "null";
    }
}
