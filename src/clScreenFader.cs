using UnityEngine;

/// <summary>
/// The full-screen fade. Called once a frame with the same arguments until it answers false: the
/// first call starts at aFrom, later calls move the alpha toward aTo over aSeconds. pColor is what
/// covers the screen (its alpha the fade); aHideWhenDone clears it once the fade is over.
/// </summary>
public class clScreenFader
{
	public static Color	pColor = Color.black;
	public static bool	pVisible;

	private static bool		pFading;
	private static float	pElapsed;
	private static float	pFrom;
	private static float	pTo;

	public static bool mFade( int aDepth, Color aColor, float aFrom, float aTo, float aSeconds, bool aHideWhenDone )
	{
		// A fade asked for with other ends starts over, even when the last one was left unfinished.
		if ( !pFading || aFrom != pFrom || aTo != pTo )
		{
			pFading		= true;
			pElapsed	= 0.0f;
			pFrom		= aFrom;
			pTo			= aTo;
		}
		else
		{
			pElapsed += Time.deltaTime;
		}

		float lFactor = ( pElapsed >= aSeconds ) ? 1.0f : pElapsed / aSeconds;

		pColor		= aColor;
		pColor.a	= Mathf.Lerp( aFrom, aTo, lFactor );
		pVisible	= true;

		if ( lFactor >= 1.0f )
		{
			pFading		= false;
			pVisible	= !aHideWhenDone;
			return false;
		}
		return true;
	}
}
