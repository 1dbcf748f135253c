/*
 * Sets up AppsFlyer at startup and forwards purchase receipts and named events to it.
 * ValidateReceipt pulls the json and signature fields out of a Google receipt's Payload, stripping
 * backslashes with JsEval, and passes them with price and USD for validation. SendEvent prefixes
 * each event name with the app name.
 */
using Boomlagoon.JSON;
using Percent.Constants;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

public class Startup : MonoBehaviour {
    public static Startup Instance;

    bool tokenSent = false;
    Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();
    StringBuilder sb = new StringBuilder();

    string appName = "RoyalBlade_";

    void Awake ()
    {
        // No duplicate check: the last Startup to wake becomes Instance.
        Instance = this;
    }

    void Start()
    {
        // 앱스 플라이어 설정
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    void JsEval(ref string json)
    {
        // Each removal shifts the next character into index i and the loop then moves past it, so
        // in a pair of backslashes only the first is removed. Example: a\\b becomes a\b.
        for (int i = 0; i < json.Length; i++)
        {
            if (string.Equals("\\", json[i].ToString()))
                json = json.Remove(i, 1);
        }
    }

    public void ValidateReceipt(string publicKey, PurchaseEventArgs args, string price, string category)
    {
        string _receipt = args.purchasedProduct.receipt;
        JSONObject obj = JSONObject.Parse(_receipt);
        string _payload = obj.GetString("Payload");

        // The Payload must lose its escaping before it can be parsed as a JSON object.
        JsEval(ref _payload);

        JSONObject objPayload = JSONObject.Parse(_payload);
        string _json = objPayload.GetString("json");
        string _signature = objPayload.GetString("signature");

        JsEval(ref _json);
        JsEval(ref _signature);

        AppsFlyer.validateReceipt(publicKey, _json, _signature, price, "USD", purchaseEvent);
    }

    public void SendEvent(string eventName)
    {
        // Resetting Length reuses one builder for every event.
        sb.Length = 0;
        sb.Append(appName);
        sb.Append(eventName);
        AppsFlyer.trackRichEvent(sb.ToString(), new Dictionary<string, string>());
    }
}
