/*
 * Shows a tutorial guide overlay: four panels and a background whose material receives the bounds
 * of a hole around a target, a pulsing marker on a clickable target, and an optional countdown
 * that advances the guide step. ShowUI takes position data for the current step's guide bodies,
 * copies it into them, picks the force and clickable bodies, starts the countdown from the first
 * body, and refreshes one pooled body UI per body. Update polls the countdown, and expiry or a
 * click on the blocking background calls CountdownOver, which triggers the next step. AttachTo
 * stretches the overlay over a new parent, and Free returns it to the common UI root hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class CommonGuide : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private GuideBodyUI m_GuideBodyUIPrefab = null;
    [SerializeField]
    private Image m_Bg = null;
    [SerializeField]
    private RectTransform m_Left = null;
    [SerializeField]
    private RectTransform m_Right = null;
    [SerializeField]
    private RectTransform m_Top = null;
    [SerializeField]
    private RectTransform m_Bottom = null;
    [SerializeField]
    private RectTransform m_ClickableImg = null;
    [SerializeField]
    private RectTransform m_BlockingBg = null;

    private bool m_IsCountdowning = false;
    /// <summary>
    /// Seconds, compared with Time.time elapsed since m_StartTime.
    /// </summary>
    private int m_CountdownTime;
    private float m_StartTime;

    /// <summary>
    /// The setter keeps the blocking background active exactly while a countdown runs.
    /// </summary>
    private bool IsCountdowning
    {
        get { return m_IsCountdowning; }
        set
        {
            m_IsCountdowning = value;
            m_BlockingBg.gameObject.SetActive(m_IsCountdowning);
        }
    }

    private List<GuideBodyUI> m_GuideBodyUIs = new List<GuideBodyUI>();

    /// <summary>
    /// Caches transforms, keeps the overlay alive across scene loads and starts it hidden until
    /// ShowUI activates it.
    /// </summary>
    private void Awake()
    {
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();
        // m_HasEnabled lets OnDisable remove the listener only after OnEnable has added it.
        m_HasEnabled = false;
        DontDestroyOnLoad(this);

        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        m_HasEnabled = true;
        EventManager.AddU2UEventListener("U2U_GuideStopCountdown", OnStopCountdown);
    }

    private void OnDisable()
    {
        if (m_HasEnabled)
        {
            EventManager.RemoveU2UEventListener("U2U_GuideStopCountdown", OnStopCountdown);
        }
        // Disabling the overlay also ends any running countdown and hides the blocking background.
        OnStopCountdown();
    }

    private void Update()
    {
        if (IsCountdowning)
        {
			// Example: CountdownTime 5 with m_StartTime 10.0 fires on the first frame where
			// Time.time exceeds 15.0.
			if (Time.time - m_StartTime > m_CountdownTime)
			{
				CountdownOver();
			}
        }
    }

    private void CountdownOver()
    {
        // Clearing the flag before triggering stops Update or a click from firing the same step
        // change twice.
        IsCountdowning = false;
        GuideData.Instance.Trigger(GuideData.Instance.GetNextStep(GuideData.Instance.CurrentStep));
    }

    private Transform m_Transform;
    private RectTransform m_RectTransform;
    private List<GuideBody> m_GuideBodys;
    private bool m_HasEnabled;

    /// <summary>
    /// Anchors 0..1 with zero offsets make the overlay fill its new parent; top draws it above its
    /// siblings.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        m_Transform.SetParent(parentTran);
        if (top) m_Transform.SetAsLastSibling();
        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;

        m_RectTransform.pivot = Vector2.one * 0.5f;
        m_RectTransform.anchorMax = Vector2.one;
        m_RectTransform.anchorMin = Vector2.zero;
        m_RectTransform.offsetMax = Vector2.zero;
        m_RectTransform.offsetMin = Vector2.zero;

        // Run on GameMain.maingame so the coroutine is not owned by this possibly inactive object.
        GameMain.maingame.StartCoroutine(SetSortingOrder());
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        // Data that is not a GuidePosData array skips the body refresh and only shows the overlay.
        GuidePosData[] posDatas = uiData as GuidePosData[];
        if (posDatas != null)
        {
            // posDatas is indexed in parallel with these bodies, so it needs at least as many
            // entries.
            m_GuideBodys = GuideData.Instance.GetGuideBodysByStep(GuideData.Instance.CurrentStep);
            // This step becomes forced when quest template 149 or 150 is in progress; the flag is
            // written onto the body itself.
            if (m_GuideBodys[0].Step == EGuideStep.Quest_ClickTaskMenu)
            {
                if (QuestLogic.Instance.GetStatusByTemplateId(149) == Protocols.AcceptedQuestStatus.InProgress
                    || QuestLogic.Instance.GetStatusByTemplateId(150) == Protocols.AcceptedQuestStatus.InProgress)
                {
                    m_GuideBodys[0].IsForce = true;
                }
            }
            GuideBody forceBody = null;
            GuideBody clickableBody = null;
            for (int i = 0; i < m_GuideBodys.Count; ++i)
            {
                m_GuideBodys[i].WorldPosition = posDatas[i].WorldPosition;
                m_GuideBodys[i].Rect = posDatas[i].Rect;
                // With several force or clickable bodies, the last one in the list is used.
                if (m_GuideBodys[i].IsForce)
                    forceBody = m_GuideBodys[i];
                if (m_GuideBodys[i].IsClickable)
                    clickableBody = m_GuideBodys[i];
            }

            if (forceBody == null)
            {
                HideFroceUI();
            }
            else
            {
                ShowForceUI(forceBody);
            }

            if (clickableBody == null)
            {
                HideClickableUI();
            }
            else
            {
                ShowClickableUI(clickableBody);
            }

            /// 取第一个body做倒计时
            IsCountdowning = m_GuideBodys[0].IsCountdown;
            m_CountdownTime = m_GuideBodys[0].CountdownTime;
            m_StartTime = Time.time;

            // The pool must hold a UI for every body before the refresh loop indexes it.
            CheckCreateGuideBodyUI();
            for (int i = 0; i < m_GuideBodys.Count; ++i )
            {
                m_GuideBodyUIs[i].RefreshUI(m_GuideBodys[i]);
            }
        }

        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the sorting override, moves back under the common UI root if needed, then hides.
    /// </summary>
    public void Free()
    {
        ClearSortingOrder();
        Transform tran = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != tran)
        {
            m_Transform.SetParent(tran);
        }
        HideUI();
    }

    /// <summary>
    /// A click on the blocking background skips the rest of the countdown.
    /// </summary>
    public void OnClickBlockingBg()
    {
        if (IsCountdowning)
        {
            CountdownOver();
        }
    }

    private void OnStopCountdown()
    {
        IsCountdowning = false;
    }

    /// <summary>
    /// Grows or trims the visible pool to match the body count. Example: 3 bodies and 1 UI activate
    /// that one and instantiate 2; 2 bodies and 4 UIs show the first two and hide the last two.
    /// </summary>
    private void CheckCreateGuideBodyUI()
    {
        if (m_GuideBodys.Count > m_GuideBodyUIs.Count)
        {
            for (int i = 0; i < m_GuideBodyUIs.Count; ++i)
            {
                m_GuideBodyUIs[i].gameObject.SetActive(true);
            }
            int count = (m_GuideBodys.Count - m_GuideBodyUIs.Count);
            for (int i = 0; i < count; ++i)
            {
                // New instances keep the prefab's active state and are parented to this overlay.
                GameObject go = UnityEngine.Object.Instantiate(m_GuideBodyUIPrefab.gameObject);
                go.transform.SetParent(this.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                m_GuideBodyUIs.Add(go.GetComponent<GuideBodyUI>());
            }
        }
		else
		{
			for(int i = 0; i < m_GuideBodyUIs.Count; ++i)
            {
				if(i < m_GuideBodys.Count)
				{
					m_GuideBodyUIs[i].gameObject.SetActive(true);
				}
				else
				{
					m_GuideBodyUIs[i].gameObject.SetActive(false);
				}
			}
		}
    }

    private void ClearSortingOrder()
    {
        Canvas cav = gameObject.GetComponent<Canvas>();
        if (cav != null)
        {
            cav.overrideSorting = false;
            cav.sortingOrder = 0;
        }
    }

    private IEnumerator SetSortingOrder()
    {
        // Waits one frame so the new parent from AttachTo is in place before canvases are read.
        yield return null;

        var cav = gameObject.GetComponent<Canvas>();
        if (cav != null && transform.parent != null)
        {
            // The result includes this object's own canvas, which is skipped; the order ends as
            // that of the last other canvas in the array.
            var parentCav = gameObject.GetComponentsInParent<Canvas>();
            for (int i = 0; i != parentCav.Length; ++i)
            {
                if (parentCav[i] != cav)
                {
                    cav.sortingOrder = parentCav[i].sortingOrder;
                }
            }
        }
    }

    /// <summary>
    /// Converts the target's world position and rect into this overlay's space and sizes four
    /// panels around the gap. Example: w=1000, h=600, target centred with rect 100x50 gives pos
    /// (500,300), left and right 450 wide, bottom and top 275 high.
    /// </summary>
    private void ShowForceUI(GuideBody body)
    {
        var rectRectTrans = m_RectTransform.rect;
        float w = rectRectTrans.width;
        float h = m_RectTransform.rect.height;

        m_Bg.gameObject.SetActive(true);
        var rect = body.Rect;
        // Placing m_Left at the world position turns it into a local position; half of w and h
        // then shift the origin to the overlay's bottom-left.
        m_Left.position = body.WorldPosition;
        Vector3 pos = m_Left.localPosition + new Vector3(rect.x + rect.width / 2.0f, rect.y + rect.height / 2.0f) + new Vector3(w / 2.0f, h / 2.0f);
        m_Left.anchoredPosition3D = Vector3.zero;

        float sizeW = pos.x - rect.width / 2.0f;
        if (sizeW > 0)
        {
            m_Left.gameObject.SetActive(true);
            m_Left.sizeDelta = new Vector2(sizeW, h);
        }
        else
        {
            m_Left.gameObject.SetActive(false);
            // The hidden left and bottom panels still store their size, because the hollow-out
            // bounds read it.
            m_Left.sizeDelta = new Vector2(sizeW, h);
        }

        sizeW = w - (pos.x + rect.width / 2.0f);
        if (sizeW > 0)
        {
            m_Right.gameObject.SetActive(true);
            m_Right.sizeDelta = new Vector2(sizeW, h);
        }
        else
        {
            m_Right.gameObject.SetActive(false);
        }

        float sizeH = pos.y - rect.height / 2.0f;
        if (sizeH > 0)
        {
            m_Bottom.gameObject.SetActive(true);
            m_Bottom.sizeDelta = new Vector2(w, sizeH);
        }
        else
        {
            m_Bottom.gameObject.SetActive(false);
            m_Bottom.sizeDelta = new Vector2(w, sizeH);
        }

        sizeH = h - (pos.y + rect.height / 2.0f);
        if (sizeH > 0)
        {
            m_Top.gameObject.SetActive(true);
            m_Top.sizeDelta = new Vector2(w, sizeH);
        }
        else
        {
            m_Top.gameObject.SetActive(false);
        }

        // The colour carries the hole as fractions: left, bottom, right, top. In the example that
        // is 0.45, 0.458, 0.55, 0.542.
        m_Bg.material.SetColor("_HollowOut", new Color(m_Left.sizeDelta.x / w,
                                                       m_Bottom.sizeDelta.y / h,
                                                       (m_Left.sizeDelta.x + rect.width) / w,
                                                       (m_Bottom.sizeDelta.y + rect.height) / h));
    }

    private void HideFroceUI()
    {
        m_Bg.gameObject.SetActive(false);
        m_Left.gameObject.SetActive(false);
        m_Right.gameObject.SetActive(false);
        m_Top.gameObject.SetActive(false);
        m_Bottom.gameObject.SetActive(false);
    }

    private void ShowClickableUI(GuideBody body)
    {
        var rect = body.Rect;
        m_ClickableImg.position = body.WorldPosition;
        // Moves the marker from the world position to the centre of the body's rect.
        Vector3 pos = m_ClickableImg.localPosition + new Vector3(rect.x + rect.width / 2.0f, rect.y + rect.height / 2.0f);
        m_ClickableImg.localPosition = pos;
        // Resetting scale before tweening makes each show start from full size.
        m_ClickableImg.localScale = Vector3.one;
        m_ClickableImg.gameObject.SetActive(true);
        // Loops the scale between full size and 0.9 as a ping-pong.
        TweenScale.Tween(m_ClickableImg.gameObject, new Vector3(0.9f, 0.9f, 0.9f), EaseType.Linear, LoopType.Pingpong, 0.5f, null);
    }

    private void HideClickableUI()
    {
        // Stops the scale tween before the marker is hidden.
        TweenScale.Deactive(m_ClickableImg.gameObject);
        m_ClickableImg.gameObject.SetActive(false);
    }
}
