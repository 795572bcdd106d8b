using System.Collections;
using UnityEngine;

/// <summary>
/// Applies an emotion instance to a player's face across three coroutine steps, using taskData,
/// which the constructor sets. Unit_Task1 yields once, then puts taskData.m_EmoInst on the face
/// category when it is not null. Unit_Task2 only yields. Unit_Task3 yields, then calls SetCloth for
/// the face with no instance given.
/// </summary>
public class PlayerEffectEmotionTask : PlayerEffectTask
{
    private PlayerEffectTaskData taskData;

    public PlayerEffectEmotionTask(PlayerEffectTaskData taskData)
    {
        this.taskData = taskData;
    }

    public override IEnumerator Unit_Task1(PlayerController player)
    {
        yield return null;
        if (this.taskData.m_EmoInst != null)
        {
            player.PlayerAnim.SetCloth(Protocols.Item_Category.ITEM_CATEGORY_FACE, this.taskData.m_EmoInst);
        }
    }

    public override IEnumerator Unit_Task2(PlayerController player)
    {
        yield return null;
    }

    public override IEnumerator Unit_Task3(PlayerController player)
    {
        yield return null;
        player.PlayerAnim.SetCloth(Protocols.Item_Category.ITEM_CATEGORY_FACE);
    }
}
