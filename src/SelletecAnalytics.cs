using System.Collections.Generic;
using UnityEngine.Analytics;

public class SelletecAnalytics
{
    GameData _gameData;

    public SelletecAnalytics(GameData pGameData)
    {
        _gameData = pGameData;
    }

    public void SendLevelStartEvent(int pLevel)
    {
        SendEvent("level_start", "level", pLevel);
    }

    public void ViewAdEvent(RestartManager.CommunicationProduct pProduct)
    {
        SendEvent("view_ad", "product", pProduct.ToString());
    }

    public void SendPhotoEvent()
    {
        SendEvent("photo", null, null);
    }

    public void SendRatedEvent()
    {
        SendEvent("rated", null, null);
    }

    void SendEvent(string pName, string pKey, object pValue)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (pKey != null)
        {
            data.Add(pKey, pValue);
        }
        data.Add("payment_model", _gameData.ApplicationData.GetPaymentModel().ToString());
        Analytics.CustomEvent(pName, data);
    }
}
