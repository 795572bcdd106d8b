/*
 * Gives a weighted random pick over mood buff records. StaticDataLoader calls OnInit by reflection
 * once Id and Rate are set, and OnInit adds the Id to a shared static list Rate times.
 * RandomBuffId then draws a uniform index from that list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SignInMoodBuffStaticData
    {
        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly Int32 Time;

        [ProtoMember(3)]
        public readonly Int32 Rate;

        static Dictionary<int, int> buffDict = new Dictionary<int, int>();
        static ArrayList buffList = new ArrayList();

        public static int RandomBuffId()
        {
            // 0 is returned when no record has been added yet.
            if (buffList.Count == 0)
                return 0;
            Random r = new Random();
            int index = r.Next(0, buffList.Count);

            return Convert.ToInt32(buffList[index]);
        }

        public void OnInit()
        {
            if(buffDict == null)
            {
                buffDict = new Dictionary<int, int>();
            }
            // An Id already seen is skipped, so only the first record's Rate counts for it.
            if (buffDict.ContainsKey(Id))
                return;
            if(buffList == null)
            {
                buffList = new ArrayList();
            }

            buffDict[Id] = Rate;

            // Example: Id 1 with Rate 3 and Id 2 with Rate 1 give [1,1,1,2], so Id 1 is drawn
            // three times in four; a Rate of zero or less adds nothing.
            for(int i = 0; i < Rate; i++)
            {
                buffList.Add(Id);
            }
        }
    }
}
