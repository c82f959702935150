/*
 * Drives in-app purchases on two paths: Unity IAP with the Google Play and Mac App Store ids
 * registered in Init, and OneStore through Onestore_IapCallManager. On the Unity path, Init
 * registers eight products, and Unity IAP later calls OnInitialized, which stores the controller
 * every other Unity call needs. Purchase records the goods id and callback, ProcessPurchase
 * forwards the receipt to the game server, and OnCheckReceipt confirms the pending purchase and
 * updates UserData. On the OneStore path, buyProductInapp maps the shared id to the store id,
 * while CheckOneStoreIAB and OnResultOneStoreIAB do the server check and the same UserData update.
 * Both server checks read _currentGoodsID and onPurchase as last set by Purchase.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using OneStore;

public class IAPManager : SingletonMonoBehaviour<IAPManager>, IStoreListener
{
    /// <summary>
    /// Null until OnInitialized runs; IsInitialized, GetCharge, Purchase and OnCheckReceipt depend
    /// on it.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// Set by ProcessPurchase and read by OnCheckReceipt, which confirms this same product after
    /// the server replies.
    /// </summary>
    private Product currentProduct;
    /// <summary>
    /// Goods id of the purchase in progress, used by both server checks to find the GoodsInfo row
    /// in Shop.storeInfo.
    /// </summary>
    private int _currentGoodsID;
    private Action onPurchase;

    //product_id, productid_p
    string[,] inapp_pId = { 
                              { "200_jewel",  "renlano_200_jewel_onestore" },
                              { "500_jewel",  "renlano_500_jewel_onestore" }, 			 
                              { "1000_jewel", "renlano_1000_jewel_onestore" }, 
                              { "3000_jewel", "renlano_3000_jewel_onestore" }, 
                              { "5000_jewel", "renlano_5000_jewel_onestore" }, 
                              { "10000_jewel", "renlano_10000_jewel_onestore" }, 
                              { "silver_membership", "renlano_silver_membership_onestore" }, 
                              { "gold_membership", "renlano_gold_membership_onestore" } 
    };

    List<ProductDetail> productDetails = new List<ProductDetail>();

    string inapp_type = "inapp";
    //not using yet.
    string auto_type = "auto";
    /// <summary>
    /// Rebuilt by buyProductInapp before every OneStore purchase.
    /// </summary>
    string devPayload = string.Empty;
    private string base64EncodedPublicKey = "YOUR_ONESTORE_PUBLIC_KEY";

    /// <summary>
    /// Returns the store's localized price for a Unity IAP product id, or ??? when the controller
    /// does not know that id. OnInitialized must have run first.
    /// </summary>
    public string GetCharge(string pid)
    {
        Product p = controller.products.WithID(pid);
        if (p != null)
            return p.metadata.localizedPriceString;
        return "???";
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the manager and its controller alive across scene loads, so purchase
    /// callbacks still find it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(cachedGameObject);
    }

    private bool IsInitialized
    {
        get { return controller != null; }
    }
    /// <summary>
    /// Once the controller is set, the guard makes repeated calls return at once.
    /// </summary>
    public void Init()
    {
        if (IsInitialized)
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each product has one shared id plus a per-store id for GooglePlay and MacAppStore; all
        // eight, the memberships included, are registered as consumables.
        builder.AddProduct("200_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_200_jewel_google", GooglePlay.Name },
            { "200_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("500_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_500_jewel_google", GooglePlay.Name },
            { "500_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("1000_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_1000_jewel_google", GooglePlay.Name },
            { "1000_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("3000_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_3000_jewel_google", GooglePlay.Name },
            { "3000_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("5000_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_5000_jewel_google", GooglePlay.Name },
            { "5000_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("10000_jewel", ProductType.Consumable, new IDs()
        {
            { "renlano_10000_jewel_google", GooglePlay.Name },
            { "10000_jewel_apple", MacAppStore.Name }
        });
        builder.AddProduct("silver_membership", ProductType.Consumable, new IDs()
        {
            {"renlano_silver_membership_google", GooglePlay.Name },
            {"renlano_silver_membership_apple", MacAppStore.Name }
        });
        builder.AddProduct("gold_membership", ProductType.Consumable, new IDs()
        {
            {"renlano_gold_membership_google", GooglePlay.Name },
            {"renlano_gold_membership_apple", MacAppStore.Name }
        });

        // Initialization is asynchronous; the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    // Is called when UnityPurchasing has completed initialization 
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Storing the controller here is what makes IsInitialized true.
        this.controller = controller;
        this.extensions = extensions;

        for (int i = 0; i < this.controller.products.all.Length; i++)
        {
        }
    }

    // Is called when UnityPurchasing failed to initialize
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    // Is called when attempted purchase is failed 
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }

    // This is the method the IAP system calls when a purchase has completed
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        currentProduct = e.purchasedProduct;

        // The receipt is JSON whose Payload field is itself a JSON string; that string's json and
        // signature fields become receiptdata and signdata for the server.
        Dictionary<string, object> receipt = MUtil.GetDictionaryByJson(e.purchasedProduct.receipt);
        string Payload = MUtil.SafeGetValue<string>(receipt, "Payload");
        Dictionary<string, object> Payload_Dictionary = MUtil.GetDictionaryByJson(Payload);

        Dictionary<string, object> parameter = new Dictionary<string, object>();
        // Looks up the shop row for the goods id recorded by Purchase, to send its pay amount and
        // name.
        GoodsInfo goods = Shop.storeInfo.data.Find(t => t.goodsID == _currentGoodsID);
        parameter.Add("storeVer", Shop.storeVersion);
        parameter.Add("goodsID", _currentGoodsID);
        parameter.Add("chargeCash", goods.payAmount);
        parameter.Add("chargeCode", currentProduct.definition.id);
        parameter.Add("chargeName", goods.goodsName);
        parameter.Add("receiptdata", MUtil.SafeGetValue<string>(Payload_Dictionary, "json"));
        parameter.Add("signdata", MUtil.SafeGetValue<string>(Payload_Dictionary, "signature"));

        // OnCheckReceipt runs when the server replies.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, (int)PROTOCOL.AUTH, Protocols.Req_Auth_CheckReceipt,
               OnCheckReceipt, parameter, true, true, PopupType.YES_NO);

        // Returns Complete right away; the pending purchase is confirmed in OnCheckReceipt, and
        // only when the server returns 1.
        return PurchaseProcessingResult.Complete;
    }

    private void OnCheckReceipt(string json, int ret)
    {
        // Any ret other than 1 leaves the purchase unconfirmed and UserData unchanged.
        if (ret == 1)
        {
            controller.ConfirmPendingPurchase(currentProduct);

            Dictionary<string, object> parameter = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<UInt64>(parameter, "userJewel");
            Singleton<UserData>.Instance.AutoCount = MUtil.SafeGetValue<byte>(parameter, "autoCount");
            Singleton<UserData>.Instance.chargedAmount = MUtil.SafeGetValue<int>(parameter, "chargedAmount");

            Singleton<UserData>.Instance.MemberGrade = (UserData.MembershipGrade)MUtil.SafeGetValue<byte>(parameter, "memberGrade");     //멤버십 정보가 없을 경우 대비 no risk for pack==null catching
            Singleton<UserData>.Instance.MemberEndTime = MUtil.SafeGetValue<System.Int64>(parameter, "memberEndTime");
            Singleton<UserData>.Instance.MemberNextRewardTime = MUtil.SafeGetValue<System.Int64>(parameter, "nextRewardTime");

            // Looks up the goods row again to report its pay amount with the goods and product
            // ids. The success popup then runs the onPurchase callback given to Purchase.
            GoodsInfo goods = Shop.storeInfo.data.Find(t => t.goodsID == _currentGoodsID);
            SingletonMonoBehaviour<AdbrixManager>.Instance.InAppPurchasing(_currentGoodsID, currentProduct.definition.id, goods.payAmount);
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("buysuccess"), PopupType.OK, SortID.GOLD, 0, onPurchase);
        }
    }

    /// <summary>
    /// Stores goodsid and the optional callback before starting, since ProcessPurchase and the
    /// server replies read them; controller must already be set by OnInitialized.
    /// </summary>
    public void Purchase(int goodsid, string productid, Action onPurchase=null)
    {
        _currentGoodsID = goodsid;
        this.onPurchase = onPurchase;
        controller.InitiatePurchase(productid);
    }

    //---------------------------------------------------------------------------
    // ONE STORE IAB PROTOCOL // ONE STORE IAB PROTOCOL // ONE STORE IAB PROTOCOL 
    //---------------------------------------------------------------------------

    public void connectService()
    {
        // Passes the stored public key when connecting to the OneStore billing service.
        Onestore_IapCallManager.connectService(base64EncodedPublicKey);
    }
    public void isBillingSupported()
    {
        Onestore_IapCallManager.isBillingSupported();
    }

    public void getPurchases()
    {
        Onestore_IapCallManager.getPurchases();
    }

    public void getProductDetails()
    {
        // Collects column 1 of inapp_pId, the OneStore ids, and requests their details as inapp
        // products.
        int dimen = inapp_pId.GetLength(0);
        string[] pidStore = new string[dimen];
        for (int i = 0; i < dimen; i++)
        {
            pidStore[i] = inapp_pId[i, 1];
        }

        Onestore_IapCallManager.getProductDetails(pidStore, inapp_type);
    }

    public void addProdecutList(ProductDetail pd)
    {
        productDetails.Add(pd);
    }

    /// <summary>
    /// The payload is u, the user id, t and the current UTC milliseconds, e.g. user 42 at 1000 ms
    /// gives u42t1000. The shared id is converted to its OneStore id before buying.
    /// </summary>
    public void buyProductInapp(string pid)
    {
        //원스토어 결제날릴때는 페이로드에 유니크한 서버 인증을 날리는 시점으로 세팅해서 보내야 한다.
        //유니크 넘버,지급 보류상 확인용.
        //단,저페이로드 사용하지 않음.시점만 체크..
        devPayload = "u" + GameManager.UserID + "t" + UtcTime.NowMillis.ToString();

        Onestore_IapCallManager.buyProduct(getStoreProductID(pid), inapp_type, devPayload);
    }

    /// <summary>
    /// Scans every row and returns the column 1 id of the last row whose column 0 equals pid, or an
    /// empty string when no row matches.
    /// </summary>
    private string getStoreProductID(string pid)
    {
        int dimen = inapp_pId.GetLength(0);
        string newid = string.Empty;
        for (int i = 0; i < dimen; i++)
        {
            if (pid.Equals(inapp_pId[i, 0]))
            {
                newid = inapp_pId[i, 1];
            }
        }
        return newid;
    }

    /// <summary>
    /// An empty string is not sent; a native error message is shown instead.
    /// </summary>
    public void consume(string inapp_json)
    {
        if (inapp_json.Length > 0)
        { 
            Onestore_IapCallManager.consume(inapp_json);
        }
        else
        {
            AndroidNative.showMessage("error", "no data to consume", "ok");
        }
    }

    public void buyProductAuto()
    {
    }

    public void cancelAutoItem()
    {
    }

    public void login()
    {
        Onestore_IapCallManager.login();
    }

    public void destroy()
    {
        Onestore_IapCallManager.destroy();
    }


    /// <summary>
    /// Sends the OneStore purchase result to the game server with the shop row for _currentGoodsID.
    /// chargeCode is the OneStore id for the row's productID, and test is always 0.
    /// </summary>
    public void CheckOneStoreIAB(PurchaseData result) 
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        GoodsInfo goods = Shop.storeInfo.data.Find(t => t.goodsID == _currentGoodsID);
        parameter.Add("storeVer", Shop.storeVersion);
        parameter.Add("goodsID", _currentGoodsID);
        parameter.Add("chargeCash", goods.payAmount);
        parameter.Add("chargeCode", getStoreProductID(goods.productID));
        parameter.Add("chargeName", goods.goodsName);
        parameter.Add("productId", result.productId);
        parameter.Add("purchaseId", result.purchaseId);
        parameter.Add("payload", result.developerPayload);
        parameter.Add("test", 0);

        SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP,
            (int)PROTOCOL.AUTH, Protocols.Req_Auth_CheckOneStoreReceipt, OnResultOneStoreIAB, parameter, true, true, PopupType.YES_NO);
    }

    /// <summary>
    /// On success, updates UserData, reports the purchase and shows the popup as OnCheckReceipt
    /// does, but there is no pending purchase to confirm.
    /// </summary>
    private void OnResultOneStoreIAB(string json, int ret)
    {
        if(ret == 1)
        {
            Dictionary<string, object> parameter = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Jewel = MUtil.SafeGetValue<UInt64>(parameter, "userJewel");
            Singleton<UserData>.Instance.AutoCount = MUtil.SafeGetValue<byte>(parameter, "autoCount");
            Singleton<UserData>.Instance.chargedAmount = MUtil.SafeGetValue<int>(parameter, "chargedAmount");

            Singleton<UserData>.Instance.MemberGrade = (UserData.MembershipGrade)MUtil.SafeGetValue<byte>(parameter, "memberGrade");     //멤버십 정보가 없을 경우 대비 no risk for pack==null catching
            Singleton<UserData>.Instance.MemberEndTime = MUtil.SafeGetValue<System.Int64>(parameter, "memberEndTime");
            Singleton<UserData>.Instance.MemberNextRewardTime = MUtil.SafeGetValue<System.Int64>(parameter, "nextRewardTime");

            GoodsInfo goods = Shop.storeInfo.data.Find(TT => TT.goodsID == _currentGoodsID);
            SingletonMonoBehaviour<AdbrixManager>.Instance.InAppPurchasing(_currentGoodsID, getStoreProductID(goods.productID), goods.payAmount);
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("buysuccess"), PopupType.OK, SortID.GOLD, 0, onPurchase);
        }
        // Runs for every ret, success or not.
        Application.runInBackground = false;
    }

}
