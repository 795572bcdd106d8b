/*
 * Backs the wedding-room creation panel. PrepareToShow resets to the first scene, hooks the
 * page-scroll callbacks, clears the password and picks the required-item hint from married status.
 * The scroll callbacks only handle wrapping past the first or last scene. OnCreateWeddingRoom may
 * ask for confirmation when the player holds a particular item, and then OnClickOk checks the
 * password and sends the scene-creation request.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

//~2个场景
public class WeddingRoomCreateControl : MonoBehaviour
{
    [SerializeField]
    private InputField m_RoomPassWord;

    [SerializeField]
    private Text m_TxtItemsNeed;          //结婚需要消耗的道具

    [SerializeField]
    private PageScrollRect m_SceneScroll;

    //场景列表
    [SerializeField]
    private GameObject[] m_SceneList;     //场景列表 城堡  教堂

    //一部分数据
    private int m_CurRoomIndex;
    /// <summary>
    /// Cached from the scene list length in PrepareToShow, so the page callbacks do nothing useful
    /// before that call.
    /// </summary>
    private int m_TotalRoomNum;

    public void PrepareToShow()
    {
        m_CurRoomIndex = 0;

        m_TotalRoomNum = m_SceneList.Length;

        // m_CurRoomIndex changes only inside these two callbacks, and only at either end of the
        // list.
        m_SceneScroll.OnGoPrePageAction = OnGOPreScenePage;
        m_SceneScroll.OnGoNextPageAction = OnGONextScenePage;

        RefreshSceneUI(m_CurRoomIndex);

        m_RoomPassWord.text = string.Empty;
        m_RoomPassWord.placeholder.GetComponent<Text>().text = SystemTips.GetTipsContent("ScenePasswordTip");

        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsMarried)
            m_TxtItemsNeed.text = SystemTips.GetTipsContent("WeddingRoom_NeedAnniversaryring");
        else
            m_TxtItemsNeed.text = SystemTips.GetTipsContent("WeddingRoom_NeedHearring");
            
        this.gameObject.SetActive(true);
    }

    public void OnGOPreScenePage()
    {
        // Example with 2 scenes: going back from index 0 jumps to 1, and any other index leaves
        // the state unchanged; a single scene never wraps.
        if (m_TotalRoomNum > 1
            && m_CurRoomIndex == 0)//第一个--->转到最后一个
        {
            m_CurRoomIndex = m_TotalRoomNum - 1;
            RefreshSceneUI(m_CurRoomIndex);
        }
    }

    public void OnGONextScenePage()
    {
        // With 2 scenes, going forward from index 1 resets to 0.
        if (m_TotalRoomNum > 1
            && m_CurRoomIndex == m_TotalRoomNum - 1)//最后一个--->转到第一个
        {
            m_CurRoomIndex = 0;
            RefreshSceneUI(m_CurRoomIndex);
        }
    }

    private void RefreshSceneUI(int curRoomIndex)
    {
        // Exactly the scene at curRoomIndex stays active; an index outside the array hides every
        // scene.
        for (int i = 0; i < m_SceneList.Length; i++)
        {
            if (i == curRoomIndex)
            {
                m_SceneList[i].gameObject.SetActive(true);
            }
            else
            {
                m_SceneList[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnCancelCreateWeddingRoom()
    {
        this.gameObject.SetActive(false);
    }

    public void OnCreateWeddingRoom()
    {
        //没有婚礼戒指就开启一个婚礼
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsMarried)
        {
            // The panel is hidden before the yes/no box appears, and OnClickOk is passed as the
            // box's callback; without the item the request goes out at once.
            if (ItemBagLogic.Instance.GetItem(ServerSetting.CoupleSetting.createWeddingCeremonyItemId) != null)
            {
                this.gameObject.SetActive(false);
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wedding_CreateWeddingCeremonyItem")), OnClickOk);
            }
            else
                OnClickOk();
        }
        else//有了婚礼戒指就弹出提示：已经拥有婚礼，是否继续创建婚礼？
        {
            // Unmarried players get the same check, but against the wedding-scene item id.
            if (ItemBagLogic.Instance.GetItem(ServerSetting.CoupleSetting.createWeddingSceneItemId) != null)
            {
                this.gameObject.SetActive(false);
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Wedding_CreateExistItem")), OnClickOk);
            }
            else
                OnClickOk();
        }
    }

    public void OnWeddingRoomTypeChanged()
    {

    }

    private void OnClickOk()
    {
        // An empty password creates an open room; otherwise the text must pass GlobalFunc.IsNumStr
        // and be at most six characters, so a seven-character string that passes gets the too-long
        // tip and one that fails gets the invalid tip.
        if (m_RoomPassWord.text.Length == 0)
        {
            // The room name always comes from the same tip key and the scene type is always
            // WeddingScene; the scroller's current index is not part of the request.
            SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.WeddingScene, SystemTips.GetTipsContent("WeddingRoom_Church"), m_RoomPassWord.text);
        }
        else
        {
            if (GlobalFunc.IsNumStr(m_RoomPassWord.text))
            {
                if (m_RoomPassWord.text.Length <= 6)
                {
                    SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.WeddingScene, SystemTips.GetTipsContent("WeddingRoom_Church"), m_RoomPassWord.text);
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong")));
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdInvalid")));
            }
        }
    }
}
