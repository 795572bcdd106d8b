/*
 * Drives a numeric stepper: add and reduce buttons move the value by a fixed step between a
 * minimum and a maximum, a max button jumps to the maximum, and holding a button repeats the step.
 * Pointer-down handlers start a ChangeOffset coroutine that keeps stepping while the matching down
 * flag stays set; pointer-up handlers clear the flag, so the coroutine ends on its next frame.
 * Every change goes through SetText, which shows the value and disables the buttons that would
 * leave the range. Optional callbacks report each successful step, the max jump, and any attempt
 * to pass either bound.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FigureRegulator : MonoBehaviour
{
    [SerializeField]
    private Text m_CurNumText;

    [SerializeField]
    private Button m_AddButton;

    [SerializeField]
    private Button m_ReduceButton;

    [SerializeField]
    private Button m_MaxBtn;

    [SerializeField]
    private CanvasGroup m_AddCanvasGroup;

    [SerializeField]
    private CanvasGroup m_ReduceCanvasGroup;

    private int m_MaxNum;

    private int m_MinNum;

    private int m_Step;

    private int m_CurNum;

    private bool m_IsReduceBtnDown;

    private bool m_IsAddBtnDown;

    private Coroutine m_MyCoroutine;

    private Action<bool> m_OverflowTipAction;

    private Action m_AddBtnAction;

    private Action m_ReduceBtnAction;

    private Action m_MaxBtnAction;

    public int Quantity
    {
        get
        {
            // Reads the displayed text rather than m_CurNum, so it reflects the last SetText; the
            // setter stores its value without clamping it to the range.
            int quantity = int.Parse(this.m_CurNumText.text);
            return quantity;
        }
        set
        {
            this.m_CurNum = value;
            this.SetText();
        }
    }

    public int MaxNum
    {
        get
        {
            return this.m_MaxNum;
        }
        set
        {
            this.m_MaxNum = value;
        }
    }

    /// <summary>
    /// Values are stored as given and curNum is not clamped, but SetText still sets the buttons
    /// from it.
    /// </summary>
    public void Init(int curNum, int minNum, int MaxNum, int step, Action<bool> overflowTipAction = null, Action addBtnAction = null, Action reduceBtnAction = null, Action maxBtnAction = null)
    {
        this.m_CurNum = curNum;
        this.m_MinNum = minNum;
        this.m_MaxNum = MaxNum;
        this.m_Step = step;
        this.m_OverflowTipAction = overflowTipAction;
        this.m_AddBtnAction = addBtnAction;
        this.m_ReduceBtnAction = reduceBtnAction;
        this.m_MaxBtnAction = maxBtnAction;
        this.SetText();
    }

    public void OnClickReduceBtnDown()
    {
        this.m_IsReduceBtnDown = true;
        this.m_IsAddBtnDown = false;
        // Any running repeat is stopped before a new one starts, so a hold on one button never
        // steps alongside the other.
        if (this.m_MyCoroutine != null)
        {
            base.StopCoroutine(this.m_MyCoroutine);
        }
        this.m_MyCoroutine = base.StartCoroutine(this.ChangeOffset(false));
    }

    public void OnClickAddBtnDown()
    {
        this.m_IsAddBtnDown = true;
        this.m_IsReduceBtnDown = false;
        if (this.m_MyCoroutine != null)
        {
            base.StopCoroutine(this.m_MyCoroutine);
        }
        this.m_MyCoroutine = base.StartCoroutine(this.ChangeOffset(true));
    }

    public void OnClickMaxBtn()
    {
        this.m_CurNum = this.m_MaxNum;
        this.SetText();
        if (this.m_MaxBtnAction != null)
        {
            this.m_MaxBtnAction();
        }
    }

    public void OnClickReduceBtnUp()
    {
        this.m_IsReduceBtnDown = false;
    }

    public void OnClickReduceBtn()
    {
        this.HandleOnceReduceClick();
    }

    public void OnClickAddBtn()
    {
        this.HandleOnceAddClick();
    }

    public void OnClickAddBtnUp()
    {
        this.m_IsAddBtnDown = false;
    }

    /// <summary>
    /// Sets zero even when the minimum is higher, and calls no callback.
    /// </summary>
    public void OnClickRecoveryBtn()
    {
        this.m_CurNum = 0;
        this.SetText();
    }

    public void Reset()
    {
        this.m_CurNum = this.m_MinNum;
        this.SetText();
    }

    private void HandleOnceAddClick()
    {
        // Example with step 2 and max 10: 8 becomes 10 and the add callback runs. From 10 the
        // value becomes 12, which is past max, so the hold stops, the overflow callback gets true
        // and the value clamps back to 10 without the add callback.
        this.m_CurNum += this.m_Step;
        if (this.m_CurNum > this.m_MaxNum)
        {
            if (this.m_MyCoroutine != null)
            {
                base.StopCoroutine(this.m_MyCoroutine);
            }
            if (this.m_OverflowTipAction != null)
            {
                this.m_OverflowTipAction(true);
            }
            this.m_CurNum = this.m_MaxNum;
        }
        else if (this.m_AddBtnAction != null)
        {
            // shown before the action, which reads Quantity (the shown text)
            this.SetText();
            this.m_AddBtnAction();
        }
        this.SetText();
    }

    private void HandleOnceReduceClick()
    {
        this.m_CurNum -= this.m_Step;
        // Mirrors the add case at the lower bound, passing false to the overflow callback.
        if (this.m_CurNum < this.m_MinNum)
        {
            if (this.m_MyCoroutine != null)
            {
                base.StopCoroutine(this.m_MyCoroutine);
            }
            if (this.m_OverflowTipAction != null)
            {
                this.m_OverflowTipAction(false);
            }
            this.m_CurNum = this.m_MinNum;
        }
        else if (this.m_ReduceBtnAction != null)
        {
            this.SetText();
            this.m_ReduceBtnAction();
        }
        this.SetText();
    }

    private void SetText()
    {
        this.m_CurNumText.text = this.m_CurNum.ToString();
        // Reduce is disabled at or below the minimum and add at or above the maximum; the max
        // button stays enabled whenever min is below max, even at the maximum.
        this.m_ReduceButton.interactable = (this.m_CurNum > this.m_MinNum);
        this.m_ReduceCanvasGroup.blocksRaycasts = (this.m_CurNum > this.m_MinNum);
        this.m_AddButton.interactable = (this.m_CurNum < this.m_MaxNum);
        this.m_AddCanvasGroup.blocksRaycasts = (this.m_CurNum < this.m_MaxNum);
        if (this.m_MaxBtn != null)
        {
            this.m_MaxBtn.interactable = (this.m_MinNum < this.m_MaxNum);
        }
    }

    /// <summary>
    /// The first repeat fires after 0.5 seconds of holding. After 2 seconds in total, the interval
    /// drops by 0.1 to 0.4, and Mathf.Min with 0.1 then makes it 0.1, so from then on a step fires
    /// about ten times a second. The loop ends on the first frame the matching flag is false.
    /// </summary>
    private IEnumerator ChangeOffset(bool isAdd)
    {
        float startInterval = 0.5f;
        float minInterval = 0.1f;
        float time = 0f;
        float totleTime = 0f;
        float normalSpeedTime = 2f;
        while (true)
        {
            if ((isAdd && this.m_IsAddBtnDown) || (!isAdd && this.m_IsReduceBtnDown))
            {
                time += Time.deltaTime;
                totleTime += Time.deltaTime;
                if (totleTime > normalSpeedTime && startInterval > minInterval)
                {
                    startInterval -= 0.1f;
                    startInterval = Mathf.Min(minInterval, startInterval);
                }
                if (time >= startInterval)
                {
                    if (isAdd)
                    {
                        this.HandleOnceAddClick();
                    }
                    else
                    {
                        this.HandleOnceReduceClick();
                    }
                    time = 0f;
                }
                yield return null;
                continue;
            }
            break;
        }
        yield break;
    }
}
