namespace StaticData
{
    /// <summary>
    /// Kinds of activity the activity centre and the activity tables name.
    /// </summary>
    public enum ACTIVITY_TYPE
    {
        None = 0,
        OnlineReward = 1,
        DoubleReward = 2,
        SevenDayTarget = 3,
        ItemExchange = 4,
        FirstRechargeDouble = 5,
        FirstChargeReward = 6,
        SevenDayCrazy = 7,
        ScrapeLottery = 8,
        CoupleDate = 9,
        Compensate = 10,
        PlayerCompensate = 11,
        TotalOnlineGift = 12,
        ShoppingStreet = 13,
        DiscountBuy = 14,
        StarDance = 15,
        DailyActivity = 16,
        Roulette = 17,
        SecretZone = 18,
        MonthCard = 19,
        BigMonthCard = 20,
        SevenLogin = 21,
        MallRecommend = 22,
        Indiana = 23,
        Auction = 24,
        AuctionDark = 25,
        ItemHock = 26,
        // the activity centre's pages whose types no caller names: their tables and notices imply them
        TotalOnline = 27,
        TotalRecharge = 28,
        TotalConsumption = 29,
        DayRecharge = 30,
        DiscountGiftPackage = 31,
    }
}
