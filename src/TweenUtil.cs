/*
 * Tween easing and finish callback types, plus a three-value share-platform enum.
 */
using UnityEngine;

public delegate float TweenEaseFunc(float fFrom, float fTo, float fPercent);
public delegate void  TweenFinishCB();

public enum SharePlatform
{
    QQ = 0,
    MOMO,
    WeChat,
}
