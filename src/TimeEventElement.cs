/*
 * Holds one scheduled callback: the time it is due, the handler to call, and an ordered argument
 * list built with PushParam. Time and handler are fixed at construction, and TimeEventQueue groups
 * elements by that time.
 */
using System.Collections;

public class TimeEventElement
{
    private float m_EventTime;
    private TimeEventHandler m_EventHandler;
    private ArrayList m_EventParam = new ArrayList();

    public TimeEventElement(float eventTime, TimeEventHandler eventHandler)
    {
        m_EventTime = eventTime;
        m_EventHandler = eventHandler;
    }

    public float EventTime
    {
        get { return m_EventTime; }
    }

    public TimeEventHandler EventHandler
    {
        get { return m_EventHandler; }
    }

    public ArrayList EventParam
    {
        get { return m_EventParam; }
    }

    public void PushParam(object objParam)
    {
        m_EventParam.Add(objParam);
    }
}
