/*
 * Text share view filled from a server share notice. It shows the message and its reward amount
 * and forwards the text to QQ or WeChat through ShareLogic.ShareText. A MOMO share calls the
 * platform method directly and disables its button until ShareLogic's result callback enables it
 * again.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ShareTextControl : MonoBehaviour
{
    [SerializeField]
    private Text m_Content;

    [SerializeField]
    private Text m_RewardCount;

    [SerializeField]
    private RenderTexture m_Texture;

    [SerializeField]
    public Button m_MOMOBtn;
    private string m_PhotoFilePath = string.Empty;

    public void InitTextContent(string showText, string rewardInfo)
    {
        m_Content.text = showText;
        m_RewardCount.text = GetRewardCount(rewardInfo);
    }

    public void OnClickShareToMoMoBtn()
    {
        // Disabled before the user type check. For non-normal users it is enabled again only by
        // ShareLogic.OnGetShareResultCallBack.
        m_MOMOBtn.interactable = false;
        if (LoginLogic.loginLogic.MMUseData.UserType == EMMUserType.NormalUser)
        {
            PCommonLogic.CallPlatformMethod("shareFeedByApi", new string[] { m_Content.text, m_PhotoFilePath });
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(string.Empty, false);
        }
    }

    public void OnClickShareToQQBtn()
    {
        byte platformType = (byte)SharePlatform.QQ;
        ShareText(platformType);
    }

    public void OnClickShareToWeChatBtn()
    {
        byte platformType = (byte)SharePlatform.WeChat;
        ShareText(platformType);
    }

    void ShareText(byte platformType)
    {
        ShareLogic.Instance.ShareText(m_PhotoFilePath, m_Content.text, platformType.ToString());
    }

    /// <summary>
    /// Returns the second comma-separated field with a plus sign, so "3,50" gives "+50". The input
    /// needs at least two fields, or the index 1 lookup throws.
    /// </summary>
    private string GetRewardCount(string rewardInfo)
    {
        string[] itmes = rewardInfo.Split(',');
        return "+" + itmes[1];
    }

}
