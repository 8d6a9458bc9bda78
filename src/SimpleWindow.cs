/*
 * Slides the window content to its local origin over MoveTime, then keeps the Show coroutine
 * running until the window reports Closed.
 */
using System.Collections;
using UnityEngine;
					
public class SimpleWindow : BaseWindow
{
	public float MoveTime;
	
	public IEnumerator Show()
	{
		yield return StartCoroutine(MoveContent(Vector3.zero));
		
		while (WindowStatus != Status.Closed)
		{
			yield return null;
		}
	}
	
	IEnumerator MoveContent(Vector3 endPos)
	{
		Vector3 startPos = Content.transform.localPosition; 
		float t = 0;
		
		while (t < MoveTime)
		{
			float nt = Mathf.Clamp01(t/MoveTime);
			Content.transform.localPosition = Vector3.Slerp(startPos, endPos, nt);
			yield return 0;
			t += tk2dUITime.deltaTime;
		}
		
		// The loop stops while progress is still below 1, so the end position is set exactly here;
		// with MoveTime at zero or less, only this snap happens.
		Content.transform.localPosition = endPos;
	}
}
