/*
 * Holds one jewel's upgrade link: the id and count of the item it needs and the id of the jewel
 * that needs it, where a value of zero or below means none.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoneNode
{
    public int needId;

    public int needCount;

    public int ParentId;

    public bool HasParent
    {
        get
        {
            return this.ParentId > 0;
        }
    }

    public bool HasNeedItem
    {
        get
        {
            return this.needId > 0;
        }
    }
}
