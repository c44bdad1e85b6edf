using UnityEngine;

/// <summary>
/// Holds a scene object with its transform and its T component, found once on mAssign.
/// </summary>
public class clGenericHolder<T> where T : Component
{
	public GameObject	pObject;
	public Transform	pTransform;
	public T			pScript;

	public void mAssign( ref GameObject aObject )
	{
		pObject		= aObject;
		pTransform	= aObject.transform;
		pScript		= aObject.GetComponent<T>();
	}
}
