using UnityEngine;

/// <summary>
/// A button: a touch that begins on its 2D collider, seen through the menu camera while input is
/// enabled, posts notificationName and calls targetMethod on target (either may be left empty).
/// </summary>
public class clMenuTouchComponent : MonoBehaviour
{
	public string		notificationName;
	public GameObject	target;
	public string		targetMethod;

	private bool		pInputEnabled = true;
	private Collider2D	pCollider;

	private static int	pTapFrame = -1;	// a touch presses one button only, not the one a tap uncovers

	void Awake()
	{
		pCollider = GetComponent<Collider2D>();
	}

	public void SetInputEnabled( bool aEnabled )
	{
		pInputEnabled = aEnabled;
	}

	void Update()
	{
		if ( !pInputEnabled || pTapFrame == Time.frameCount )
		{
			return;
		}

		for ( int i = 0; i < Input.touchCount; i++ )
		{
			Touch lTouch = Input.GetTouch( i );
			if ( lTouch.phase != TouchPhase.Began )
			{
				continue;
			}

			Vector3 lPoint = clMenuManager.GetInstance().pMenuCameraObject.ScreenToWorldPoint( lTouch.position );
			if ( pCollider == Physics2D.OverlapPoint( new Vector2( lPoint.x, lPoint.y ) ) )
			{
				pTapFrame = Time.frameCount;
				mTap();
				return;
			}
		}
	}

	private void mTap()
	{
		if ( !string.IsNullOrEmpty( notificationName ) )
		{
			clNotificationCenter.PostNotification( this, notificationName );
		}
		if ( target != null && !string.IsNullOrEmpty( targetMethod ) )
		{
			target.SendMessage( targetMethod );
		}
	}
}
