/*
 * Applies a sorting layer name and sorting order to every Renderer under this object, including
 * inactive ones. Start re-applies the serialized values so that inspector settings take effect.
 */
using UnityEngine;

public class EffectDepth : MonoBehaviour
{
    [SerializeField]
    string m_SortingLayerName;

    [SerializeField]
    int m_SortingOrder = 0;

    void Start()
    {
        SortingLayerName = m_SortingLayerName;
        SortingOrder = m_SortingOrder;
    }

    public string SortingLayerName
    {
        set
        {
            m_SortingLayerName = value;
            // Renderers added after this setter runs keep their own sorting until the setter is
            // called again.
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer render in renders)
            {
                render.sortingLayerName = m_SortingLayerName;
            }
        }
        get
        {
            return m_SortingLayerName;
        }
    }

    public int SortingOrder
    {
        set
        {
            m_SortingOrder = value;
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer render in renders)
            {
                render.sortingOrder = m_SortingOrder;
            }
        }
        get
        {
            return m_SortingOrder;
        }
    }
}
