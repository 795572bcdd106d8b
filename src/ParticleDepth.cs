/*
 * On Awake, applies the configured sorting layer and order to every Renderer on this object and
 * its children. Renderers added later are not affected.
 */
using UnityEngine;

public class ParticleDepth : MonoBehaviour
{
    public string SortingLayerName;
    public int SortingOrder = 0;

    void Awake()
    {
        Renderer[] childtrans = gameObject.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < childtrans.Length; i++)
        {
            childtrans[i].sortingOrder = SortingOrder;
            childtrans[i].sortingLayerName = SortingLayerName;
        }
    }
}
