/*
 * Holds one dance group's base info behind a plain get/set property, plus a public m_IsApplied
 * flag that starts false.
 */
using System;
using System.Collections.Generic;
using Protocols;
using EntityAttrValue = System.Collections.Generic.KeyValuePair<string, object>;

public class BasicDanceGroup
{
    private DanceGroupBaseInfo m_DanceGroupInfo;
    public Boolean m_IsApplied = false;

    public BasicDanceGroup()
    {
    }

    public DanceGroupBaseInfo DanceGroupInfo
    {
        get { return m_DanceGroupInfo; }
        set { m_DanceGroupInfo = value; }
    }
}
