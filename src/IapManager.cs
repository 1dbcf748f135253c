/*
 * Runs Unity IAP purchasing from one persistent instance: it registers the inspector-set product
 * IDs with Google Play, starts purchases and turns completed purchases into store rewards.
 * InitializePurchasing passes itself to UnityPurchasing as the listener, and OnInitialized fills
 * the static controller and extension provider that buy and restore calls check first. A purchase
 * shows the loading block, then ProcessPurchase either grants the reward directly through
 * handlePurchaseSuccess or first posts the Google purchase token to a validation server in
 * sendPostReceipt. The loading block callbacks come from FrontUI, and the success, failure and
 * restore paths turn the block off again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Boomlagoon.JSON;
using Percent.Constants;

public class IapManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Chooses the route in ProcessPurchase: true sends the receipt to the server before granting,
    /// false grants at once.
    /// </summary>
    private bool checkReceipt = false;
    private Percent.Event.PercentTracker percentTracker;

    [Header ("etc")]
    public string inapp_no_ads;
    public string inapp_coin_double;
    public string inapp_pack_starter;
    public string inapp_pack_knight;
    public string inapp_pack_royal;
    public string inapp_pack_superroyal;


    [Header("Diamond")]
    public string inapp_diamond_small;
    public string inapp_diamond_middle;
    public string inapp_diamond_large;
    public string inapp_diamond_large2;
    public string inapp_diamond_large3;
    
    /// <summary>
    /// Static so they outlive this component; they stay null until OnInitialized runs and are
    /// cleared again in OnApplicationQuit.
    /// </summary>
    private static IStoreController m_StoreController;//   IStoreController는 Unity Purchasing의 최상위   
    private static IExtensionProvider m_StoreExtensionProvider;   //Apple App Store 및 Google Play Store의 추가 기능


    private static IapManager sInstance;
    public static IapManager Instance
    {
        get { return sInstance; }
        private set { }
    }
    

    #region Apple App Store and Google Play Android
    /////////////////////////////////////
    /// Apple App Store and Google Play 
    /////////////////////////////////////
    const string PUBLICKEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    #endregion

    /// <summary>
    /// Copied from FrontUI in Start; each call site null-checks them, so purchases still work
    /// before Start has run.
    /// </summary>
    public System.Action loadingBlockOn;
    public System.Action loadingBlockOff;

    private bool isBuy;

    private string receiptUrl = "https://api.receipts.example/v3/receipt/validation";
    private string receiptDevUrl = "https://adev.receipts.example/v3/receipt/validation";
    private string gameID = string.Empty;
    /// <summary>
    /// Sent as the uuid form field when Percent.UUIDLoader has no UUID to give.
    /// </summary>
    private string uuid = "0000";

    private void Awake()
    {        
        // The first instance becomes the singleton and survives scene loads; later copies destroy
        // themselves, so only the kept one reads its tracker component.
        if (sInstance == null)
        {
            percentTracker = GetComponent<Percent.Event.PercentTracker>();
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Needs FrontUI.Instance to exist when this Start runs, or this line throws.
        loadingBlockOn = FrontUI.Instance.LoadingOn;
        loadingBlockOff = FrontUI.Instance.LoadingOff;
        /// ###  InitializePurchasing 함수 실행  ###
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }





    public void InitializePurchasing()
    {
        /// 구매 시스템 초기화 함수에서 초기화가 되어있는지 체크
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }
        /// 안드로이드 - 구글 플레이 콘솔
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(inapp_no_ads, ProductType.NonConsumable, new IDs() { { inapp_no_ads, GooglePlay.Name } });
        builder.AddProduct(inapp_coin_double, ProductType.NonConsumable, new IDs() { { inapp_coin_double, GooglePlay.Name } });

        builder.AddProduct(inapp_diamond_small, ProductType.Consumable, new IDs() { { inapp_diamond_small, GooglePlay.Name } });
        builder.AddProduct(inapp_diamond_middle, ProductType.Consumable, new IDs() { { inapp_diamond_middle, GooglePlay.Name } });
        builder.AddProduct(inapp_diamond_large, ProductType.Consumable, new IDs() { { inapp_diamond_large, GooglePlay.Name } });


        builder.AddProduct(inapp_pack_starter, ProductType.Consumable, new IDs() { { inapp_pack_starter, GooglePlay.Name } });
        builder.AddProduct(inapp_pack_knight, ProductType.Consumable, new IDs() { { inapp_pack_knight, GooglePlay.Name } });
        builder.AddProduct(inapp_pack_royal, ProductType.Consumable, new IDs() { { inapp_pack_royal, GooglePlay.Name } });
        builder.AddProduct(inapp_pack_superroyal, ProductType.Consumable, new IDs() { { inapp_pack_superroyal, GooglePlay.Name } });

        builder.AddProduct(inapp_diamond_large2, ProductType.Consumable, new IDs() { { inapp_diamond_large2, GooglePlay.Name } });
        builder.AddProduct(inapp_diamond_large3, ProductType.Consumable, new IDs() { { inapp_diamond_large3, GooglePlay.Name } });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(PUBLICKEY);
        
        // Initialization is asynchronous; the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }





    /// <summary>
    ///  구매 시스템이 초기화되어 있는지 체크한다.
    /// </summary>
    private bool IsInitialized()    //현재 아이템 구매 시스템이 초기화되어있는지?
    {
        //Only say we are initialized if both the Purchasing references are set.
        Debug.Log("m_StoreExtensionProvider : " + !(m_StoreController == null));
        Debug.Log("m_StoreExtensionProvider : " + !(m_StoreExtensionProvider == null));
        // Both references are set together in OnInitialized, so either being null means the store
        // is not ready.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }







    /// <summary>
    /// NO ADS 구매
    /// </summary>
    public void BuyNoADS()
    {
        BuyProductID(inapp_no_ads);
    }
    public void BuyCoinDouble()
    {
        BuyProductID(inapp_coin_double);
    }
    public void BuyDiamondSmall()
    {
        Debug.LogError("--BuyDiamondSmall1--");
        BuyProductID(inapp_diamond_small);
    }
    public void BuyDiamondMiddle()
    {
        BuyProductID(inapp_diamond_middle);
    }

    public void BuyDiamondLarge()
    {
        BuyProductID(inapp_diamond_large);
    }

    public void BuyDiamondLarge2()
    {
        BuyProductID(inapp_diamond_large2);
    }

    public void BuyDiamondLarge3()
    {
        BuyProductID(inapp_diamond_large3);
    }


    public void BuyStarterPack()
    {
        Debug.LogError("BuyStarterPack3");
        BuyProductID(inapp_pack_starter);
    }
    public void BuyKnightPack()
    {
        BuyProductID(inapp_pack_knight);
    }
    public void BuyRoyalPack()
    {
        BuyProductID(inapp_pack_royal);
    }
    public void BuySuperRoyalPack()
    {
        BuyProductID(inapp_pack_superroyal);
    }



    /// <param name="productId">상품 ID</param>
    private void BuyProductID(string productId)
    {
        Debug.LogError("BuyProductID：" + productId);
        // When the store is not ready the request is dropped without showing the loading block or
        // any message.
        if (IsInitialized())
        {
            if (loadingBlockOn != null)
                loadingBlockOn();
            // The outcome comes back through ProcessPurchase or OnPurchaseFailed, and those paths
            // turn the loading block off.
            m_StoreController.InitiatePurchase(productId);
        }
    }


    /// <summary>
    /// 구매 복원
    /// </summary>
    public void MakeAndroidRestore()
    {
        // Shows the loading block for one second only; nothing here waits for the store.
        RestoreCheck();

        // Failures while clearing the transaction log are logged and swallowed so the caller
        // continues.
        try
        {
            UnityPurchasing.ClearTransactionLog();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    

    public void RestorePurchases()
    {
        // Restored purchases are granted directly rather than sent for server validation.
        checkReceipt = false;
        if (loadingBlockOn != null)
        {
            loadingBlockOn();
        }
        if (IsInitialized() == false)
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");

            if (loadingBlockOff != null)
                loadingBlockOff();

            return;
        }


        // Only Apple players can restore here; on other platforms the block is closed and the
        // request is logged as unsupported.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();            
            // Restored items reach ProcessPurchase one by one; this callback only reports that the
            // restore phase finished.
            apple.RestoreTransactions((result) =>
            {                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                if (result)
                {
                    AudioManager.Instance.PlaySFX("ui_inapp_buy");
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                    if (loadingBlockOff != null)
                        loadingBlockOff();

                }
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");

                    if (loadingBlockOff != null)
                        loadingBlockOff();

                }
            });
        }
        else
        {
            if (loadingBlockOff != null)
                loadingBlockOff();


            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void RestoreCheck()
    {
        checkReceipt = false;
        if (loadingBlockOn != null)
        {
            loadingBlockOn();
        }
        StartCoroutine(RestoreCheckDirection());
    }

    IEnumerator RestoreCheckDirection()
    {

        // Keeps the loading block up for one second of scaled time before closing it.
        yield return new WaitForSeconds(1);
        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }
    }









    #region IStoreListener

    //IStoreController가 성공적으로 초기화되고 상점이   초기화되면 OnInitialized()가 호출된다.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        /// 컨트롤러와 제공자를 각자 변수에 저장
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// 구매 시스템 초기화에 실패했을 때 호출
    /// </summary>
    /// <param name="error">실패 원인</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {

        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }


        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The store is told Complete right away, so the transaction is finished even while the
        // validation coroutine is still running.
        if (checkReceipt)
        {
            StartCoroutine(sendPostReceipt(args));
        }
        else
        {
            handlePurchaseSuccess(args);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed");
        if (loadingBlockOff != null)
        {
            loadingBlockOff();
        }
    }

    private void OnApplicationQuit()
    {
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }
    #endregion

    IEnumerator sendPostReceipt(PurchaseEventArgs args)
    {
        // The os field is always android here, and the payload builder reads a Google Play receipt
        // format.
        string os = "android";
        Debug.Log("Start receipt validation");
        string _payload = buildAndroidPayload(args);
        Debug.Log("receipt payload length : " + _payload.Length);

        gameID = Percent.Config.GAME_ID.ToString();
        if (Percent.UUIDLoader.hasUUID())
            uuid = Percent.UUIDLoader.tryGetUUID();

        WWWForm form = new WWWForm();
        form.AddField("os", os);
        form.AddField("gameId", gameID);
        form.AddField("uuid", uuid);
        form.AddField("payload", _payload);
        string url = receiptUrl;
        Debug.Log("url : " + url);

        // Debug builds send to the development endpoint instead of the production one.
        if (Debug.isDebugBuild)
        {
            url = receiptDevUrl;
        }


        WWW www = new WWW(url, form);
        float currentTime = 0f;
        // Polls once per frame, adding Time.deltaTime; after more than 10 seconds without an
        // answer the reward is granted anyway and the loop ends.
        while (!www.isDone)
        {
            if (currentTime > 10.0f)
            {
                Debug.Log("Receipt request time expired");
                handlePurchaseSuccess(args);
                www.Dispose();
                break;
            }

            currentTime += Time.deltaTime;
            yield return null;
        }
        yield return www;

        // Only the exact text false withholds the reward; the block is closed and nothing is
        // granted.
        if (www.text.Equals("false"))
        {
            www.Dispose();

            if (loadingBlockOff != null)
            {
                loadingBlockOff();
            }
        }
        else
        {
            // Any other reply, including an empty or unexpected body, still grants the reward, so
            // only an explicit false blocks it.
            if (www.text.Equals("true"))
            {
                Debug.Log("Receipt validation SUCCESS. It's valid receipt.");
                handlePurchaseSuccess(args);
            }
            else
            {
                Debug.Log("Receipt validation No Response.");
                handlePurchaseSuccess(args);
            }

            www.Dispose();
        }
    }

    /// <summary>
    /// Builds {"packageName":…,"productId":…,"token":…} for the validation server from the app
    /// identifier, the product ID and the purchase token inside the Google receipt.
    /// </summary>
    private string buildAndroidPayload(PurchaseEventArgs args)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append("{\"packageName\":\"");
        sb.Append(Application.identifier);
        sb.Append("\",\"productId\":\"");
        sb.Append(args.purchasedProduct.definition.id);
        sb.Append("\",\"token\":\"");
        string _receipt = args.purchasedProduct.receipt;
        JSONObject obj = JSONObject.Parse(_receipt);
        string _payload = obj.GetString("Payload");
        // The Payload holds the purchase data as an escaped JSON string; removing every backslash
        // turns its inner quotes into plain quotes.
        _payload = _payload.Replace("\\",string.Empty);
        int jsonIndex = 7;
        int separator = 3;
        // Skipping 7 characters from the first json passes over json":" so the text starts at the
        // inner object. Example: {"json":"{"purchaseToken":"t"}","signature":"s"} gives
        // {"purchaseToken":"t"}","signature":"s"}.
        _payload = _payload.Substring(_payload.IndexOf("json") + jsonIndex);
        // Cutting 3 characters before signature drops the "," that joins the fields, leaving
        // {"purchaseToken":"t"} in the example above.
        _payload = _payload.Remove(_payload.IndexOf("signature") - separator);

        JSONObject objPayload = JSONObject.Parse(_payload);
        string token = objPayload.GetString("purchaseToken");
        sb.Append(token);
        sb.Append("\"}");
        return sb.ToString();
    }


    /// <summary>
    /// Requires UIMainManager.Instance.ui_store to exist, since every grant goes through it.
    /// </summary>
    private void handlePurchaseSuccess(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        UI_Store store = UIMainManager.Instance.ui_store;
        // Non-consumables set a saved player flag and refresh their store button; consumables hand
        // the reward to the store UI.
        if (id == inapp_no_ads)
        {
            PlayerInfo.Instance.myData.isRemoveADS = true;
            PlayerInfo.Instance.SaveData();
            store.NoAdsCheck();
        }
        else if (id == inapp_coin_double)
        {
            PlayerInfo.Instance.myData.isDoubleCoin = true;
            PlayerInfo.Instance.SaveData();
            store.DoubleCoinCheck();
        }
        else if (id == inapp_diamond_small) store.BuyDiamondSmallSuccess();
        else if (id == inapp_diamond_middle) store.BuyDiamondMiddleSuccess();
        else if (id == inapp_diamond_large) store.BuyDiamondLargeSuccess();
        else if (id == inapp_diamond_large2) store.BuyDiamondLargeSuccess2();
        else if (id == inapp_diamond_large3) store.BuyDiamondLargeSuccess3();
        else if (id == inapp_pack_starter) store.BuyStarterPackSuccess();
        else if (id == inapp_pack_knight) store.BuyKnightPackSuccess();
        else if (id == inapp_pack_royal) store.BuyRoyalPackSuccess();
        else if (id == inapp_pack_superroyal) store.BuySuperRoyalPackSuccess();
        // Runs for any product ID, even one matching no branch, so the pack display refreshes and
        // the block closes regardless.
        store.PackCheck();

        if (loadingBlockOff != null)
            loadingBlockOff();
    }
}
