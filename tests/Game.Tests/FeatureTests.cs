// Feature parts: the chat line pool hands back recovered lines of the same type before cloning.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FeatureTestChatElem : ChatElemBase
{
    public override void RefreshUI(ChatInfo info, float lineMaxWidth, float totalWidth) { }
}

public class FeatureTests
{
    [Fact]
    public void ChatElemPool_ReusesRecoveredLineOfSameTypeOnly()
    {
        EngineLoop.Reset();
        GameObject prefab = new GameObject("ChatLine");
        prefab.AddComponent<FeatureTestChatElem>();
        ChatElemPool pool = new ChatElemPool();
        pool.UnActiveRoot = new GameObject("UnActive").transform;

        ChatElemBase first = pool.CreateChatElemByType(EChatElemType.MiniChatElem, prefab);
        pool.RecoverChatItem(first.gameObject);
        Assert.False(first.gameObject.activeSelf);
        Assert.Empty(pool.GetActiveElemsByType(EChatElemType.MiniChatElem));

        // Another type never takes a line recovered under a different type.
        ChatElemBase horn = pool.CreateChatElemByType(EChatElemType.HornMiniChatElem, prefab);
        Assert.NotSame(first, horn);

        ChatElemBase again = pool.CreateChatElemByType(EChatElemType.MiniChatElem, prefab);
        Assert.Same(first, again);
        Assert.True(again.gameObject.activeSelf);
        Assert.Equal(EChatElemType.MiniChatElem, again.ChatElemType);

        pool.ClearAllItems();
        Assert.Empty(pool.GetActiveElemsByType(EChatElemType.MiniChatElem));
        Assert.Empty(pool.GetActiveElemsByType(EChatElemType.HornMiniChatElem));
    }
}
