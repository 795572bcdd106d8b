/*
 * Base for pickable scene items: holds the inspector-set item type and the entity id given to
 * Init, which then calls DoInit so subclasses can reset their own state.
 */
using StaticData;
using UnityEngine;

/// <summary>
/// 拉燷场景中刷钱或者菏包生成的可捡拾物聆E主要负责逻辑的交聆E
/// </summary>
public class PartySceneItem : MonoBehaviour
{
    [SerializeField]
    private PartyItemType m_Type;
    //后端传输的entityId
    private int m_EntityId = 0;

    public int EntityId
    {
        get { return m_EntityId; }
    }

    public PartyItemType ItemType
    {
        get
        {
            return m_Type;
        }
    }

    #region public method

    public void Init(int entityId)
    {
        m_EntityId = entityId;
        DoInit();
    }
    #endregion

    protected virtual void DoInit()
    {}
}
