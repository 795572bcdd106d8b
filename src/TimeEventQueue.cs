/*
 * Priority queue of timed events ordered by ascending time. Elements are kept in one FIFO queue
 * per time inside a SortedDictionary. Dequeue returns the first element enqueued at the earliest
 * time, and NextEventTime peeks at that time.
 */
using System.Collections.Generic;

public class TimeEventQueue
{
    /// <summary>
    /// Float keys match only when exactly equal, so nearly equal times get separate buckets.
    /// </summary>
    private SortedDictionary<float, Queue<TimeEventElement>> m_AllEvent = new SortedDictionary<float, Queue<TimeEventElement>>();

    public void Enqueue(TimeEventElement timeEventElem)
    {
        Queue<TimeEventElement> queueTimeEvent = null;
        if (!m_AllEvent.TryGetValue(timeEventElem.EventTime, out queueTimeEvent))
        {
            queueTimeEvent = new Queue<TimeEventElement>();
            m_AllEvent.Add(timeEventElem.EventTime, queueTimeEvent);
        }
        queueTimeEvent.Enqueue(timeEventElem);
    }

    public TimeEventElement Dequeue()
    {
        TimeEventElement timeEventElem = null;
        if (m_AllEvent.Count > 0)
        {
            Queue<TimeEventElement> firstEvent = null;
            // A SortedDictionary enumerates in ascending key order, so the first value is the
            // earliest bucket.
            foreach (Queue<TimeEventElement> queue in m_AllEvent.Values)
            {
                firstEvent = queue;
                break;
            }

            timeEventElem = firstEvent.Dequeue();
            if (firstEvent.Count == 0)
            {
                // An emptied bucket is removed so the next call sees the next time. Two events at
                // 1.5 leave the 1.5 bucket only after both are taken.
                m_AllEvent.Remove(timeEventElem.EventTime);
            }
        }

        // Null when the queue is empty.
        return timeEventElem;
    }

    public void Clear()
    {
        if (m_AllEvent.Count > 0)
        {
            foreach (Queue<TimeEventElement> queue in m_AllEvent.Values)
            {
                queue.Clear();
            }
            m_AllEvent.Clear();
        }
    }

    public float NextEventTime()
    {
        // -1 is returned when there are no events.
        float time = -1f;

        if (m_AllEvent.Count > 0)
        {
            foreach (float key in m_AllEvent.Keys)
            {
                time = key;
                break;
            }
        }

        return time;
    }
}
