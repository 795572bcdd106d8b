/// <summary>
/// Reads an auction config's Item string as three integers (item id, count and duration), splitting
/// on '|' or ','. Any other piece count logs an error and leaves the fields unchanged, with
/// Duration defaulting to -1.
/// </summary>
public class AuctionItemParse
{
    public int ItemId;
    public int Count;
    public int Duration = -1;

    public void Parse(StaticData.AuctionConf conf)
    {
        if (!string.IsNullOrEmpty(conf.Item))
        {
            var items = conf.Item.Split(new char[]{'|', ','});
            if (items.Length == 3)
            {
                ItemId = int.Parse(items[0]);
                Count = int.Parse(items[1]);
                Duration = int.Parse(items[2]);
            }
            else
            { 
                GlobalFunc.LogError("item has error, activityId is: " + conf.ActivityId);
            }
        }
    }
}
