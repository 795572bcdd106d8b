/*
 * Queues announcement tips by type and scrolls Normal tips across a banner, one at a time, with
 * each tip's sender and receiver names. Push stores a tip and its name pair in two parallel
 * per-type queues. While m_Processing is set, Update hands the front Normal tip to ShowNormalTip
 * when the slot is free and none of the listed windows is open. ShowNormalTip starts the scroll
 * and the particle effect, and HideNormal frees the slot again. Clicking the banner dims it for a
 * few seconds, and CanShow decides whether new tips are accepted at all.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoveTipsControl : MonoBehaviour
{
    [SerializeField]
    private Text m_NormalText;
    [SerializeField]
    private Text m_EmergencyText;
    [SerializeField]
    private float m_NormalSpeed;
    /// <summary>
    /// Added to the text width to form the scroll length in ShowNormalTip; that length divided by
    /// m_NormalSpeed gives the scroll duration.
    /// </summary>
    [SerializeField]
    private float m_NormalShowLength;
    [SerializeField]
    private float m_EmergencyShowTime;
    [SerializeField]
    private GameObject m_Background;
    [SerializeField]
    private GameObject m_Button;
    [SerializeField]
    private Transform m_Effect;

	// 添加表白人和被表白人昵称
	[SerializeField]
	private Text m_Sender;
	[SerializeField]
	private Text m_Receiver;

    private readonly Dictionary<EAnnounceType, List<string>> m_TipsDic
        = new Dictionary<EAnnounceType, List<string>>();
    // Sender and receiver for each queued tip, in the same order as m_TipsDic.
    private readonly Dictionary<EAnnounceType, List<string[]>> m_NamesDic
        = new Dictionary<EAnnounceType, List<string[]>>();
    /// <summary>
    /// Set only during the four-argument Push, so a direct call to the two-argument Push queues a
    /// null pair.
    /// </summary>
    private string[] m_PushNames;
    /// <summary>
    /// True while tips may be queued; Update clears it once every per-type list is empty.
    /// </summary>
    private bool m_Processing;
    /// <summary>
    /// False while a Normal tip is scrolling; HideNormal sets it back, and SetEffect reads it to
    /// decide whether the button returns.
    /// </summary>
    private bool m_ReadyToShowNormal;
    private bool m_ReadyToShowEmergency;
	private bool m_ReadyToShowWaitRoomHasten;
    private float m_BGAlpha = 1.0f;
    private float m_TextAlPha = 1.0f;
    private float m_ChangeTime = 4f; //恢复半透明效果时间
    bool m_StartChange = false;
    float m_CountDownTime = 0.0f;
    public Camera UiCamera
    {
        get;
        set;
    }

    #region 表白界面屏蔽相关操作
    /// <summary>
    /// Hides the playing tip at once and frees the slot; queued tips stay and can start on a later
    /// Update.
    /// </summary>
    public void HideCurTips()
    {
        HideNormal();
    }
    #endregion

    /// <summary>
    /// Resetting m_PushNames to null afterwards keeps a later two-argument Push from reusing these
    /// names.
    /// </summary>
    public void Push(EAnnounceType type, string tip, string sender, string receiver)
    {
        // The names are kept with the tip and shown when that tip plays.
        m_PushNames = new string[] { sender, receiver };
        Push(type,tip);
        m_PushNames = null;
    } 
    //常规接口
    public void Push(EAnnounceType type, string tip)
    {
        // Rejected tips are dropped rather than queued, so tips pushed during a ban or in a
        // blocked location never play.
        if (!CanShow())
        {
            return;
        }
		if (m_TipsDic.ContainsKey(type))
		{
			if (m_TipsDic[type] != null)
			{
	            m_TipsDic[type].Add(tip);
			}
			else
			{
				m_TipsDic[type] = new List<string>{tip};
			}
		}
		else
		{
            m_TipsDic.Add(type, new List<string> { tip });
		}
        List<string[]> names;
        // The name list is rebuilt when the tip list has just gone from empty to one entry, so
        // pairs left behind by ClearAllTips or ClearTips cannot attach to the new tip.
        if (!m_NamesDic.TryGetValue(type, out names) || m_TipsDic[type].Count == 1)
        {
            names = new List<string[]>();
            m_NamesDic[type] = names;
        }
        // A null pair is appended too, keeping the name list index-aligned with the tip list.
        names.Add(m_PushNames);
        m_Processing = true;
    }

    public void ChangeRenderModeToOverlay()
    {
        Canvas canvas = transform.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.worldCamera = UIManager.GetUICamera();
        var rtf = transform.GetComponent<RectTransform>();
        // (480, 270) is half of the 960 by 540 size set on the next line.
        rtf.anchoredPosition3D = new Vector3(480, 270, 0);
        rtf.sizeDelta = new Vector2(960, 540);
    }

    public void ResetRenderMode()
    {
        Canvas canvas = transform.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        // Uses whatever the UiCamera property holds at this moment.
        canvas.worldCamera = UiCamera;
        var rtf = transform.GetComponent<RectTransform>();
        rtf.anchoredPosition3D = new Vector3(0, 0, 0);
        rtf.sizeDelta = new Vector2(960, 540);
    }

    public void OnClick()
    {
        SetEffect(true);
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Only the tip lists are emptied; each name list is rebuilt by the next Push of its type.
    /// </summary>
    public void ClearAllTips()
    {
        m_TipsDic.Clear();
        m_Processing = false;
    }

    public void ClearTips(EAnnounceType type)
    {
        if (m_TipsDic.ContainsKey(type) &&
            m_TipsDic[type] != null)
        {
            m_TipsDic[type].Clear();
        }
    }

    List<int> m_BanList = new List<int>();
    /// <summary>
    /// Ban types are stored as ints and added only once; any single entry makes CanShow return
    /// false.
    /// </summary>
    public void AddBan(EGreetingBanType type)
    {
        if(!m_BanList.Contains((int)type))
        {
            m_BanList.Add((int)type);
        }
    }

    public void RemoveBan(EGreetingBanType type)
    {
        if(m_BanList.Contains((int)type))
        {
            m_BanList.Remove((int)type);
        }
    }

    public void ClearBan()
    {
        m_BanList.Clear();
    }

    /// <summary>
    /// Checks active bans first, then the guild boss and wedding locations, then level: with an
    /// opening level of 20, a level-19 player gets false.
    /// </summary>
    public bool CanShow()
    {
        if (m_BanList.Count > 0)
        {
            return false;
        }
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSLOBBY || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGHALL || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM ||
            GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGSCENE)
        {
            return false;
        }
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level < ServerSetting.LoverDateSetting.greetingEffectOpenLevel)
        {
            return false;
        }
        return true;
    }

    private void Awake()
    {
        // Keeps the banner across scene loads, so queued tips carry over.
        DontDestroyOnLoad(this);
        m_Processing = false;
        m_ReadyToShowNormal = true;
        m_ReadyToShowEmergency = true;
        m_ReadyToShowWaitRoomHasten = true;
        var canvas = transform.GetComponent<Canvas>();
        canvas.sortingOrder = 80;
        canvas.worldCamera = UIManager.GetUICamera();
    }

    private void Update()
    {
        //播放表白文字逻辑
        if(m_Processing)
        {
            // Non-empty lists of any type keep processing on, but only Normal tips are ever shown
            // here.
            var hasTips = false;
            var keys = new List<EAnnounceType>(m_TipsDic.Keys);
            for (var i = 0; i < keys.Count; i++)
            {
                var list = m_TipsDic[keys[i]];
                if (list.Count > 0)
                {
                    hasTips = true;
                }
            }
            if (!hasTips)
            {
                m_Processing = false;
                return;
            }
			// A tip starts only when none is scrolling and none of these windows is open;
			// otherwise it waits for a later frame.
			if (m_ReadyToShowNormal && !UIManager.uimanager.IsUIShowing(EWndID.UI_KTVMode) && !UIManager.uimanager.IsUIShowing(EWndID.UI_NoviceTeach) && !UIManager.uimanager.IsUIShowing(EWndID.UI_Summarize) && !UIManager.uimanager.IsUIShowing(EWndID.UI_AuditionMode) && !UIManager.uimanager.IsUIShowing(EWndID.UI_BubbleMode))
            {
                ShowNormalTip();
            }
        }

		// While this key exists, the banner is hidden on every frame in which the wait room window
		// is closed or the player is elsewhere.
		if (m_TipsDic.ContainsKey(EAnnounceType.WaitRoomHasten))
		{
			if (!UIManager.uimanager.IsUIShowing(EWndID.UI_WaitRoom) || GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCEWAITROOM )
			{
				m_NormalText.transform.parent.gameObject.SetActive(false);
				m_Background.gameObject.SetActive(false);
			}
		}
        //主界面表白界面半透明倒计时恢复过程
        if(m_StartChange)
        {
            m_CountDownTime += Time.deltaTime;
            // With m_ChangeTime at 4, the dimmed banner returns to full opacity four seconds after
            // the click.
            if (m_CountDownTime >= m_ChangeTime)
            {
                SetEffect(false);
            }
        }
    }

    /// <summary>
    /// Dims the banner (0.2 background, 0.6 text) or restores full alpha, and restarts the
    /// countdown either way.
    /// </summary>
    void SetEffect(bool isShow)
    {
        m_CountDownTime = 0;
        if (isShow)
        {
            m_StartChange = true;
            m_BGAlpha = 0.2f;
            m_TextAlPha = 0.6f;
            m_Button.SetActive(false);
        }
        else
        {
            m_BGAlpha = 1.0f;
            m_TextAlPha = 1.0f;
            m_StartChange = false;
            m_Button.SetActive(!m_ReadyToShowNormal);
        }
        SetAlpha();
    }

    void SetAlpha()
    {
        // Applies the stored alphas through each CanvasRenderer; ShowNormalTip calls this too, so
        // a new tip keeps any current dimming.
        var background = m_Background.GetComponent<CanvasRenderer>();
        if (background != null)
        {
            background.SetAlpha(m_BGAlpha);
        }
        background = m_NormalText.GetComponent<CanvasRenderer>();
        if (background != null)
        {
            background.SetAlpha(m_TextAlPha);
        }
        background = m_EmergencyText.GetComponent<CanvasRenderer>();
        if (background != null)
        {
            background.SetAlpha(m_TextAlPha);
        }
    }

    #region Normal Tip
    private void ShowNormalTip()
    {
        if (m_TipsDic.ContainsKey(EAnnounceType.Normal))
        {
            var list = m_TipsDic[EAnnounceType.Normal];
            if (list != null && list.Count > 0)
            {
                m_Background.gameObject.SetActive(true);
                m_ReadyToShowNormal = false;
                var content = list[0];
                m_NormalText.text = content;
                list.RemoveAt(0);
                List<string[]> names;
                if (m_NamesDic.TryGetValue(EAnnounceType.Normal, out names) && names.Count > 0)
                {
                    var pair = names[0];
                    names.RemoveAt(0);
                    // A null pair, from the two-argument Push, leaves the previous names on
                    // screen.
                    if (pair != null)
                    {
                        m_Sender.text = pair[0];
                        m_Receiver.text = pair[1];
                    }
                }
                // With m_NormalShowLength 600 and a 199-wide text, length is 800, so the text
                // moves from x 400 to x -400 and takes 4 s at speed 200.
                var length = m_NormalShowLength + m_NormalText.preferredWidth + 1;
                m_NormalText.rectTransform.anchoredPosition3D = new Vector3(length / 2, 0, 0);
                m_NormalText.rectTransform.sizeDelta = new Vector2(m_NormalText.preferredWidth + 1, m_NormalText.rectTransform.sizeDelta.y);
                m_Button.SetActive(true);
                m_NormalText.transform.parent.gameObject.SetActive(true);
                var tipItem = m_NormalText.GetComponent<TipItem>();
                // HideNormal is passed in here; it is the method that frees the slot for the next
                // tip.
                tipItem.StartMove(m_NormalText.rectTransform.anchoredPosition3D, new Vector3(-length / 2, 0, 0), true, length / m_NormalSpeed, HideNormal, false);
                SetAlpha();
                PlayEffect();
            }
        }
    }

    void PlayEffect()
    {
        // A missing setting or a zero duration hides the effect. Otherwise the particles restart
        // and HideEffect runs after the duration converted from milliseconds, so 2500 ms gives 2.5
        // s.
        if (ServerSetting.LoverDateSetting == null || ServerSetting.LoverDateSetting.greetingEffectDurationMS == 0)
        {
            m_Effect.gameObject.SetActive(false);
            return;
        }
        m_Effect.gameObject.SetActive(true);
        ParticleSystem[] particles = m_Effect.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Play();
        }
        Invoke("HideEffect", ServerSetting.LoverDateSetting.greetingEffectDurationMS / 1000f);
    }

    void HideEffect()
    {
        m_Effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the banner, button and effect and frees the slot. The queue is untouched, so Update
    /// starts the next Normal tip once its conditions hold.
    /// </summary>
    private void HideNormal()
    {
        m_NormalText.transform.parent.gameObject.SetActive(false);
        m_ReadyToShowNormal = true;
        m_Background.gameObject.SetActive(false);
        m_Button.SetActive(false);
        m_Effect.gameObject.SetActive(false);
    }
    #endregion

}
