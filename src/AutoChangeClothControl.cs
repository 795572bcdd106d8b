using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes a player's outfit through their saved collocations while they dance: on each call or
/// every interval, the next collocation (in order, or at random) is put on.
/// </summary>
public class AutoChangeClothControl
{
    private static AutoChangeClothControl s_Instance;

    private Dictionary<int, Coroutine> m_Handlers = new Dictionary<int, Coroutine>();
    private int m_LastHandler;

    public static AutoChangeClothControl Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new AutoChangeClothControl();
            return s_Instance;
        }
    }

    /// <summary>
    /// Returns the handle StopChangeCloth takes; handles start at 1.
    /// </summary>
    public int StartChangeCloth(GamePlayer player, EChangeOrderType order, float interval)
    {
        int handler = ++m_LastHandler;
        m_Handlers[handler] = GameMain.maingame.StartCoroutine(ChangeLoop(player, order, interval));
        return handler;
    }

    public void StopChangeCloth(int handler)
    {
        Coroutine coroutine;
        if (m_Handlers.TryGetValue(handler, out coroutine))
        {
            GameMain.maingame.StopCoroutine(coroutine);
            m_Handlers.Remove(handler);
        }
    }

    /// <summary>
    /// Section n puts on collocation n (counting round the saved ones).
    /// </summary>
    public void ChangeNextCloth(GamePlayer player, int section)
    {
        List<Collocation> collocations = ItemBagLogic.Instance.GetAllCollocations();
        if (collocations.Count > 0)
            GameMain.maingame.StartCoroutine(PutOn(player, collocations[section % collocations.Count]));
    }

    private IEnumerator ChangeLoop(GamePlayer player, EChangeOrderType order, float interval)
    {
        int index = 0;
        while (player != null)
        {
            yield return new WaitForSeconds(interval);
            List<Collocation> collocations = ItemBagLogic.Instance.GetAllCollocations();
            if (collocations.Count == 0)
                continue;
            index = order == EChangeOrderType.random ? Random.Range(0, collocations.Count) : (index + 1) % collocations.Count;
            IEnumerator itor = PutOn(player, collocations[index]);
            while (itor.MoveNext())
                yield return itor.Current;
        }
    }

    private IEnumerator PutOn(GamePlayer player, Collocation collocation)
    {
        List<ClothData> clothes = new List<ClothData>();
        foreach (BasicItem item in collocation.GetClothes())
            clothes.Add(new ClothData(item.m_nId));
        return player.RoleFitting.TryOnClothes(clothes.ToArray());
    }
}
