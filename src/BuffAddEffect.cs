/*
 * A buff that installs one named effect on the player's body by stepping the install iterator once
 * per frame, and removes that effect by name when undone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffAddEffect : BuffBase {
    public string EffectName { get; set; }

    public override IEnumerator ApplyAsync(GamePlayer player)
    {
        PlayerBody body = player.RoleBody;

        var installEffects = new List<string>();
        installEffects.Add(EffectName);
        var itor = body.InstallEffect(installEffects);
        // The iterator is driven here rather than handed to the caller, so this coroutine finishes
        // only when installation does.
        while (itor.MoveNext()) {
            yield return null;
        }
    }

    public override void UndoApply(GamePlayer player)
    {
        base.UndoApply(player);
        player.RemoveEffect(EffectName);
    }
}
