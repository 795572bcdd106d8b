/*
 * Holds the latest small and big month card state notifications and derives one combined status
 * from them. Each Init overload stores one notification by its type, and Clear drops both, so
 * IsInited stays false until both arrive again.
 */
using Protocols;

public class MonthCardData
{
    public PlayerActivityMonthCardStateNtf SmallMonthCardInfo;
    public PlayerActivityBigMonthCardStateNtf BigMonthCardInfo;

    public ACTIVITY_TARGET_STATUS_TYPE CardStatus
    {
        get
        {
            // Stays UNOPENED while either notification is missing.
            ACTIVITY_TARGET_STATUS_TYPE tmpStatus = ACTIVITY_TARGET_STATUS_TYPE.UNOPENED;

            if (IsInited)
            {
                // Example: small NOTCOMPLETED with big COMPLETED gives COMPLETED; small CLAIMED
                // with big NOTCOMPLETED passes neither test and gives CLAIMED.
                if (SmallMonthCardInfo.cardStatus == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED && BigMonthCardInfo.cardStatus == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED)
                {
                    tmpStatus = ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED;
                }
                else if (SmallMonthCardInfo.cardStatus == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED || BigMonthCardInfo.cardStatus == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
                {
                    tmpStatus = ACTIVITY_TARGET_STATUS_TYPE.COMPLETED;
                }
                else
                {
                    tmpStatus = ACTIVITY_TARGET_STATUS_TYPE.CLAIMED;
                }
            }

            return tmpStatus;
        }
    }

    public bool IsInited
    {
        get
        {
            return SmallMonthCardInfo != null && BigMonthCardInfo != null;
        }
    }

    public void Init(PlayerActivityMonthCardStateNtf ntf)
    {
        SmallMonthCardInfo = ntf;
    }

    public void Init(PlayerActivityBigMonthCardStateNtf ntf)
    {
        BigMonthCardInfo = ntf;
    }

    public void Clear()
    {
        SmallMonthCardInfo = null;
        BigMonthCardInfo = null;
    }
}
