// Part of the game server's plain stand-in (see Program.cs): the monthly sign-in, its moods and its make-up days. The
// rewards are the stand-in's (ActivityConfig.SignInRewards); the moods' buffs and the make-up costs are the game's own
// rows (signin.json, buff.json, replenishsigncostconf.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// A role's sign-ins of this month, in the order it signed (a made-up day comes last), and its make-ups.
    /// </summary>
    public class SignInState
    {
        public int Month = DateTime.Today.Month;
        public List<SignInRecordEx> Records = new List<SignInRecordEx>();
        public int Replenished;
    }

    public static class SignInHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_REQ] = (server, conn, body) =>
            {
                SignInState state = State(conn.Role);
                conn.Send(new GetSignInRewardListRsp { month = state.Month, listSignInReward = Rewards(state.Month), listSignInRecord = state.Records });
            };
            Handlers.Map[ProtoID.CMD_SIGNIN_GET_SIGN_IN_STATE_REQ] = (server, conn, body) =>
            {
                SignInState state = State(conn.Role);
                conn.Send(new GetSignInStateRsp
                {
                    alreadySignIn = SignedToday(state), listSignInRecord = state.Records, month = state.Month,
                    leftReplenishSignTimes = Math.Max(0, ActivityHandlers.GameData.GetCount(typeof(ReplenishSignCostConf)) - state.Replenished), alreadyReplenishSignTimes = state.Replenished,
                });
            };
            Handlers.Map[ProtoID.CMD_SIGNIN_SIGN_IN_REQ] = SignIn;
            Handlers.Map[ProtoID.CMD_SIGNIN_SET_SIGN_IN_MOOD_REQ] = SetMood;
        }

        /// <summary>The month's rewards, one a day of the month: the first sign-in of the month gets the first.</summary>
        public static List<SignInReward> Rewards(int month)
        {
            return ActivityHandlers.Config.SignInRewards.Take(DateTime.DaysInMonth(DateTime.Today.Year, month)).ToList();
        }

        /// <summary>The role's sign-ins, begun anew in a new month.</summary>
        public static SignInState State(World.Role role)
        {
            SignInState state = role.Part<SignInState>();
            if (state.Month != DateTime.Today.Month)
            {
                state.Month = DateTime.Today.Month;
                state.Records.Clear();
                state.Replenished = 0;
            }
            return state;
        }

        private static bool SignedToday(SignInState state)
        {
            return state.Records.Any(r => !r.isReplenishSign && r.time.Date == DateTime.Today);
        }

        /// <summary>
        /// Signs today, or makes up the first day of the month before today that has no sign-in (for the next make-up's
        /// cost: MoneyType 5 in coupons, then M coins, else M coins). The sign-in gets the month's next reward, doubled for a VIP of
        /// the reward's level.
        /// </summary>
        private static void SignIn(Server server, Connection conn, ProtoBody body)
        {
            SignInReq req = (SignInReq)body;
            World.Role role = conn.Role;
            SignInState state = State(role);
            SignInRsp rsp = new SignInRsp { month = state.Month };
            List<SignInReward> rewards = Rewards(state.Month);
            DateTime today = DateTime.Today;
            DateTime missed = Enumerable.Range(1, today.Day - 1).Select(d => new DateTime(today.Year, today.Month, d))
                .FirstOrDefault(d => !state.Records.Any(r => r.time.Date == d));
            ReplenishSignCostConf cost = ActivityHandlers.GameData.GetDataEnumerator<ReplenishSignCostConf>().FirstOrDefault(c => c.Times == state.Replenished + 1);
            if (state.Records.Count >= rewards.Count)
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else if (req.istoday && SignedToday(state))
            {
                rsp.error = ErrorID.SignIn_AlreadySignIn;
            }
            else if (!req.istoday && (missed == default(DateTime) || cost == null))
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else if (!req.istoday && !ItemBagHandlers.Pay(role, cost.MoneyType == 5 ? EPayType.CouponOrCurrencyM : EPayType.CurrencyM, cost.Value))
            {
                rsp.error = ErrorID.NotEnoughCurrencyM;
            }
            else
            {
                state.Replenished += req.istoday ? 0 : 1;
                SignInReward reward = rewards[state.Records.Count];
                state.Records.Add(new SignInRecordEx { time = req.istoday ? DateTime.Now : missed, isReplenishSign = !req.istoday });
                bool twice = reward.DoubleCondType == (int)EDoubleCondType.VIP && role.Long("IsVIP") != 0 && role.Long("VIPLevel") >= reward.DoubleCondValue;
                int count = reward.ItemCount * (twice ? 2 : 1);
                ItemBagHandlers.Give(role, EItemActionSrc.SignIn, new List<ItemAddInfo>
                {
                    new ItemAddInfo { itemId = role.Sex == (byte)ESex.Male ? reward.MaleItemId : reward.FemaleItemId, itemCount = count, itemDuration = reward.ItemTime },
                });
                rsp.error = ErrorID.Success;
            }
            rsp.listNewSignInRecord = state.Records;
            rsp.leftReplenishSignTimes = Math.Max(0, ActivityHandlers.GameData.GetCount(typeof(ReplenishSignCostConf)) - state.Replenished);
            rsp.alreadyReplenishSignTimes = state.Replenished;
            conn.Send(rsp);
            if (rsp.error == ErrorID.Success)
            {
                ActivityHandlers.TargetsChanged(role);
            }
        }

        /// <summary>
        /// The mood of the role's last sign-in, with a buff of the moods' buffs (drawn by their rates) described.
        /// </summary>
        private static void SetMood(Server server, Connection conn, ProtoBody body)
        {
            SetSignInMoodReq req = (SetSignInMoodReq)body;
            SignInState state = State(conn.Role);
            SetSignInMoodRsp rsp = new SetSignInMoodRsp { moodId = req.moodId, month = state.Month };
            if (req.month != state.Month)
            {
                rsp.error = ErrorID.SignIn_MonthInvalid;
                rsp.listNewSignInReward = Rewards(state.Month);
            }
            else if (state.Records.Count == 0 || req.moodId <= 0)
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else
            {
                state.Records[state.Records.Count - 1].moodId = req.moodId;
                BuffStaticData buff = ActivityHandlers.GameData.GetDataById<BuffStaticData>(SignInMoodBuffStaticData.RandomBuffId());
                rsp.buffDesc = buff != null ? buff.Desc : string.Empty;
                rsp.error = ErrorID.Success;
            }
            conn.Send(rsp);
        }
    }
}
