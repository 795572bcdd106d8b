using UnityEngine;

/// <summary>
/// The shopping-street box of the world window, opened from its button and from the daily
/// activity's "go shopping" event.
/// </summary>
public class ShoppingStreetBox : MonoBehaviour
{
    public void SetViewVisble(bool visible)
    {
        gameObject.SetActive(visible);
        if (visible)
        {
            transform.SetAsLastSibling();
        }
    }
}
