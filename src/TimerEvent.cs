/*
 * Callback type that receives a TimeEventElement when it is invoked.
 */
using UnityEngine;

public delegate void TimeEventHandler(TimeEventElement timeEventElem);
