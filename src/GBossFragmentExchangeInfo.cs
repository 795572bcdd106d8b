/*
 * Shows a scrolling list of guild boss fragment exchange entries, one for each entry in the
 * logic's exchange configuration, with a count stored on each. ShowView builds or reuses a cached
 * data object for each config key, sets its count from the server record, then passes the list to
 * the scroll view and activates the object. While enabled, a successful exchange response lowers
 * the cached count for its id, and a failed one shows an error tips box.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;

public class GBossFragmentExchangeInfo : MonoBehaviour
{
    [SerializeField]
    private ScrollListView scrollListView;

    /// <summary>
    /// Kept across ShowView calls, so the objects passed to the list are the same ones the exchange
    /// response later decrements.
    /// </summary>
    private Dictionary<int, BossExchangeUIData> uiDataDic = new Dictionary<int, BossExchangeUIData>();

    private void OnEnable()
    {
        // The listener is active only while the object is enabled, and OnDisable removes the same
        // handler.
        EventManager.AddL2UEventListener<GuildBossPlayeExchangeRsp>("L2U_GuildBossPlayeExchangeRsp", OnHandleGuildBossPlayeExchangeRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayeExchangeRsp>("L2U_GuildBossPlayeExchangeRsp", OnHandleGuildBossPlayeExchangeRsp);
    }

    private void OnHandleGuildBossPlayeExchangeRsp(GuildBossPlayeExchangeRsp rsp)
    {
        if (rsp.ErrorCode != Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.ErrorCode.ToString()), string.Empty, null, false), null, false);
        }
        else if (this.uiDataDic.ContainsKey(rsp.Id))
        {
            this.uiDataDic[rsp.Id].leftTimes--;
        }
    }

    public void ShowView(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        List<object> dataList = new List<object>();
        using (Dictionary<int, GuildBossFragmentExchangedConf>.Enumerator enumerator = GuildBossLogic.Instance.FragmentExchangedConfDic.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                BossExchangeUIData uidata;
                var pair = enumerator.Current;
                if (this.uiDataDic.ContainsKey(pair.Key))
                {
                    uidata = this.uiDataDic[pair.Key];
                }
                else
                {
                    uidata = new BossExchangeUIData();
                    uidata.conf = pair.Value;
                    this.uiDataDic[pair.Key] = uidata;
                }
                // A null record or a missing key resets the count to 0, so a cached value of 2 for
                // key 3 becomes 0 if key 3 is absent.
                if ((rsp.ExchangeRewardRecord != null) && rsp.ExchangeRewardRecord.ContainsKey(pair.Key))
                {
                    uidata.leftTimes = rsp.ExchangeRewardRecord[pair.Key];
                }
                else
                {
                    uidata.leftTimes = 0;
                }
                dataList.Add(uidata);
            }
        }
        this.scrollListView.RefreshData(dataList);
        base.gameObject.SetActive(true);
    }

    public void HideView()
    {
        // Deactivating the object also fires OnDisable, which stops listening for exchange
        // responses.
        base.gameObject.SetActive(false);
    }
}
