/*
 * Applies a fixed draw order once, at Start. On UI objects it adds a Canvas if needed and sets
 * overrideSorting so sortingOrder takes effect. Otherwise it sets the order on every Renderer
 * found in children, including this object's own.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {
    public int order;
    public bool isUI = true;//如果脚本挂在UI上，则将此项改为true
    // Use this for initialization
    void Start () {
        if(isUI)//处理UI
        {
            //加入Canvas组件，否则无法改变ui层级    
            Canvas canvas = GetComponent<Canvas>();
            if (canvas==null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else//处理非UI
        {
            //获取renderer组件，以调整显示层级
            Renderer[] meshRenderer = GetComponentsInChildren<Renderer>();
            foreach(Renderer mr in meshRenderer)
            {
                mr.sortingOrder = order;
            }

        }
	}
}
