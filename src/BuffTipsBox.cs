/*
 * Shows a dialog that confirms the chosen sign-in mood and the buff it grants. RefreshUI fills the
 * title, mood and buff texts from tip templates, then starts a coroutine that loads the mood's
 * icon from the "biaoqing" atlas. The OK button may send a behaviour report once per role, then
 * hides the box and triggers the guide step for closing sign-in. The loaded atlas is kept so that
 * OnDestroy can release it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class BuffTipsBox : MonoBehaviour
{
    [SerializeField]
    private Image m_MoodImg;
    [SerializeField]
    private Text m_MoodTxt;
    [SerializeField]
    private Text m_BuffTxt;
    [SerializeField]
    private RectTransform m_BtnOk;
    [SerializeField]
    private Text m_Title;

    /// <summary>
    /// Set only after LoadIcon has seen the atlas become ready, so it stays null while the load is
    /// still pending.
    /// </summary>
    private AtlasLoader m_atlasLoader = null;
    private SignInMoodStaticData m_SignInMoodStaticData = null;

    public RectTransform BtnOK
    {
        get
        {
            return m_BtnOk;
        }
    }

    void OnDestroy()
    {
        // If the box is destroyed before the atlas finishes loading, the field is still null and
        // nothing is released here.
        if (m_atlasLoader != null) m_atlasLoader.ReleaseAtlas();
    }

    public void RefreshUI(SignInMoodStaticData data, string buffStr)
	{
        // Stored for LoadIcon, which reads Icon from it only after the atlas is ready, possibly
        // several frames later.
        m_SignInMoodStaticData = data;
        m_Title.text = SystemTips.GetTipsContent("TipsBox_SystemTipsTitle");
        m_MoodTxt.text = SystemTips.GetTipsContent("SignIn_SelectMoodTxt", new string[]{data.Name});
        m_BuffTxt.text = SystemTips.GetTipsContent("SignIn_BuffDesc", new string[]{buffStr});
        StartCoroutine(LoadIcon());
    }


    public void OnClickOKBtn()
    {
        // The key is the role id followed by "ClickKnow", so the report goes out at most once per
        // role on this device; the stored value only marks the key as present.
        if(SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
           && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickKnow"))
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 10;
            GlobalFunc.SendPlayerBehavious(req);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickKnow", 10);
        }
        SetViewVisible(false);
        GuideData.Instance.Trigger(EGuideStep.SignIn_SignInClose);
    }


    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    IEnumerator LoadIcon()
    {
        AtlasLoader loader = AtlasLoader.LoadAtlas("biaoqing");
        // Yields one frame per check until the atlas reports ready.
        while (!loader.AssetReady)
        {
            yield return null;
        }
        if (loader != null)
        {
            m_atlasLoader = loader;
            Sprite titleSpr = loader.GetSprite(m_SignInMoodStaticData.Icon);
            if (titleSpr != null)
            {
                m_MoodImg.sprite = titleSpr;
            }
            else
            {
                GlobalFunc.LogError("have not find the atlas:" + m_SignInMoodStaticData.Icon + " from biaoqing.ats");
            }
        }
    }
}
