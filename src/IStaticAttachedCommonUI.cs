/*
 * Contract to attach, show, hide and free UI; the ShowUI arguments are all optional.
 */
using UnityEngine;

public interface IStaticAttachedCommonUI
{
    void AttachTo(Transform parentTran, bool top = false);

    void ShowUI(Transform parentTran = null, object uiData = null, bool top = false);

    void HideUI();

    void Free();
}
