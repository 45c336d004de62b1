/**
 * @file    PPIABJsonParser.cs
 * @brief   plugin/ plugin extention helper.
 */

using CombatJson;
using System.Collections.Generic;

/**
 * @brief   plugin response.
 */

public class PPIABResponse
{
    /// <summary>
    /// Only zero is defined, and Parse treats any other code as a failure.
    /// </summary>
    public enum RESPONSE_CODE
    {
        SUCCESS = 0
    }
    
    /// <summary>
    /// Either the caller's object or a PPIABFail, chosen by Parse from the response code.
    /// </summary>
    private PPIABValue mValue;
    private int mResponseCode;

    private const string cResponseCode = "response_code";
    private const string cValue = "value";

    public PPIABResponse()
    {
    }

    /// <summary>
    /// Expects an object with a numeric response_code and a value object. The caller passes an
    /// empty instance of the type it expects on success, and that instance is filled in place to
    /// become vValue. On a non-zero code it is left untouched and a new PPIABFail parses the value
    /// instead, so callers should check vResponseCode or vValue's type before casting.
    /// </summary>
    public void Parse(string pJsonStr, PPIABValue pPPIABValue)
    {
        JSONObject jsonObject = new JSONObject(pJsonStr);

        // The number is truncated to int, so 1.9 becomes 1. It must be read before the branch that
        // depends on it.
        mResponseCode = (int)jsonObject.GetField(cResponseCode).n;
        JSONObject valueObject = jsonObject.GetField(cValue);
        
        if (mResponseCode == (int) RESPONSE_CODE.SUCCESS)
        {
            mValue = pPPIABValue;
        }
        else
        {   // Exception
            mValue = new PPIABFail();
        }
        // Parsing runs only after the type is chosen, so a failure payload is read with
        // PPIABFail's field rules.
        mValue.Parse(valueObject);
    }

    public int vResponseCode
    {
        get { return mResponseCode; }
    }
    public PPIABValue vValue
    {
        get { return mValue; }
    }

}

/// <summary>
/// Base for the payload types. Each subclass reads its own fields from the value object.
/// </summary>
public abstract class PPIABValue
{
    public abstract void Parse(JSONObject pJsonObject);
}
//==========================================================================
//      Fail
//==========================================================================

public class PPIABFail : PPIABValue
{
    private string mResultCode;
    private string mResultMsg;
    private JSONObject mErrorParams;
    private int mRestoreCount;

    private const string cResultCode = "result_code";
    private const string cResultMsg = "result_msg";
    private const string cErrorParams = "error_params";
    private const string cPurchasedTime = "purchased_time";
    private const string cStoreProductId = "store_product_id";
    private const string cRestoreCount = "restore_count";

    public PPIABFail()
    {
    }

    public override void Parse(JSONObject pJsonObject)
    {
        // result_code, result_msg and error_params are read unconditionally. restore_count is
        // optional and stays 0 when absent.
        mResultCode = pJsonObject.GetField(cResultCode).s;

        mResultMsg = pJsonObject.GetField(cResultMsg).s;

        // Kept as a raw object. The two accessors below read its fields on every access, not at
        // parse time.
        mErrorParams = pJsonObject.GetField(cErrorParams);

        if (pJsonObject.HasField(cRestoreCount)) {
            mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
        }
    }
    public string aResultCode
    {
        get { return mResultCode; }
    }
    public string aResultMsg
    {
        get { return mResultMsg; }
    }

    public string aErrorParamsStoreProductId
    {
        get { return mErrorParams.GetField(cStoreProductId).s; }
    }
    /// <summary>
    /// purchased_time is a JSON number cast to int, so any fraction is dropped.
    /// </summary>
    public int aErrorParamsPurchasedTime
    {
        get { return (int)mErrorParams.GetField(cPurchasedTime).n; }
    }
    
    public int aRestoreCount
    {
        get { return mRestoreCount; }
    }
}


//==========================================================================
//      Purchase
//==========================================================================

public class PPIABPurchase : PPIABValue
{
    private string mStoreProductId;
    private int mPurchasedTime;
    private bool mIsAlreadyPurchased;
    private string mDeveloperPayLoad;
    private string mUserPayLoad;
    private string mPayId;
    private int mRestoreCount;

    private string mPurchaseToken;
    private string mTransactionId;
    private string mStoreProductType;
    private string mTransactionType;

    private const string cStoreProductId = "store_product_id";
    private const string cPurchasedTime = "purchased_time";
    private const string cIsAlreadyPurchased = "is_already_purchased";
    private const string cDeveloperPayLoad = "developer_payload"; ///< 인앱 결제 요청시 requestPurchase하면서 넘겨줬던 임의의 문자열
    private const string cUserPayLoad = "user_payload";
    private const string cPayId = "pay_id";  ///< 인앱 결제 상점측에 발생시킨 Order Id
    private const string cRestoreCount = "restore_count";
    private const string cPurchaseToken = "purchase_token";
    private const string cTransactionId = "transaction_id";
    private const string cStoreProductType = "store_product_type";  ///< 인앱 결제 상품의 타입 (CONSUMABLE(소모품), EXPENDABLE(소비성)).
    private const string cTransactionType = "transaction_type";

    public PPIABPurchase()
    {
    }

    /// <summary>
    /// store_product_id, purchased_time, is_already_purchased, developer_payload, user_payload,
    /// transaction_id and store_product_type are read unconditionally. pay_id, restore_count,
    /// purchase_token and transaction_type are read only when present, leaving null or 0 otherwise.
    /// </summary>
    public override void Parse(JSONObject pJsonObject)
    {
        mStoreProductId = pJsonObject.GetField(cStoreProductId).s;

        mPurchasedTime = (int)pJsonObject.GetField(cPurchasedTime).n;

        mIsAlreadyPurchased = pJsonObject.GetField(cIsAlreadyPurchased).b;

        mDeveloperPayLoad = pJsonObject.GetField(cDeveloperPayLoad).s;

        mUserPayLoad = pJsonObject.GetField(cUserPayLoad).s;

        if (pJsonObject.HasField(cPayId))
        {
            mPayId = pJsonObject.GetField(cPayId).s;
        }

        if (pJsonObject.HasField(cRestoreCount)) {
            mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
        }

        if (pJsonObject.HasField(cPurchaseToken)) {
            mPurchaseToken = pJsonObject.GetField(cPurchaseToken).s;
        }

        mTransactionId = pJsonObject.GetField(cTransactionId).s;

        mStoreProductType = pJsonObject.GetField(cStoreProductType).s;

        if (pJsonObject.HasField(cTransactionType))
        {
            mTransactionType = pJsonObject.GetField(cTransactionType).s;
        }
    }

    /// <summary>
    /// Reuses the same key constants so field names match the incoming purchase, and adds a
    /// purchase_type taken from the caller. Optional fields that were absent from the parsed JSON
    /// are passed as null.
    /// </summary>
    public JSONObject MakeReceipt(string pPurchaseType)
    {
        JSONObject jsonObj = new JSONObject();
        jsonObj.AddField(cTransactionId, aTransactionId);
        jsonObj.AddField(cDeveloperPayLoad, aDeveloperPayLoad);
        jsonObj.AddField(cPurchaseToken, aPurchaseToken);
        jsonObj.AddField(cPayId, aPayId);
        jsonObj.AddField(cStoreProductId, aStoreProductId);
        jsonObj.AddField("purchase_type", pPurchaseType);
        return jsonObj;
    }

    public string aStoreProductId
    {
        get { return mStoreProductId; }
    }
    public int aPurchasedTime
    {
        get { return mPurchasedTime; }
    }
    public bool aIsAlreadyPurchased
    {
        get { return mIsAlreadyPurchased; }
    }
    public string aDeveloperPayLoad
    {
        get { return mDeveloperPayLoad; }
    }
    public string aUserPayLoad
    {
        get { return mUserPayLoad; }
    }
    public string aPayId
    {
        get { return mPayId; }
    }
    public int aRestoreCount
    {
        get { return mRestoreCount; }
    }

    public string aPurchaseToken
    {
        get { return mPurchaseToken; }
    }
    public string aTransactionId
    {
        get { return mTransactionId; }
    }
    public string aStoreProductType
    {
        get { return mStoreProductType; }
    }
    public string aTransactionType
    {
        get { return mTransactionType; }
    }
}

//==========================================================================
//      RestoreComplete
//==========================================================================
public class PPIABRestoreComplete : PPIABValue
{
    private const string cRestoreCount = "restore_count";
    private int mRestoreCount;

    public PPIABRestoreComplete()
    {
    }

    public override void Parse(JSONObject pJsonObject)
    {
        // Unlike in the other payloads, restore_count is read unconditionally here.
        mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
    }

    public int aRestoreCount
    {
        get { return mRestoreCount; }
    }
}

//==========================================================================
//      Un Finished Purchase
//==========================================================================
public class PPIABUnfinishedPurchase : PPIABValue
{
    /// <summary>
    /// Created once in the constructor, so each Parse call appends to it, and parsing twice into
    /// one instance accumulates entries.
    /// </summary>
    private List<PPIABPurchase> mList;
    public PPIABUnfinishedPurchase()
    {
        mList = new List<PPIABPurchase>();
    }

    public override void Parse(JSONObject pJsonObject)
    {
        // Here the value is a JSON array, and each element is parsed as a separate PPIABPurchase
        // in array order.
        List<JSONObject> purchaseList = pJsonObject.list;        
        foreach (JSONObject jInfo in purchaseList)
        {
            PPIABPurchase info = new PPIABPurchase();
            info.Parse(jInfo);
            mList.Add(info);
        }
    }
    public List<PPIABPurchase> aList
    {
        // Returns the live list, so changes made by the caller affect this object.
        get { return mList; }
    }
}
