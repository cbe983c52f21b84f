// Stands in for Ultimate Mobile's billing: connects at once, no purchase is paid, nothing is restored.
using System;
using UnityEngine;

public static class UM_InAppPurchaseManager
{
    private static UM_InAppPurchaseClient client = new UM_InAppPurchaseClient();

    public static UM_InAppPurchaseClient Client
    {
        get { return client; }
    }
}

public class UM_InAppPurchaseClient
{
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BaseResult> OnRestoreFinished;

    public bool IsConnected;

    public void Connect()
    {
        IsConnected = true;
        UM_BillingConnectionResult result = new UM_BillingConnectionResult();
        result.isSuccess = true;
        if (OnServiceConnected != null)
        {
            OnServiceConnected(result);
        }
    }

    /// <summary>
    /// Fails at once, so OnPurchaseFinished runs inside Purchase with isSuccess false and only
    /// Google_PurchaseInfo.SKU set; PackageName and Token stay empty.
    /// </summary>
    public void Purchase(string productId)
    {
        Debug.Log("Billing: " + productId + " was not paid");
        UM_PurchaseResult result = new UM_PurchaseResult();
        result.isSuccess = false;
        result.Google_PurchaseInfo = new UM_GooglePurchaseInfo();
        result.Google_PurchaseInfo.SKU = productId;
        if (OnPurchaseFinished != null)
        {
            OnPurchaseFinished(result);
        }
    }

    public bool IsProductPurchased(string productId)
    {
        return false;
    }

    public void RestorePurchases()
    {
        UM_BaseResult result = new UM_BaseResult();
        result.IsSucceeded = true;
        if (OnRestoreFinished != null)
        {
            OnRestoreFinished(result);
        }
    }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_GooglePurchaseInfo Google_PurchaseInfo;
}

public class UM_GooglePurchaseInfo
{
    public string PackageName = string.Empty;
    public string SKU = string.Empty;
    public string Token = string.Empty;
}

public class UM_BaseResult
{
    public bool IsSucceeded;
}
