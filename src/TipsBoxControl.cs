/*
 * Shows modal tip boxes one at a time from a list of pending requests. Each public Show method
 * checks the dance-scene guard, wraps the content, button labels and callbacks in a TipsBoxElem,
 * appends it, and calls HandleTips, which fills the view from the element at index 0. Button
 * events remove that front element, fire the matching callback, and call HandleTips again so the
 * next box appears or the view hides. Update counts down auto-closing boxes, item icons are pooled
 * across boxes, and the shared item detail view is attached while the box is visible.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;



public class TipsBoxControl : MonoBehaviour
{
    // Local reference to the TitleLabel_Text UI element
    [SerializeField]
    private Text m_TitleLabel = null;

    // Local reference to the Tips_Text UI element
    [SerializeField]
    private Text m_TipsLabel = null;

    // Local reference to the OK button UI element
    [SerializeField]
    private Button m_OkButton = null;

    // Local reference to the Yes button UI element
    [SerializeField]
    private Button m_YesButton = null;

    // Local reference to the No button UI element
    [SerializeField]
    private Button m_NoButton = null;

    // Local reference to the OK_Text UI element
    [SerializeField]
    private Text m_OKLabel = null;

    // Local reference to the Yes_Text UI element
    [SerializeField]
    private Text m_YesLabel = null;

    // Local reference to the No_Text UI element
    [SerializeField]
    private Text m_NoLabel = null;

    /// <summary>
    /// Root of the visible box; kept across scene loads in Awake and switched on and off by
    /// SetViewVisible.
    /// </summary>
    [SerializeField]
    private GameObject m_BoxArea = null;

    // The prefab for a Global Item. Used to instantiate one if needed.
    [SerializeField]
    private GameObject m_GlobalItemPreb = null;

    // The parent of the items.
    [SerializeField]
    private GameObject m_ItemParent = null;

    // The scroll rectangle
    [SerializeField]
    private RectTransform m_ScrollRectTransform = null;

    // The toggle shown when the content has a toggle callback
    [SerializeField]
    private Toggle m_Toggle = null;

    // The tips of the toggle
    [SerializeField]
    private Text m_TxtToggleTip = null;

    /// <summary>
    /// Shows the whole seconds left for the front box when it auto-closes, and is hidden otherwise.
    /// </summary>
    [SerializeField]
    private Text m_CountDownTime = null;

    // Local variable to hold the list all the items that are dynamically instantiated for this view.
    // They are reused every time a tips box with items is shown, instead of instantiating new ones.
    private List<CommonItemBrief> m_ItemList = new List<CommonItemBrief>();

    /// <summary>
    /// Pending boxes in arrival order: Show methods append at the end, and only index 0 is
    /// displayed and answered by the click handlers, so boxes are handled first-in, first-out.
    /// </summary>
    private List<TipsBoxElem> m_TipsBoxStack = new List<TipsBoxElem>();

    // The toggle call back.
    private CallBKToggle m_ToggleCB;

    /// <summary>
    /// Base for one pending box: m_bOkMode picks a single OK button or a Yes/No pair in SetTipsBox,
    /// and the subclasses fire only the callbacks of that mode, so TipsBoxOnYes on an OK-mode
    /// element does nothing.
    /// </summary>
    private abstract class TipsBoxElem
    {
        internal bool m_bOkMode = false;
        internal TipsBoxContent m_Content;
        internal string m_strOK = string.Empty;
        internal string m_strYes = string.Empty;
        /// <summary>
        /// Left empty unless a constructor sets it; SetTipsBox then labels the No button from the
        /// All_Cancel tip text.
        /// </summary>
        internal string m_strNo = string.Empty;

        public abstract void TipsBoxOnOK();
        public abstract void TipsBoxOnYes();
        public abstract void TipsBoxOnNO();
        public abstract void TipsBoxOnCancel();
    }

    /// <summary>
    /// Element whose callbacks take no argument; any of them may be null, in which case the
    /// matching button only closes the box.
    /// </summary>
    private class TipsBoxNoData : TipsBoxElem
    {
        public CallBKNoData m_OkCallback;
        public CallBKNoData m_YesCallback;
        public CallBKNoData m_NoCallback;

        //OK Mode
        public TipsBoxNoData(TipsBoxContent content, string strOK, CallBKNoData okCallback)
        {
            m_bOkMode = true;
            m_Content = content;
            m_strOK = strOK;
            m_OkCallback = okCallback;
        }

        //Yes No Mode
        public TipsBoxNoData(TipsBoxContent content, string strYes, CallBKNoData yesCallback, CallBKNoData noCallback)
        {
            m_bOkMode = false;
            m_Content = content;
            m_strYes = strYes;
            m_YesCallback = yesCallback;
            m_NoCallback = noCallback;
        }

        // Yes No Mode with strNo
        public TipsBoxNoData(TipsBoxContent content, string strYes, CallBKNoData yesCallback, string strNo, CallBKNoData noCallback)
        {
            m_bOkMode = false;
            m_Content = content;
            m_strYes = strYes;
            m_strNo = strNo;
            m_YesCallback = yesCallback;
            m_NoCallback = noCallback;
        }

        public override void TipsBoxOnOK()
        {
            if (m_bOkMode && m_OkCallback != null)
                m_OkCallback();
        }
        public override void TipsBoxOnYes()
        {
            if (!m_bOkMode && m_YesCallback != null)
                m_YesCallback();
        }
        public override void TipsBoxOnNO()
        {
            if (!m_bOkMode && m_NoCallback != null)
                m_NoCallback();
        }
        /// <summary>
        /// Cancel answers with the box's default choice: OK in OK mode, No in Yes/No mode, so
        /// closing without a choice still runs one callback when it is set.
        /// </summary>
        public override void TipsBoxOnCancel()
        {
            if (m_bOkMode)
            {
                if (m_OkCallback != null)
                    m_OkCallback();
            }
            else
            {
                if (m_NoCallback != null)
                    m_NoCallback();
            }
        }
    }

    /// <summary>
    /// Same as TipsBoxNoData, but each callback is called with the object stored beside it when the
    /// element was built; the OK-mode constructor leaves the Yes/No data null and the Yes/No
    /// constructors leave the OK data null.
    /// </summary>
    private class TipsBoxWithData : TipsBoxElem
    {
        public CallBKWithData m_OkCallback;
        public CallBKWithData m_YesCallback;
        public CallBKWithData m_NoCallback;

        public object m_OkData;
        public object m_YesData;
        public object m_NoData;

        //OK Mode
        public TipsBoxWithData(TipsBoxContent content, string strOK, CallBKWithData okCallback, object okData)
        {
            m_bOkMode = true;
            m_Content = content;
            m_strOK = strOK;
            m_OkCallback = okCallback;
            m_OkData = okData;
        }

        //Yes No Mode
        public TipsBoxWithData(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, CallBKWithData noCallback, object noData)
        {
            m_bOkMode = false;
            m_Content = content;
            m_strYes = strYes;
            m_YesCallback = yesCallback;
            m_NoCallback = noCallback;

            m_YesData = yesData;
            m_NoData = noData;
        }

        //Yes No Mode
        public TipsBoxWithData(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, string strNo, CallBKWithData noCallback, object noData)
        {
            m_bOkMode = false;
            m_Content = content;
            m_strYes = strYes;
            m_strNo = strNo;
            m_YesCallback = yesCallback;
            m_NoCallback = noCallback;

            m_YesData = yesData;
            m_NoData = noData;
        }

        public override void TipsBoxOnOK()
        {
            if (m_bOkMode && m_OkCallback != null)
                m_OkCallback(m_OkData);
        }
        public override void TipsBoxOnYes()
        {
            if (!m_bOkMode && m_YesCallback != null)
                m_YesCallback(m_YesData);
        }
        public override void TipsBoxOnNO()
        {
            if (!m_bOkMode && m_NoCallback != null)
                m_NoCallback(m_NoData);
        }
        public override void TipsBoxOnCancel()
        {
            if (m_bOkMode)
            {
                if (m_OkCallback != null)
                    m_OkCallback(m_OkData);
            }
            else
            {
                if (m_NoCallback != null)
                    m_NoCallback(m_NoData);
            }
        }
    }

    //callbk of box
    public delegate void CallBKNoData();
    /// <summary>
    /// Receives the object that was passed alongside it to the Show method.
    /// </summary>
    public delegate void CallBKWithData(object data);

    /// <summary>
    /// True between attaching the item detail view in SetViewVisible(true) and freeing it, so Free
    /// runs only after a matching attach.
    /// </summary>
    private bool m_IsAttach = false;
    #region Unity Life

    /// <summary>
    /// Keeps the box area alive across scene loads and starts it hidden until the first box is
    /// queued.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(m_BoxArea);
        m_BoxArea.SetActive(false);
    }

    private void Update()
    {
        if ( m_TipsBoxStack.Count > 0 )
        {
            // The countdown label reflects only the box on screen; e.g. 4.2 seconds left shows 5
            // because of the ceiling.
            if ( m_TipsBoxStack[0].m_Content.m_AutoDestroy )
            {
                m_CountDownTime.gameObject.SetActive( true );
                m_CountDownTime.text = Mathf.CeilToInt(m_TipsBoxStack[0].m_Content.m_DestroyTime).ToString();
            }
            else
            {
                m_CountDownTime.gameObject.SetActive( false );
            }

            //check down time destroy.
            for ( int i = 0; i < m_TipsBoxStack.Count; ++i )
            {
                // Every queued auto-close box counts down, not only the one shown, so a box
                // waiting behind others can expire before it is ever displayed.
                if ( m_TipsBoxStack[i].m_Content.m_AutoDestroy )
                {
                    m_TipsBoxStack[i].m_Content.m_DestroyTime -= Time.deltaTime;
                    if ( m_TipsBoxStack[i].m_Content.m_DestroyTime <= 0 )
                    {
                        // Expired boxes are dropped without calling any of their callbacks.
                        m_TipsBoxStack.RemoveAt(i);
                        // Only removing the shown box needs a redraw; a waiting one just leaves
                        // the list.
                        if ( i == 0 )
                        {
                            HandleTips();
                        }

                        // Stops after one removal because the later indices shift; any other
                        // expired box is found on a later frame.
                        break;
                    }
                }
            }
        }
    }
    #endregion

    #region Method

    /// <summary>
    /// All Show overloads follow one pattern: unless forceToShow is set, a request made in the
    /// dance scene is dropped with no box and no callback; otherwise the default OK/Yes label comes
    /// from the All_OkYes tip text when none is passed.
    /// </summary>
    public void ShowOKTipsBox(TipsBoxContent content, CallBKNoData okCallback = null, bool forceToShow = false)
    {
        if (forceToShow || CanShowView())
        {
            string strOK = SystemTips.GetTipsContent("All_OkYes");
            ShowOKBoxNoData(content, strOK, okCallback);
        }
    }

    public void ShowOKTipsBox(TipsBoxContent content, string strOK, CallBKNoData okCallback, bool forceToShow = false)
    {
        if (forceToShow || CanShowView())
        {
            ShowOKBoxNoData(content, strOK, okCallback);
        }
    }
    
	public void ShowOKTipsWithDataBox(TipsBoxContent content, CallBKWithData okCallback, object okData, bool forceToShow = false)
	{
        if (forceToShow || CanShowView())
        {
            string strOK = SystemTips.GetTipsContent("All_OkYes");
            ShowOKBoxWithData(content, strOK, okCallback, okData);
        }
	}

	public void ShowOKTipsWithDataBox(TipsBoxContent content, string strOK, CallBKWithData okCallback, object okData, bool forceToShow = false)
	{
        if (forceToShow || CanShowView())
        {
            ShowOKBoxWithData(content, strOK, okCallback, okData);
        }
	}
    
    /// <summary>
    /// With no No callback, both No and Cancel just close the box.
    /// </summary>
    public void ShowYesNoTipsBox(TipsBoxContent content, CallBKNoData yesCallback, CallBKNoData noCallback = null, bool forceToShow = false)
    {
        if (forceToShow || CanShowView())
        {
            string strYes = SystemTips.GetTipsContent("All_OkYes");
            ShowYesNoBox(content, strYes, yesCallback, noCallback);
        }
    }

    public void ShowYesNoTipsBox(TipsBoxContent content, string strYes, CallBKNoData yesCallback, CallBKNoData noCallback = null, bool forceToShow = false)
    {
        if (forceToShow || CanShowView())
        {
            ShowYesNoBox(content, strYes, yesCallback, noCallback);
        }
    }

    public void ShowYesNoTipsBox(TipsBoxContent content, string strYes, CallBKNoData yesCallback, string strNo, CallBKNoData noCallback, bool forceToShow = false)
    {
        if (forceToShow || CanShowView())
        {
            ShowYesNoBox(content, strYes, yesCallback, strNo, noCallback);
        }
    }

    public void ShowYesNoTipsBox(TipsBoxContent content, CallBKWithData yesCallback, object yesData, CallBKWithData noCallback = null, object noData = null, bool forceToShow = false)
	{
        if (forceToShow || CanShowView())
        {
            string strYes = SystemTips.GetTipsContent("All_OkYes");
            ShowYesNoBox(content, strYes, yesCallback, yesData, noCallback, noData);
        }
	}

	public void ShowYesNoTipsBox(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, CallBKWithData noCallback, object noData, bool forceToShow = false)
	{
        if (forceToShow || CanShowView())
        {
            ShowYesNoBox(content, strYes, yesCallback, yesData, noCallback, noData);
        }
	}

	public void ShowYesNoTipsBox(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, string strNo, CallBKWithData noCallback, object noData, bool forceToShow = false)
	{
        if (forceToShow || CanShowView())
        {
            ShowYesNoBox(content, strYes, yesCallback, yesData, strNo, noCallback, noData);
        }
	}

    /// <summary>
    /// Empties the list front to back; without forceHide each element gets TipsBoxOnCancel, so
    /// OK-mode boxes fire their OK callback and Yes/No boxes their No callback. Each element is
    /// removed before its callback runs, and any box a callback adds is removed in the same loop.
    /// </summary>
    public void HideAllTipsBox(bool forceHide = false)
    {
        while ( m_TipsBoxStack.Count > 0 )
        {
            TipsBoxElem t = m_TipsBoxStack[0];
            m_TipsBoxStack.RemoveAt(0);

            if (!forceHide)
            {
                t.TipsBoxOnCancel();
            }
        }

        SetViewVisible( false );
    }

    /// <summary>
    /// Each private Show helper only wraps and appends; HandleTips redraws the front box, which is
    /// the new one only when the list was empty.
    /// </summary>
    private void ShowOKBoxNoData(TipsBoxContent content, string strOK, CallBKNoData okCallback)
    {
        TipsBoxNoData tipsBoxNoData = new TipsBoxNoData(content, strOK, okCallback);
        m_TipsBoxStack.Add(tipsBoxNoData);
        HandleTips();
    }

    private void ShowOKBoxWithData(TipsBoxContent content, string strOK, CallBKWithData okCallback, object okData)
    {
        TipsBoxWithData tipsBoxWithData = new TipsBoxWithData(content, strOK, okCallback, okData);
        m_TipsBoxStack.Add(tipsBoxWithData);
        HandleTips();
    }

    private void ShowYesNoBox(TipsBoxContent content, string strYes, CallBKNoData yesCallback, CallBKNoData noCallback)
    {
        TipsBoxNoData tipsBoxNoData = new TipsBoxNoData(content, strYes, yesCallback, noCallback);
        m_TipsBoxStack.Add(tipsBoxNoData);
        HandleTips();
    }

    private void ShowYesNoBox(TipsBoxContent content, string strYes, CallBKNoData yesCallback, string strNo, CallBKNoData noCallback)
    {
        TipsBoxNoData tipsBoxNoData = new TipsBoxNoData(content, strYes, yesCallback, strNo, noCallback);
        m_TipsBoxStack.Add(tipsBoxNoData);
        HandleTips();
    }

    private void ShowYesNoBox(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, CallBKWithData noCallback, object noData)
    {
        TipsBoxWithData tipsBoxWithData = new TipsBoxWithData(content, strYes, yesCallback, yesData, noCallback, noData);
        m_TipsBoxStack.Add(tipsBoxWithData);
        HandleTips();
    }

    private void ShowYesNoBox(TipsBoxContent content, string strYes, CallBKWithData yesCallback, object yesData, string strNo, CallBKWithData noCallback, object noData)
    {
        TipsBoxWithData tipsBoxWithData = new TipsBoxWithData(content, strYes, yesCallback, yesData, strNo, noCallback, noData);
        m_TipsBoxStack.Add(tipsBoxWithData);
        HandleTips();
    }

    private void SetViewVisible( bool isVisible )
    {
        if ( isVisible )
        {
            m_IsAttach = true;
            // Attaches the shared item detail view under this transform while the box is up.
            CommonUI.Instance.ItemDetailView.AttachTo( transform,false );
            m_BoxArea.SetActive(true);
        }
        else
        {
            // Free is skipped when nothing was attached, e.g. HideAllTipsBox on a box that is
            // already hidden.
            if ( m_IsAttach )
            {
                CommonUI.Instance.ItemDetailView.Free();
                m_IsAttach = false;
            }
            m_BoxArea.SetActive(false);
        }
    }

    /// <summary>
    /// Fills every widget from one element; HandleTips has already hidden all pooled item icons, so
    /// only the first itemList.Count of them are shown again.
    /// </summary>
    private void SetTipsBox( TipsBoxElem tipsBox )
    {
        m_TipsLabel.text = tipsBox.m_Content.Tip;
        // A null or empty title falls back to the TipsBox_SystemTipsTitle tip text.
        m_TitleLabel.text = string.IsNullOrEmpty( tipsBox.m_Content.Title ) ? SystemTips.GetTipsContent( "TipsBox_SystemTipsTitle" ) : tipsBox.m_Content.Title;
        List<CommonItemInfo> itemList = tipsBox.m_Content.ItemList;

        if (itemList != null && itemList.Count > 0)
        {
            for (int index = 0; index < itemList.Count; index++)
            {
                CommonItemBrief commonItemBrief = null;

                //if the pool have one CommonItemBrief, use it, else instantiate a new one.
                if (index < m_ItemList.Count)
                {
                    commonItemBrief = m_ItemList[index];
                }
                else
                {
                    // The pool grows only when a box has more items than any earlier one; e.g.
                    // with 2 pooled icons and 3 items, one new icon is made and kept for later
                    // boxes.
                    GameObject instantiatedItem = Instantiate(m_GlobalItemPreb);
                    instantiatedItem.transform.SetParent(m_ItemParent.transform);
                    // Set after SetParent so the new icon sits at the parent's origin at unit
                    // scale.
                    instantiatedItem.transform.localPosition = Vector3.zero;
                    instantiatedItem.transform.localScale = Vector3.one;
                    CommonItemBrief instantiatedItemControl = instantiatedItem.GetComponent<CommonItemBrief>();
                    m_ItemList.Add(instantiatedItemControl);

                    commonItemBrief = instantiatedItemControl;
                }

                //Init/show CommonItemBrief
                commonItemBrief.InitItem(itemList[index], false, false);
                commonItemBrief.SetViewVisible(true);
            }

            // The scroll area is shown only when there is at least one item.
            m_ScrollRectTransform.gameObject.SetActive(true);
        }
        else
        {
            m_ScrollRectTransform.gameObject.SetActive(false);
        }

        m_ToggleCB = tipsBox.m_Content.m_ToggleBack;
        // The toggle starts off for every box and is shown only when the content carries a toggle
        // callback.
        m_Toggle.isOn = false;
        m_Toggle.gameObject.SetActive( m_ToggleCB == null ? false : true );

        // A null toggle tip keeps whatever text the previous box left in the label.
        if ( tipsBox.m_Content.m_StrToggleTip != null )
        {
            m_TxtToggleTip.text = tipsBox.m_Content.m_StrToggleTip;
        }

        if (tipsBox.m_bOkMode)
        {
            m_OkButton.gameObject.SetActive(true);
            m_YesButton.gameObject.SetActive(false);
            m_NoButton.gameObject.SetActive(false);

            m_OKLabel.text = tipsBox.m_strOK;
        }
        else
        {
            m_OkButton.gameObject.SetActive(false);
            m_YesButton.gameObject.SetActive(true);
            m_NoButton.gameObject.SetActive(true);

            m_YesLabel.text = tipsBox.m_strYes;
            // An empty No label falls back to the All_Cancel tip text.
            if (!string.IsNullOrEmpty(tipsBox.m_strNo))
                m_NoLabel.text = tipsBox.m_strNo;
            else
                m_NoLabel.text = SystemTips.GetTipsContent("All_Cancel");
        }
    }

    /// <summary>
    /// Redraw after any change to the list: hides all pooled icons, then shows the front box, or
    /// hides the view when none are left.
    /// </summary>
    private void HandleTips()
    {
        for (int tipsItemCount = 0; tipsItemCount < m_ItemList.Count; ++tipsItemCount)
        {
            m_ItemList[tipsItemCount].gameObject.SetActive(false);
        }

        if (m_TipsBoxStack.Count > 0)
        {
            SetViewVisible( true );
            TipsBoxElem tipBox = m_TipsBoxStack[0];
            SetTipsBox(tipBox);
        }
        else
        {
            SetViewVisible( false );
        }
    }

	/// <summary>
	/// Blocks non-forced boxes while the player is in the dance scene.
	/// </summary>
	private bool CanShowView()
	{
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            return false;
        }
        return true;
	}
    #endregion

    #region Events
    /// <summary>
    /// The front element is removed before its callback runs, so a box opened from the callback is
    /// queued behind the rest and shown by HandleTips once it reaches the front.
    /// </summary>
    public void OnClickOK()
    {
        if (m_TipsBoxStack.Count > 0)
        {
            TipsBoxElem removeTip = m_TipsBoxStack[0];
            m_TipsBoxStack.RemoveAt(0);

            removeTip.TipsBoxOnOK();
        }

        // The toggle callback saved by SetTipsBox is called with true only when the toggle is on;
        // the No and Cancel handlers never call it.
        if (m_ToggleCB!=null && m_Toggle.isOn)
        {
            m_ToggleCB(true);
        }

        HandleTips();
    }

    public void OnClickYes()
    {
        if (m_TipsBoxStack.Count > 0)
        {
            TipsBoxElem removeTip = m_TipsBoxStack[0];
            m_TipsBoxStack.RemoveAt(0);
            removeTip.TipsBoxOnYes();
        }

        if (m_ToggleCB != null && m_Toggle.isOn)
        {
            m_ToggleCB(true);
        }

        HandleTips();
    }

    public void OnClickNo()
    {
        if (m_TipsBoxStack.Count > 0)
        {
            TipsBoxElem removeTip = m_TipsBoxStack[0];
            m_TipsBoxStack.RemoveAt(0);
            removeTip.TipsBoxOnNO();
        }

        HandleTips();
    }

    /// <summary>
    /// Removes the front box like the other buttons but runs its mode's default callback through
    /// TipsBoxOnCancel.
    /// </summary>
    public void OnClickCancel()
    {
        if (m_TipsBoxStack.Count > 0)
        {
            TipsBoxElem removeTip = m_TipsBoxStack[0];
            m_TipsBoxStack.RemoveAt(0);
            removeTip.TipsBoxOnCancel();
        }
        HandleTips();
    }

    public void OnToggleClick( bool isOn )
    {

    }
    #endregion
}
