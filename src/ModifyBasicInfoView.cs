/*
 * Edits the birthday and location of a profile and returns them through a confirm callback after a
 * yes/no prompt; both values are shown as text. ShowView seeds the fields and stores the callback.
 * The birthday button sends the current date to the platform through PCommonLogic. The
 * birthday-change event, listened for only while enabled, writes the new date back from
 * LoginLogic. The location button opens a LocationView that is created under this view on first
 * use and writes back through the Location setter. Confirm sends the birthday text as shown and
 * the location id as a string.
 */
using System;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ModifyBasicInfoView : MonoBehaviour
{
    [SerializeField] private Text m_BirthdayText;
    [SerializeField] private Text m_LocationText;
    [SerializeField] private GameObject m_LocationViewPreb;
    [SerializeField] private Text m_ConsumeTipText;

    private Action<string, string> m_OnConfirmAction;

    private LocationView m_LocationView; 
    private int m_Location;
    private DateTime m_Birthday;
    
    #region properites

    /// <summary>
    /// Built on first access, and built again once a destroyed picker compares equal to null under
    /// Unity's object equality.
    /// </summary>
    private LocationView LocationView
    {
        get
        {
            if (m_LocationView == null)
            {
                GameObject locationViewGo = GameObject.Instantiate(m_LocationViewPreb);
                locationViewGo.transform.SetParent(transform);
                RectTransform rectTransformLocationView = locationViewGo.GetComponent<RectTransform>();
                rectTransformLocationView.anchoredPosition3D = Vector3.zero;
                rectTransformLocationView.sizeDelta = Vector2.zero;
                rectTransformLocationView.localScale = Vector3.one;
                rectTransformLocationView.localRotation = Quaternion.identity;
                m_LocationView = locationViewGo.GetComponent<LocationView>();
            }
            return m_LocationView;
        }
    }
    
    public int Location
    {
        get { return m_Location; }
        set
        {
            string name = LoginLogic.loginLogic.GetLocationNameById(value);
            // An id with no configured name displays the "All_NotConfig" tip text, but the id is
            // still stored.
            m_LocationText.text = !string.IsNullOrEmpty(name) ? name : SystemTips.GetTipsContent("All_NotConfig");
            m_Location = value;
        }
    }

    public DateTime Birthday
    {
        get { return m_Birthday; }
        set
        {
            m_BirthdayText.text = FormatDate(value);
            m_Birthday = value;
        }
    }

    #endregion
    public void ShowView(DateTime birthday, int location, string consumeItemName, Action<string, string> onConfirmAction)
    {
        Birthday = birthday;
        Location = location;
        if (!string.IsNullOrEmpty(consumeItemName))
        {
            string tip = SystemTips.GetTipsContent("PersonalBorad_ModifyBasicInfoConsumeTip", consumeItemName);
            m_ConsumeTipText.text = tip;
            m_ConsumeTipText.gameObject.SetActive(true);
        }
        else
        {
            m_ConsumeTipText.gameObject.SetActive(false);
        }
        m_OnConfirmAction = onConfirmAction;
        SetViewVisible(true);
    }

    void OnEnable()
    {
        EventManager.AddU2UEventListener("U2U_Third_BirthdayChange", OnHandleBirthdayChange);
    }

    private void OnDisable()
    {
        EventManager.RemoveU2UEventListener("U2U_Third_BirthdayChange", OnHandleBirthdayChange);
    }

    public void OnConfirmBtnClick()
    {
        // Confirm does nothing unless both texts are non-empty and a callback exists; the callback
        // and the hiding run only when the player accepts the prompt.
        if (!string.IsNullOrEmpty(m_BirthdayText.text) &&
            !string.IsNullOrEmpty(m_LocationText.text) &&
            m_OnConfirmAction != null)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("All_ModifyConfirm"), string.Empty),
                                                       SystemTips.GetTipsContent("All_OkYes"),
                                                       delegate
                                                           {
                                                               // The callback gets the displayed birthday text, not
                                                               // m_Birthday, so a date set through the birthday
                                                               // event is what gets sent.
                                                               m_OnConfirmAction(m_BirthdayText.text, m_Location.ToString());
                                                               SetViewVisible(false);
                                                           });
        }
    }

    public void OnCancelBtnClick()
    {
        SetViewVisible(false);
    }

    public void OnBirthdayBtnClick()
    {
        string birthday = string.Empty;
        DateTime time = DateTime.Now;
        // The displayed text is parsed back and rebuilt as a zero-padded yyyy-MM-dd string for the
        // platform call; a parse failure only logs the text.
        if (DateTime.TryParse(m_BirthdayText.text, out time))
        {
            birthday = ConvertDateTimeToString(time);
            PCommonLogic.CallPlatformMethod("changeBirthdaySet", birthday);
        }
        else
        {
            GlobalFunc.LogError("can not convert date to datetime:" + m_BirthdayText.text);
        }
    }

    private void OnHandleBirthdayChange()
    {
        // Parts are joined unpadded: 1990, 3 and 7 give "1990-3-7", which parses and is shown as
        // "1990-03-07". The constellation on MMUseData is recomputed from the same date, and only
        // the text changes while m_Birthday keeps its earlier value.
        string birthday = LoginLogic.loginLogic.Year + "-" + LoginLogic.loginLogic.Month + "-" + LoginLogic.loginLogic.Day;
        DateTime dateTime;
        if (DateTime.TryParse(birthday, out dateTime))
        {
            int constellation = GlobalFunc.CalcConstellation(dateTime);
            LoginLogic.loginLogic.MMUseData.Constellation = (EConstellation)constellation;
            m_BirthdayText.text = ConvertDateTimeToString(dateTime);
        }
        else
        {
            GlobalFunc.LogError("parse datetime error:" + birthday);
        }
    }

    public string ConvertDateTimeToString(DateTime dateTime)
    {
        string birthday = dateTime.Year.ToString("D4") + "-" +
                          dateTime.Month.ToString("D2") + "-" +
                          dateTime.Day.ToString("D2");
        return birthday;
    }

    public void OnLocationBtnClick()
    {
        LocationView.InitView(delegate(int locationId, string locationName)
        {
            // The picked name is ignored because the Location setter looks it up again from the
            // id; passing the current Location marks its entry as checked.
            Location = locationId;
        }, Location);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        // Every call, including the show in ShowView, goes through the getter and so creates a
        // picker if none exists before destroying it. Once the destruction takes effect, the next
        // access builds a fresh picker, which rebuilds its items.
        LocationView.DestroySelf();
    }

    public void DestroySelf()
    {
        Object.Destroy(gameObject);
    }

    private string FormatDate(DateTime date)
    {
        return date.ToString("yyyy-MM-dd");
    }
}
