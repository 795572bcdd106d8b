/*
 * Scrolls a list of tip strings through a UI panel by moving two Text objects: the original passed
 * in and a clone made at runtime. InitRollInfo measures the first tip against the panel size. If
 * scrolling is needed, it computes the middle, left and right positions and creates the clone;
 * otherwise it removes this component. Update counts down the stay time, then swaps the two Text
 * references, loads the following tip and starts the tweens. The tween callbacks set moveInEnd
 * again, which restarts the cycle. Deactive stops the tweens, destroys the clone and puts the
 * original back at the middle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//文字滚动
public class MoveText : MonoBehaviour
{
    public Text m_TextLeft;
    public Text m_TextRight;
    /// <summary>
    /// This is the list passed to InitRollInfo, used as is. MoveNext and GetNextTip index into it,
    /// so it must not be empty.
    /// </summary>
    List<string> m_StrTipList = null;
    int mTipIndex = 0;
    private Vector3 leftPosition;
    private Vector3 middlePosition;
    private Vector3 rightPosition;
    private float moveTime;
    /// <summary>
    /// Update counts down only while this is true; setup and the tween callbacks set it.
    /// </summary>
    private bool moveInEnd = false;

    public Text m_OriText;

    public float mStayTime = 1.5f;
    /// <summary>
    /// Live countdown, refilled from mStayTime after each pass.
    /// </summary>
    float stayTime = 1.5f;
    string m_StrTxt = string.Empty;

    private EMoveType m_type;



    /// <summary>
    /// Units per second. An offset of 200 gives a moveTime of 5 seconds.
    /// </summary>
    private static readonly float s_MoveSpeed = 40f;
    void Update()
    {
        if (moveInEnd)
        {
            stayTime -= Time.deltaTime;
            if (stayTime < 0)
            {
                MoveNext();
                moveInEnd = false;
                stayTime = mStayTime;
                // After the swap, the Text resting in the middle becomes the one that leaves next.
                // The other is recycled at rightPosition with the tip after mTipIndex.
                Text temp = m_TextLeft;
                m_TextLeft = m_TextRight;
                m_TextRight = temp;
                m_TextRight.transform.localPosition = rightPosition;
                m_TextRight.text = GetNextTip();
                m_TextLeft.transform.localPosition = middlePosition;
                // In Indiana mode, once the index wraps back to the first tip, the panel fades out
                // instead of starting another pass.
                if (m_type == EMoveType.Indiana && mTipIndex == 0)
                {
                    EndMoveFunc();
                }
                else
                {
                    InvokeMoveFunc();
                }
            }
        }
    }

    //公告滚动列表
    private void MoveNext()
    {
        ++mTipIndex;
        // mTipIndex runs from 0 up to Count - 1 before wrapping to 0.
        if (mTipIndex >= m_StrTipList.Count)
        {
            mTipIndex = 0;
        }
    }

    private string GetNextTip()
    {
        // With Count 3 and mTipIndex 2, index becomes 3 and wraps to 0.
        int index = mTipIndex + 1;
        if (index >= m_StrTipList.Count)
        {
            index = 0;
        }
        return m_StrTipList[index];
    }

    //初始化滚动信息
    public void InitRollInfo(string tips, Text oriText, bool forceScroll = false, bool bVertical = false, EMoveType type = EMoveType.None)
    {
        // With a single tip, GetNextTip returns that same tip, so both Texts show it.
        List<string> strList = new List<string>();
        strList.Add(tips);
        InitRollInfo(strList, oriText, forceScroll, bVertical, type);
    }


    public void InitRollInfo(List<string> strList, Text oriText, bool forceScroll = false, bool bVertical = false, EMoveType type = EMoveType.None)
    {
        // The object is hidden during setup and shown again at the end, even when the component
        // removes itself.
        gameObject.SetActive(false);
        m_type = type;
        mTipIndex = 0;
        m_StrTipList = strList;
        m_OriText = oriText;
        // Throws if strList is empty.
        m_StrTxt = strList[mTipIndex];
        stayTime = mStayTime;
        moveInEnd = false;
        // This is the panel's size along the scroll axis.
        float startWidth = 0;
        if (bVertical)
        {
            startWidth = transform.GetComponent<RectTransform>().sizeDelta.y;
        }
        else
        {
            startWidth = transform.GetComponent<RectTransform>().sizeDelta.x;
        }
        m_TextLeft = oriText;
        middlePosition = m_TextLeft.transform.localPosition;
        m_TextLeft.text = m_StrTxt;
        // The fit test uses preferredWidth even in vertical mode. Example: a width of 300 against
        // a panel of 200 gives an offset of 350 and a moveTime of 8.75.
        if (forceScroll || m_TextLeft.preferredWidth > startWidth)
        {
            Vector3 offPos;
            if (bVertical)
            {
                if (type == EMoveType.Indiana)
                {
                    // In vertical Indiana mode the text leaves upward; otherwise vertical text
                    // leaves downward.
                    offPos = new Vector3(0, m_TextLeft.preferredHeight + startWidth / 4, 0);
                    leftPosition = middlePosition + offPos;
                    rightPosition = middlePosition - offPos;
                }
                else
                {
                    offPos = new Vector3(0, m_TextLeft.preferredHeight + startWidth / 4, 0);
                    leftPosition = middlePosition - offPos;
                    rightPosition = middlePosition + offPos;
                }
            }
            else
            {
                offPos = new Vector3(m_TextLeft.preferredWidth + startWidth / 4, 0, 0);
                leftPosition = middlePosition - offPos;
                rightPosition = middlePosition + offPos;
            }
            moveTime = Mathf.Abs(bVertical ? offPos.y : offPos.x) / s_MoveSpeed;

            // The clone copies the original's components, so any TweenPosition is removed from
            // both below.
            m_TextRight = GameObject.Instantiate(m_TextLeft.gameObject).GetComponent<Text>();
            m_TextRight.transform.SetParent(transform);
            m_TextRight.transform.localScale = Vector3.one;
            m_TextRight.transform.localRotation = Quaternion.identity;
            m_TextRight.text = GetNextTip();
            m_TextRight.transform.localPosition = rightPosition;
            TweenPosition temp = m_TextRight.GetComponent<TweenPosition>();
            if (temp != null)
            {
                UnityEngine.Object.Destroy(temp);
            }
            temp = m_TextLeft.GetComponent<TweenPosition>();
            if (temp != null)
            {
                UnityEngine.Object.Destroy(temp);
            }
            moveInEnd = true;

        }
        else
        {
            // Removes only this component, leaving the original Text showing the first tip.
            UnityEngine.Object.Destroy(this);
        }
        gameObject.SetActive(true);
    }

    public void SetStayTime(float time)
    {
        // Setting both also changes the countdown already in progress.
        mStayTime = time;
        stayTime = time;
    }

    public void Deactive()
    {
        if (m_TextLeft != null)
        {
            TweenPosition.Deactive(m_TextLeft.gameObject);
        }
        if (m_TextRight != null)
        {
            TweenPosition.Deactive(m_TextRight.gameObject);
        }
        moveInEnd = false;
        // Whichever Text is not the original is the clone, and only that one is destroyed.
        if (m_TextLeft == m_OriText)
        {
            if (m_TextRight != null)
            {
                UnityEngine.Object.Destroy(m_TextRight.gameObject);
            }
        }
        else if (m_TextLeft != null)
        {
            UnityEngine.Object.Destroy(m_TextLeft.gameObject);
        }
        m_OriText.transform.localPosition = middlePosition;
        UnityEngine.Object.Destroy(this);
    }

    void InvokeMoveFunc()
    {
        // The callbacks deactivate tweens on this component's own object.
        TweenPosition.Tween(m_TextLeft.gameObject, leftPosition, true, EaseType.Linear, LoopType.None, moveTime, () =>
        {
            TweenPosition.Deactive(gameObject);
        });
        if (m_type == EMoveType.Indiana)
        {
            // Indiana mode aims the left Text one further offset past leftPosition, over moveTime
            // plus 2 seconds, and only this callback resumes the countdown.
            TweenPosition.Tween(m_TextLeft.gameObject, leftPosition - middlePosition + leftPosition, true, EaseType.Linear, LoopType.None, moveTime + 2, () =>
            {
                moveInEnd = true;
                TweenPosition.Deactive(gameObject);
            });
        }
        else
        {
            // The incoming Text reaches the middle over the same moveTime, so both Texts move in
            // step.
            TweenPosition.Tween(m_TextRight.gameObject, middlePosition, true, EaseType.Linear, LoopType.None, moveTime, () =>
            {
                moveInEnd = true;
                TweenPosition.Deactive(gameObject);
            });
        }
    }

    void EndMoveFunc()
    {
        // Fades the Text's grandparent to alpha 0 over 1 second, then hides it. It restores the
        // Image alpha to 1 so the panel is opaque when reactivated. The grandparent must have an
        // Image.
        TweenAlpha.Tween(m_OriText.transform.parent.parent.gameObject, 0, EaseType.Linear, LoopType.None, 1, () =>
        {
            m_OriText.transform.parent.parent.gameObject.SetActive(false);
            Color tcolor = m_OriText.transform.parent.parent.gameObject.GetComponent<Image>().color;
            tcolor.a = 1;
            m_OriText.transform.parent.parent.gameObject.GetComponent<Image>().color = tcolor;
        });
    }





}
