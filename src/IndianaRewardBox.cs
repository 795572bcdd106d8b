/*
 * Reward box for the lucky-treasure activity, built on PuzzleRewardBox. On start it loops the wing
 * rotations and the title movement as 1.5-second ping-pong tweens. On close it hands any rewards
 * still pending in the activity logic to ShowBox before hiding itself.
 */
using UnityEngine;

public class IndianaRewardBox : PuzzleRewardBox
{
	[SerializeField]
	private GameObject m_WingLeftObj;
	[SerializeField]
	private GameObject m_WingRightObj;
	[SerializeField]
	private GameObject m_LightObj;
	[SerializeField]
	private GameObject m_TitleObj;
	[SerializeField]
	private GameObject m_EffectObj;

	void Start () 
	{
        // The two wing targets mirror each other in y and z.
        TweenRotation.Tween(m_WingLeftObj, new Vector3(-20, -10, -5), true, EaseType.Linear, LoopType.Pingpong, 1.5f,null);
        TweenRotation.Tween(m_WingRightObj, new Vector3(-20, 10, 5), true, EaseType.Linear, LoopType.Pingpong, 1.5f,null);
		TweenPosition.Tween(m_TitleObj, new Vector3(0, 130, 0), true, EaseType.Linear, LoopType.Pingpong, 1.5f,null);
	}

	public void OnClose()
	{
		if(UIManager.uimanager.IsUIShowing(EWndID.UI_LuckyTreasure) && ActivityLogic.Instance.m_LuckTreasureRewardList.Count > 0)
		{
			ShowBox(ActivityLogic.Instance.m_LuckTreasureRewardList);
		}
		gameObject.SetActive(false);
	}

	public void SetEffect(bool visible)
	{
		m_EffectObj.SetActive(visible);
	}
}
