/*
 * Creates a Body from the prefab under a parent, resets its local transform so it sits at the
 * parent's origin, and refreshes it for the given character.
 */
using UnityEngine;
public class BodyManager:MonoBehaviour
{
	/// <summary>
	/// The prefab is loaded once and then reused for every later call.
	/// </summary>
	private static Object temp = null;
	public static GameObject Load(PlayerCharacter _chr,GameObject _parent)
	{
		if (temp==null) {
			temp = Resources.Load("Items/UI/Body");
		}
		GameObject go = Instantiate(temp) as GameObject;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		
		Body body = go.GetComponent<Body>();
		if(body!=null) body.Refresh(_chr);
		else Debug.LogError("Body is null");
		return go;
	}
}
