using System;
using System.Collections.Generic;
using System.Linq;
using static Core;
using GameJSON;
using JsonFx.Json;
using Prime31;
using UnityEngine;

public partial class Game
{
#if UNITY_ANDROID
    public static void AttachIAPEvents()
    {
        runtimeData.IAP_IncompleteTransactions.Clear();

        GoogleIAB.enableLogging(true);
        GoogleIABManager.ResetEvents();

        // The store's options are asked for only where billing is supported (GetPurchaseOptions).
        GoogleIABManager.billingSupportedEvent += () =>
        {
            runtimeData.billingSupported = true;
        };
        GoogleIAB.init(Core.Config.IAB_PublicKey);

        GoogleIABManager.queryInventorySucceededEvent += (purchases, skuInfos) =>
        {
            Watchdog.LogWarning("GoogleIABManager : Query Inventory Success " + purchases.Count + ", " + skuInfos.Count);
            purchases.ForEach(purchase =>
            {
                Watchdog.Log("GoogleIABManager : Incomplete Transaction(s) found, will resume purchase flow");
                Watchdog.LogWarning("GoogleIABManager : Query Inventory Success " + purchases.Count + ", " + skuInfos.Count + " , " + purchase.productId);

                if(purchase.productId.Contains("promo") && !string.IsNullOrEmpty(purchase.purchaseToken)) {
                    runtimeData.shouldUpdateRedeemItem = true;
                }

                bool skipAddData = false;

                foreach(var _curPurchase in runtimeData.IAP_IncompleteTransactions) {
                    if(_curPurchase.purchaseToken == purchase.purchaseToken) {
                        skipAddData = true;
                    }
                }

                if(!skipAddData)
                    runtimeData.IAP_IncompleteTransactions.Add(purchase);
            });

            runtimeData.IAP_Products.Clear();
            skuInfos.ForEach(skuInfo =>
            {
                Watchdog.LogWarning(skuInfo);
                runtimeData.IAP_Products.Add(skuInfo.productId, skuInfo);
            });

            if (IAPProductListTimer != null)
            {
                IAPProductListTimer.Interrupt();
            }
        };

        GoogleIABManager.queryInventoryFailedEvent += (error) =>
        {
            Watchdog.Log("GoogleIABManager : Query Inventory Failed (" + error + ")");

            runtimeData.IAP_Products.Clear();
            Watchdog.Log(error);

            if (IAPProductListTimer != null)
            {
                IAPProductListTimer.Interrupt();
            }
        };

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += (purchaseData, signature) =>
        {
            Watchdog.Log("GoogleIABManager : Purchase Awaiting Verification");

            NetworkCompleted();

            GooglePurchaseData jsonData = JsonReader.Deserialize<GooglePurchaseData>(purchaseData);

            Watchdog.Log(purchaseData);
            Watchdog.Log(signature);

            if (jsonData != null)
            {
                if (jsonData.productId.Contains("package"))
                {
                    _PurchasePackageProceed(
                    runtimeData.packagePurchaseOption[jsonData.productId],
                    1,
                    purchaseData + "|" + signature,
                    instance.onIAPItemPurchased,
                    instance.onIAPItemPurchaseFailed
                    );
                }
                else
                {
                    _PurchaseProceed(
                        runtimeData.purchaseOptions[jsonData.productId],
                        1,
                        purchaseData + "|" + signature,
                        instance.onIAPItemPurchased,
                        instance.onIAPItemPurchaseFailed
                        );
                }

            }

            ResetIAPReceiverEvents();
        };

        GoogleIABManager.purchaseSucceededEvent += (purchase) =>
        {
            Watchdog.Log("GoogleIABManager : Purchase Success");

            runtimeData.IAP_LastTransaction = purchase;
        };

        GoogleIABManager.purchaseFailedEvent += (error, returnCode) =>
        {
            Watchdog.Log("GoogleIABManager : Purchase Failed (" + error + ")");

            NetworkCompleted();

            Watchdog.Log("instance.onIAPItemPurchaseFailed : " + (instance.onIAPItemPurchaseFailed == null ? "null" : "not null"));
            RunAction(instance.onIAPItemPurchaseFailed, -2);

            ResetIAPReceiverEvents();
        };
    }

    public static void ResetIAPReceiverEvents()
    {
        instance.onIAPItemPurchased = null;
        instance.onIAPItemPurchaseFailed = null;
        instance.onIAPItemPurchaseCanceled = null;
    }

    public static void SetIAPProductListTimer(Timer t)
    {
        IAPProductListTimer = t;
    }

    public static void GetPurchaseOptions(Action onSuccess, Action onFailed, Action onPaymentNotAvailable, API.Mode tmpMode = API.Mode.INSTANT)
    {
        bool billingSupported = true;

        billingSupported = runtimeData.billingSupported;

        if (!billingSupported)
        {
            Watchdog.Log("Payment not supported!");
            RunAction(onPaymentNotAvailable);
            return;
        }

        API.Request(

            "user/diamond/list",

            null,

            (req) =>
            {
                RespondChecker.Validate<DiamondPurshaceOptions>(req, (statusCode, json) =>
                {
                    if (statusCode != 1)
                    {
                        RunAction(onFailed);
                        return;
                    }

                    _BuildPurchaseOptions(json, onSuccess, onFailed, tmpMode);
                });
            },

            null,
            tmpMode,
            "1000"
        );
    }

    public static void Purchase(PurchaseOption option, Action onSuccess, Action onCancel, Action<int> onFailed)
    {
        Watchdog.Log("*** Start waiting for Product Purchase Status ***");

        instance.onIAPItemPurchased += onSuccess;
        instance.onIAPItemPurchaseFailed += onFailed;
        instance.onIAPItemPurchaseCanceled += onCancel;

        NetworkWaiting(null);

        GoogleIAB.purchaseProduct(option.productIdentifier);
    }

    private static void _BuildPurchaseOptions(DiamondPurshaceOptions json, Action onSuccess, Action onFailed, API.Mode tmpMode = API.Mode.INSTANT)
    {
        if (tmpMode == API.Mode.INSTANT)
            NetworkWaiting("1001");

        // Build data from server.
        Dictionary<string, PurchaseOption> purchaseOptions = new Dictionary<string, PurchaseOption>();
        Dictionary<string, PurchaseOption> pOptions = new Dictionary<string, PurchaseOption>();
        foreach (var option in json.data.diamonds)
        {
            Debug.Log("foreach purchase option in progress \n option. product identifier is " + option.productIdentifier);
            pOptions.Add(option.productIdentifier, new PurchaseOption(option));
        }


#if UNITY_ANDROID
        Watchdog.Log("*** IAP Start waiting for Product List (Android) ***");
        GoogleIAB.queryInventory(pOptions.Keys.Select(productId => productId.ToString()).ToArray());
#endif
        Timer t = Timer.Create(15 * 1000, timeout =>
        {
            if (timeout)
            {
                Watchdog.Log("*** Could not receive Product List (Timeout) ***");
                NetworkCompleted();
                RunAction(onFailed);
            }
            else
            {
                if (runtimeData.IAP_Products.Count == 0)
                {
                    Watchdog.Log("*** Product List Empty ***");
                    NetworkCompleted();
                    RunAction(onFailed);
                }
                else
                {

                    Watchdog.Log("*** Product List Arrived *** " + runtimeData.IAP_Products.Count);
                    Watchdog.Log("*** pOptions *** " + pOptions.Count);
                    bool isError = false;

                    foreach (var pOption in pOptions.Values)
                    {
                        try
                        {
                            if (runtimeData.IAP_Products.ContainsKey(pOption.productIdentifier))
                            {
                                bool tmpSD = pOption.shouldDisplay;
                                var tmpOption = pOption.WithProduct(runtimeData.IAP_Products[pOption.productIdentifier]);
								tmpOption.shouldDisplay = tmpSD;
                                purchaseOptions.Add(pOption.productIdentifier, tmpOption);
                            }
                        }
                        catch (Exception e)
                        {
                            Watchdog.Log(e);
                            isError = true;
                        }
                    }

                    if (isError)
                    {
                        NetworkCompleted();
                        RunAction(onFailed);
                    }
                    else
                    {
                        runtimeData.purchaseOptions = purchaseOptions;
                        NetworkCompleted();
                        RunAction(onSuccess);
                    }
                }
            }
        }, false);


        SetIAPProductListTimer(t);
        t.Run(false);
    }

    private static void _PurchasePackageProceed(PackagePurchaseOption option, int quantity, string transactionReceipt, Action onSuccess, Action<int> onFailed)
    {
        if (onSuccess == null)
        {
            Watchdog.LogError("[InAppPurchase] onSuccess is null, giving up to backend server");
            return;
        }

        Action apiSuccessAction = null;

        var parameters = new Dictionary<string, object> {
            { "itemId", option.packageId },
            { "productIdentifier", option.productIdentifier },
            { "quantity", quantity },
            { "purchaseType", "2"}
        };

        string productData = string.Empty;
        string purchaseToken = string.Empty;

        var splited = transactionReceipt.Split('|');

        if (splited.Length == 2)
        {
            productData = splited[0];
            purchaseToken = splited[1];
        }

        parameters.Add("productData", productData);
        parameters.Add("purchaseToken", purchaseToken);

        apiSuccessAction = new Action(() =>
        {
            GoogleIAB.consumeProduct(option.productIdentifier);
        });

        API.Request(

            "user/diamond/purchase",

            parameters,

            (req) =>
            {
                RespondChecker.Validate<BaseJson>(req, (statusCode, json) =>
                {
                    RunAction(apiSuccessAction);
                    if (statusCode != 1)
                    {
                        RunAction(onFailed, statusCode);
                        return;
                    }

                    var productId = option.productIdentifier;
                    float price = 0;

                    if (json.user != null && runtimeData != null)
                    {
                        runtimeData.transactionTime = json.user.servertime;
                    }

                    if (productId.Contains("package"))
                    {
                        price = runtimeData.packagePurchaseOption[productId].floatPrice;
                    }
                    else
                    {
                        price = runtimeData.purchaseOptions[productId].floatPrice;
                    }
                    FBAppEvent.UserPurchased(price, option.currencyCode);
                    Dictionary<string, string> aParameter = new Dictionary<string, string> {
                        { "diamonds", option.diamonds.ToString() }
                    };
                    AnalyticsManager.GetInstance().TrackEvent("PACKAGE_PURCHASE", aParameter);

                    Dictionary<string, string> aParameter2 = new Dictionary<string, string>();
                    aParameter2.Add("af_revenue", "11.99");
                    aParameter2.Add("af_currency", "USD");
                    AnalyticsManager.GetInstance().TrackEvent("af_purchase", aParameter2);

                    SetUser(json, false);
                    RunAction(onSuccess);
                });
            },

            null,
            API.Mode.INSTANT,
            "1003"
        );
    }

    private static void _PurchaseProceed(PurchaseOption option, int quantity, string transactionReceipt, Action onSuccess, Action<int> onFailed)
    {
        if (onSuccess == null)
        {
            Watchdog.LogError("[InAppPurchase] onSuccess is null, giving up to backend server");
            return;
        }

        Action apiSuccessAction = null;

        var parameters = new Dictionary<string, object> {
            { "itemId", option.itemId },
            { "productIdentifier", option.productIdentifier },
            { "quantity", quantity }
        };

        string productData = string.Empty;
        string purchaseToken = string.Empty;

        var splited = transactionReceipt.Split('|');

        if (splited.Length == 2)
        {
            productData = splited[0];
            purchaseToken = splited[1];
        }

        parameters.Add("productData", productData);
        parameters.Add("purchaseToken", purchaseToken);

        apiSuccessAction = new Action(() =>
        {
            GoogleIAB.consumeProduct(option.productIdentifier);
        });

        API.Request(

            "user/diamond/purchase",

            parameters,

            (req) =>
            {
                RespondChecker.Validate<BaseJson>(req, (statusCode, json) =>
                {
                    RunAction(apiSuccessAction);
                    if (statusCode != 1)
                    {
                        RunAction(onFailed, statusCode);
                        return;
                    }

                    if (json.user != null && runtimeData != null)
                    {
                        runtimeData.transactionTime = json.user.servertime;
                    }

                    if (json.user != null && runtimeData != null && runtimeData.user != null)
                    {
                        Debug.Log("option formatted price is " + option.formattedPrice);
                        if (json.user.diamond > runtimeData.user.diamond)
                        {
                            Debug.Log("option formatted price is " + option.formattedPrice);
                        }
                    }

                    var productId = option.productIdentifier;
                    float price = 0;

                    if (productId.Contains("package"))
                    {
                        price = runtimeData.packagePurchaseOption[productId].floatPrice;
                    }
                    else
                    {
                        price = runtimeData.purchaseOptions[productId].floatPrice;
                    }
                    FBAppEvent.UserPurchased(price, option.currencyCode);
                    Dictionary<string, string> aParameter = new Dictionary<string, string> {
                        { "diamonds", option.diamonds.ToString() },
                        { "currency", "USD" },
                        { "revenue", Payment._GetPriceByDiamondCount(option.diamonds).ToString() }
                    };
                    AnalyticsManager.GetInstance().TrackEvent("DIAMOND_PURCHASE", aParameter);

                    Dictionary<string, string> aParameter2 = new Dictionary<string, string>();
                    aParameter2.Add("af_revenue", Payment._GetPriceByDiamondCount(option.diamonds).ToString());
                    aParameter2.Add("af_currency", "USD");
                    AnalyticsManager.GetInstance().TrackEvent("af_purchase", aParameter2);

                    SetUser(json, false);
                    RunAction(onSuccess);
                });
            },

            null,
            API.Mode.INSTANT,
            "1003"
        );
    }

    public static void CheckForIncompleteTransactions(Action onExists, Action onNotExists = null)
    {
        runtimeData.IAP_IncompleteCheckAttempted = true;

        // Check if the restore incomplete transactions at least attempted.
        if (runtimeData.IAP_IncompleteCheckAttempted)
        {
            // Local result shortcircuit.

            Watchdog.Log("*** IAP incomplete transactions check attempted, returning local result ***");

            if (runtimeData.IAP_IncompleteTransactions.Count > 0)
            {
                Watchdog.Log("*** IAP incomplete transactions found ***");
                RunAction(onExists);
            }
            else
            {
                Watchdog.Log("*** IAP incomplete transactions not found ***");
                RunAction(onNotExists);
            }

            return;
        }


    }

    public static void RestoreIncompletePurchases(Action<int, int> onComplete)
    {
        _RestoreIncompletePurchases(onComplete);
    }

    private static void _RestoreIncompletePurchases(Action<int, int> onComplete, int restored = 0, int diamonds = 0)
    {
         if (runtimeData.IAP_IncompleteTransactions.Count == 0)
        {
            // All transactions had processed.
            runtimeData.IAP_IncompleteCheckAttempted = false;
            RunAction(onComplete, restored, diamonds);
            return;
        }

        Watchdog.Log("*** Resuming Incomplete Purchases *** : " + runtimeData.IAP_IncompleteTransactions.Count);

        PurchaseOption option = new PurchaseOption();
        PackagePurchaseOption packageOption = new PackagePurchaseOption();

        try
        {
            var transaction = runtimeData.IAP_IncompleteTransactions[0];
            GooglePurchaseData jsonData = new GooglePurchaseData
            {
                orderId = transaction.orderId,
                packageName = transaction.packageName,
                productId = transaction.productId,
                purchaseTime = transaction.purchaseTime,
                purchaseState = (int)transaction.purchaseState,
                purchaseToken = transaction.purchaseToken
            };
            var purchaseData = JsonFx.Json.JsonWriter.Serialize(jsonData);

            var signature = transaction.signature;

            string productId = transaction.productId;
            if (productId.Contains("package"))
            {
                packageOption = runtimeData.packagePurchaseOption[productId];
            }
            else
            {
                option = runtimeData.purchaseOptions[productId];
            }
            int quantity = 1;
            var receipt = purchaseData + "|" + signature;

            if (productId.Contains("package"))
            {
                _PurchasePackageProceed(packageOption, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".package", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    Debug.Log("_RestoreIncompletePurchases  " + productId);

                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds + diamondCount);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);
                    
                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds);
                });
            }
            else if (productId.Contains("promo"))
            {
                _RedeemGooglePlayGiftCardProceed(option, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".item", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    Debug.Log("_RestoreIncompletePurchases  " + productId);

                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds + diamondCount);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds);
                });
            }
            else
            {
                _PurchaseProceed(option, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".item", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    Debug.Log("_RestoreIncompletePurchases  " + productId);

                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds + diamondCount);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompletePurchases(onComplete, restored + 1, diamonds);
                });
            }
        }
        catch (Exception exception)
        {
            Watchdog.Log("*** Error resuming product (Exception) ***\n" + exception + "\n" + exception.StackTrace);
            if (runtimeData.IAP_IncompleteTransactions.Count > 0)
            {
                runtimeData.IAP_IncompleteTransactions.RemoveAt(0);
            }
            _RestoreIncompletePurchases(onComplete, restored, diamonds);
        }
    }

    public static void _BuildPackagePurchaseOptions(PurchasePackageList json, Action onSuccess, Action onFailed, API.Mode tmpMode = API.Mode.INSTANT)
    {
        if (tmpMode == API.Mode.INSTANT)
        {
            NetworkWaiting("1001");
        }

        // Build data from server.
        Dictionary<string, PackagePurchaseOption> purchaseOptions = new Dictionary<string, PackagePurchaseOption>();
        Dictionary<string, PackagePurchaseOption> pOptions = new Dictionary<string, PackagePurchaseOption>();

        foreach (var packageOption in json.data.packages)
        {
            Debug.Log("foreach package purchase option in progress \n option. product identifier is " + packageOption.productIdentifier);
            pOptions.Add(packageOption.productIdentifier, new PackagePurchaseOption(packageOption));
        }

#if UNITY_ANDROID
        Watchdog.Log("*** IAP Start waiting for Product List (Android) ***");
        Debug.Log("*** IAP Start waiting for Product List (Android) ***");
        GoogleIAB.queryInventory( pOptions.Keys.Select(productId => productId.ToString()).ToArray() );
#endif
        Timer timer = Timer.Create(15 * 1000, timeout =>
        {
            if (timeout)
            {
                Watchdog.Log("*** Could not receive Product List (Timeout) ***");
                NetworkCompleted();
                RunAction(onFailed);
            }
            else
            {
                if (runtimeData.IAP_Products.Count == 0)
                {
                    Watchdog.Log("*** Product List Empty ***");
                    NetworkCompleted();
                    RunAction(onFailed);
                }
                else
                {
                    Watchdog.Log("*** Product List Arrived *** " + runtimeData.IAP_Products.Count);
                    Watchdog.Log("*** pOptions *** " + pOptions.Count);
                    Debug.Log("*** Product List Arrived *** " + runtimeData.IAP_Products.Count);
                    Debug.Log("*** pOptions *** " + pOptions.Count);
                    bool isError = false;

                    foreach (var pOption in pOptions.Values)
                    {
                        try
                        {
                            if (runtimeData.IAP_Products.ContainsKey(pOption.productIdentifier))
                            {

                                purchaseOptions.Add(pOption.productIdentifier, pOption.WithProduct(runtimeData.IAP_Products[pOption.productIdentifier]));
                            }
                        }
                        catch (Exception e)
                        {
                            Watchdog.Log(e);
                            isError = true;
                        }
                    }

                    if (isError)
                    {
                        NetworkCompleted();
                        RunAction(onFailed);
                    }
                    else
                    {
                        runtimeData.packagePurchaseOption = purchaseOptions;
                        NetworkCompleted();
                        RunAction(onSuccess);
                    }
                }
            }
        }, false);


        SetIAPProductListTimer(timer);
        timer.Run(false);
    }

    public static void CheckForGoogleRedeemTransactions(Action onExists, Action onNotExists = null)
    {
        runtimeData.IAP_IncompleteCheckAttempted = true;

        // Check if the restore incomplete transactions at least attempted.
        if (runtimeData.IAP_IncompleteCheckAttempted)
        {
            // Local result shortcircuit.

            Watchdog.Log("*** IAP incomplete transactions check attempted, returning local result ***");

            if (runtimeData.IAP_IncompleteTransactions.Count > 0)
            {
                Watchdog.Log("*** IAP incomplete transactions found ***");
                RunAction(onExists);
            }
            else
            {
                Watchdog.Log("*** IAP incomplete transactions not found ***");
                RunAction(onNotExists);
            }

            return;
        }
    }

    public static void RestoreIncompleteGooglePlayRedeem(Action<int, int> onComplete)
    {
        _RestoreIncompleteGooglePlayRedeem(onComplete);
    }

    private static void _RestoreIncompleteGooglePlayRedeem(Action<int, int> onComplete, int restored = 0, int diamonds = 0)
    {
        if (runtimeData.IAP_IncompleteTransactions.Count == 0)
        {
            // All transactions had processed.
            runtimeData.IAP_IncompleteCheckAttempted = false;
            RunAction(onComplete, restored, diamonds);
            return;
        }

        Watchdog.Log("*** Resuming Incomplete Purchases *** : " + runtimeData.IAP_IncompleteTransactions.Count);
        Debug.Log("*** Resuming Incomplete Purchases *** : " + runtimeData.IAP_IncompleteTransactions.Count);

        PurchaseOption option = new PurchaseOption();
        PackagePurchaseOption packageOption = new PackagePurchaseOption();
        restored++;

        try
        {
            var transaction = runtimeData.IAP_IncompleteTransactions[0];
            GooglePurchaseData jsonData = new GooglePurchaseData
            {
                orderId = transaction.orderId,
                packageName = transaction.packageName,
                productId = transaction.productId,
                purchaseTime = transaction.purchaseTime,
                purchaseState = (int)transaction.purchaseState,
                purchaseToken = transaction.purchaseToken
            };
            var purchaseData = JsonWriter.Serialize(jsonData);

            var signature = transaction.signature;

            string productId = transaction.productId;
            if (productId.Contains("package"))
            {
                packageOption = runtimeData.packagePurchaseOption[productId];
            }
            else
            {
                option = runtimeData.purchaseOptions[productId];
            }
            int quantity = 1;
            var receipt = purchaseData + "|" + signature;

            if (productId.Contains("package"))
            {
                _PurchasePackageProceed(packageOption, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".package", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds);
                });
            }
            else if (productId.Contains("promo"))
            {
                _RedeemGooglePlayGiftCardProceed(option, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".item", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds + diamondCount);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds);
                });
            }
            else
            {
                _PurchaseProceed(option, quantity, receipt, delegate
                {
                    int diamondCount = 0;
                    int.TryParse(productId.Replace(Core.Config.NAME_SPACE + ".item", string.Empty), out diamondCount);

                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds + diamondCount);
                },

                (respondCode) =>
                {
                    runtimeData.IAP_IncompleteTransactions.Remove(transaction);

                    _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds);
                });
            }
        }
        catch (Exception exception)
        {
            Watchdog.Log("*** Error resuming product (Exception) ***\n" + exception + "\n" + exception.StackTrace);
            if (runtimeData.IAP_IncompleteTransactions.Count > 0)
            {
                runtimeData.IAP_IncompleteTransactions.RemoveAt(0);
            }
            _RestoreIncompleteGooglePlayRedeem(onComplete, restored, diamonds);
        }
    }

    private static void _RedeemGooglePlayGiftCardPackageProceed(PackagePurchaseOption option, int quantity, string transactionReceipt, Action onSuccess, Action<int> onFailed)
    {
        if (onSuccess == null)
        {
            Watchdog.LogError("[InAppPurchase] onSuccess is null, giving up to backend server");
            return;
        }

        Action apiSuccessAction = null;

        var parameters = new Dictionary<string, object> {
            { "itemId", option.packageId },
            { "productIdentifier", option.productIdentifier },
            { "quantity", quantity },
            { "purchaseType", "2"}
        };

        string productData = string.Empty;
        string purchaseToken = string.Empty;

        var splited = transactionReceipt.Split('|');

        if (splited.Length == 2)
        {
            productData = splited[0];
            purchaseToken = splited[1];
        }

        parameters.Add("productData", productData);
        parameters.Add("purchaseToken", purchaseToken);

        apiSuccessAction = new Action(() =>
        {
            GoogleIAB.consumeProduct(option.productIdentifier);
        });

        API.Request(

            "user/redeemVerify",

            parameters,

            (req) =>
            {
                RespondChecker.Validate<BaseJson>(req, (statusCode, json) =>
                {
                    RunAction(apiSuccessAction);
                    if (statusCode != 1)
                    {
                        RunAction(onFailed, statusCode);
                        return;
                    }

                    var productId = option.productIdentifier;
                    float price = 0;

                    if (productId.Contains("package"))
                    {
                        price = runtimeData.packagePurchaseOption[productId].floatPrice;
                    }
                    else
                    {
                        price = runtimeData.purchaseOptions[productId].floatPrice;
                    }
                    FBAppEvent.UserPurchased(price, option.currencyCode);
                    Dictionary<string, string> aParameter = new Dictionary<string, string> {
                    { "diamonds", option.diamonds.ToString() }
                    };
                    AnalyticsManager.GetInstance().TrackEvent("PACKAGE_PURCHASE", aParameter);

                    SetUser(json, false);
                    RunAction(onSuccess);
                });
            },

            null,
            API.Mode.INSTANT,
            "1003"
        );
    }

    private static void _RedeemGooglePlayGiftCardProceed(PurchaseOption option, int quantity, string transactionReceipt, Action onSuccess, Action<int> onFailed)
    {
        if (onSuccess == null)
        {
            Watchdog.LogError("[InAppPurchase] onSuccess is null, giving up to backend server");
            return;
        }

        Action apiSuccessAction = null;

        var parameters = new Dictionary<string, object> {
            { "itemId", option.itemId },
            { "productIdentifier", option.productIdentifier },
            { "quantity", quantity }
        };

        string productData = string.Empty;
        string purchaseToken = string.Empty;

        var splited = transactionReceipt.Split('|');

        if (splited.Length == 2)
        {
            productData = splited[0];
            purchaseToken = splited[1];
        }

        parameters.Add("productData", productData);
        parameters.Add("purchaseToken", purchaseToken);

        apiSuccessAction = new Action(() =>
        {
            GoogleIAB.consumeProduct(option.productIdentifier);
        });

        API.Request(

            "user/redeemVerify",

            parameters,

            (req) =>
            {
                RespondChecker.Validate<RedeemVerifyDisplay>(req, (statusCode, json) =>
                {
                    RunAction(apiSuccessAction);
                    if (statusCode != 1)
                    {
                        RunAction(onFailed, statusCode);
                        return;
                    }

                    if (json.data != null && !string.IsNullOrEmpty(json.data.redeemDisplayMsg))
                    {
                        runtimeData.redeemRewardMsg = json.data.redeemDisplayMsg;
                    }

                    if (json.user != null && runtimeData != null && runtimeData.user != null)
                    {
                        Debug.Log("option formatted price is " + option.formattedPrice);
                        if (json.user.diamond > runtimeData.user.diamond)
                        {
                            Debug.Log("option formatted price is " + option.formattedPrice);
                        }
                    }

                    var productId = option.productIdentifier;
                    float price = 0;

                    if (productId.Contains("package"))
                    {
                        price = runtimeData.packagePurchaseOption[productId].floatPrice;
                    }
                    else
                    {
                        price = runtimeData.purchaseOptions[productId].floatPrice;
                    }
                    FBAppEvent.UserPurchased(price, option.currencyCode);
                    Dictionary<string, string> aParameter = new Dictionary<string, string> {
                        { "diamonds", option.diamonds.ToString() }
                    };
                    AnalyticsManager.GetInstance().TrackEvent("DIAMOND_PURCHASE", aParameter);

                    SetUser(json, false);
                    RunAction(onSuccess);
                });
            },

            null,
            API.Mode.INSTANT,
            "1003"
        );
    }
#endif
}
