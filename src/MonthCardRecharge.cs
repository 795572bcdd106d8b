/*
 * Turns payment outcomes into a call to MonthCardView.NotedRechageResult, which unlocks any buy
 * button that is waiting on a purchase. The platform callback arrives as a JSON string. An iOS
 * payment failure arrives as an event that is heard only while this component is enabled.
 */
using System;
using System.Collections;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MonthCardRecharge : MonoBehaviour
{
    [SerializeField]
    private MonthCardView m_MonthCardView;

    public void OnPayCallback(string result)
    {
        GlobalFunc.Log(result);
        object tmpResult = MiniJSON.jsonDecode(result);
        Hashtable response = null;
        if (tmpResult is Hashtable)
        {
            response = tmpResult as Hashtable;
        }
        // Anything that does not decode to a Hashtable with a result key is ignored.
        if (response != null && response.ContainsKey("result"))
        {
            if (PCommonLogic.PlatformID == EPID.Y2)
            {
                m_MonthCardView.NotedRechageResult(0);
            }
            else
            {
                int tmpRet = 0;
                // A result that does not parse as an integer is dropped, and the view is not
                // notified.
                if (Int32.TryParse(response["result"].ToString(), out tmpRet))
                {
                    m_MonthCardView.NotedRechageResult(tmpRet);
                }
            }
        }
    }

    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_Pay_IOSPayFailed", OnHandleIOSPayFailed);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Pay_IOSPayFailed", OnHandleIOSPayFailed);
    }

    private void OnHandleIOSPayFailed()
    {
        m_MonthCardView.NotedRechageResult(0);
    }
}
