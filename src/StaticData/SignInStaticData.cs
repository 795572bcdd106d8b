/*
 * Declares twelve empty subclasses of SignInReward from Protocols. None of them adds a member, so
 * they differ from the base and from each other only as distinct Type objects.
 */
using Protocols;

namespace StaticData
{
    public class SignInReward1 : SignInReward
    {
    }

    public class SignInReward2 : SignInReward
    {

    }

    public class SignInReward3 : SignInReward
    {

    }

    public class SignInReward4 : SignInReward
    {
    }

    public class SignInReward5 : SignInReward
    {
    }

    public class SignInReward6 : SignInReward
    {
    }

    public class SignInReward7 : SignInReward
    {
    }

    public class SignInReward8 : SignInReward
    {
    }

    public class SignInReward9 : SignInReward
    {
    }

    public class SignInReward10 : SignInReward
    {
    }

    public class SignInReward11 : SignInReward
    {
    }

    public class SignInReward12 : SignInReward
    {
    }
}
