/*
 * Plain data holders for mall recommend caching and custom recommend items.
 */
using UnityEngine;

public class MallRecommendCache
{
    public int section;
    public Protocols.ESex sex;
    public int count;
}


//自定义的推荐小项
public class CustomMallRecommendItem
{
    public int flag;
    public CommonItemInfo itemInfo;
}
