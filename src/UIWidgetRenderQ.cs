/*
 * Keeps this object's renderer material queue one above, one below or equal to the target widget's
 * draw call queue, plus addRenderQ. The material is written only when the computed value changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetRenderQ : MonoBehaviour {
    public enum Type
    {
        Front,
        Back,
        Equal,
    }


    public int addRenderQ = 0;
	public UIWidget targetWidget;
	public Type type = Type.Front;

	public int renderQ = 3000;

    public void OnEnable()
    {
		renderQ = int.MinValue; // 故意設定成不一樣

		Update ();
    }
	public void Update () {

		if(targetWidget != null && targetWidget.drawCall)
		{
			var val = targetWidget.drawCall.renderQueue;
			if(type == Type.Front)
			{
				val++;
			}
			else if(type == Type.Back)
			{
				val--;
			}

			if(val != renderQ)
			{
				renderQ = val;
				// sharedMaterial changes the material asset used by every renderer that shares it,
				// not a per-object copy.
				GetComponent<Renderer>().sharedMaterial.renderQueue = renderQ + addRenderQ;
			}
		}
	}
}
