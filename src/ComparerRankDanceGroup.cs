/*
 * Orders dance groups by ascending DanceGroupInfo.rank, and groups with equal ranks compare as
 * equal.
 */
using System.Collections.Generic;

public class ComparerRankDanceGroup : IComparer<BasicDanceGroup>
{
    public int Compare(BasicDanceGroup left, BasicDanceGroup right)
    {
        if (left.DanceGroupInfo.rank < right.DanceGroupInfo.rank)
            return -1;
        
        if (left.DanceGroupInfo.rank > right.DanceGroupInfo.rank)
            return 1;

        return 0;
    }
}
