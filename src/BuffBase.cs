/*
 * Base buff with empty hooks: Apply does nothing, ApplyAsync waits one frame, and UndoApply does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffBase {
    public virtual void Apply(GamePlayer player)
    {
    }
    public virtual IEnumerator ApplyAsync(GamePlayer player)
    {
        yield return null;
    }
    public virtual void UndoApply(GamePlayer player)
    {
    }
}
