using UnityEngine;

/// <summary>
/// A bar filled from 0 to 1: the fill transform's localScale.x is the value.
/// </summary>
public class clMenuGauge : MonoBehaviour
{
	public Transform fill;

	public void SetValue( float aValue )
	{
		Vector3 lScale	= fill.localScale;
		fill.localScale	= new Vector3( aValue, lScale.y, lScale.z );
	}
}
