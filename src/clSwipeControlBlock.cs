using UnityEngine;

public class clSwipeControlBlock : MonoBehaviour 
{
	public int 		index;
	public Vector2	blockSize;
	public bool		showSceneViewGizmos = true;
	
	/// <summary>
	/// Layout position under the cursor, written by the owning carousel; travel targets are its
	/// negation.
	/// </summary>
	public Vector3 	originalPosition;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnDrawGizmosSelected()
	{
		if ( showSceneViewGizmos == false )
		{
			return;
		}
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube( transform.position, blockSize );
	}
}
