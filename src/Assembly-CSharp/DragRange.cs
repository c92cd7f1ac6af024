/*
 * Keeps the object's local position inside a box of size RangeMod centred on the parent's origin,
 * shrinking that box by the collider's size. Start reads the initial collider size, and Update
 * clamps each axis every frame. sm_ScaleVal resizes the sprite and collider from the scroll bar,
 * then recomputes the limit.
 */
using UnityEngine;

public class DragRange : MonoBehaviour
{
	[SerializeField]
	private UIScrollBar scb;

	private Vector2 Range = Vector2.zero;

	[SerializeField]
	private Vector2 RangeMod = new Vector2(640f, 480f);

	private Transform tranself;

	private UISprite uisp;

	private BoxCollider box;

	private Vector2 size = Vector2.zero;

	private Vector3 pos = Vector3.zero;

	private void Start()
	{
		tranself = base.transform;
		box = GetComponent<Collider>() as BoxCollider;
		size = new Vector2(box.size.x, box.size.y);
		uisp = GetComponent<UISprite>();
		// The limit is half the space left over: 640x480 with a 100x100 collider gives (270, 190),
		// so x stays within -270..270.
		Range = (RangeMod - size) / 2f;
	}

	private void Update()
	{
		pos = tranself.localPosition;
		if (pos.x < 0f - Range.x)
		{
			pos.x = 0f - Range.x;
		}
		else if (pos.x > Range.x)
		{
			pos.x = Range.x;
		}
		if (pos.y < 0f - Range.y)
		{
			pos.y = 0f - Range.y;
		}
		else if (pos.y > Range.y)
		{
			pos.y = Range.y;
		}
		tranself.localPosition = pos;
	}

	public void sm_ScaleVal()
	{
		// A scroll bar value from 0 to 1 maps to a side of 80 to 480; for example, 0.5 gives 280,
		// and the int cast truncates.
		int num = (int)Mathf.Lerp(80f, 480f, scb.value);
		size = new Vector2(num, num);
		box.size = new Vector3(num, num, 0f);
		uisp.width = num;
		uisp.height = num;
		Range = (RangeMod - size) / 2f;
	}
}
