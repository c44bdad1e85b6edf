/*
 * Awake records each sprite's and text's colour once, and one shared alpha then scales those
 * recorded alphas. FadeIn and FadeOut only set a target alpha unless asked to jump at once, Update
 * steps the alpha toward that target, and mApply writes the scaled colours. Renderers and texts
 * added to the arrays after Awake have no recorded colour.
 */
using UnityEngine;

using TMPro;

/// <summary>
/// Fades the colour of its sprites and texts in (to the colours they had at Awake) or out (to
/// transparent) over fadeTime, or at once when asked. It starts faded out.
/// </summary>
public class clMenuColorFader : MonoBehaviour
{
	public SpriteRenderer[]	spriteRenderers = new SpriteRenderer[0];
	public TextMeshPro[]	texts = new TextMeshPro[0];
	public float			fadeTime = 0.25f;

	private Color[]	pSpriteColors;
	private Color[]	pTextColors;
	private float	pAlpha;
	private float	pTargetAlpha;

	void Awake()
	{
		pSpriteColors = new Color[spriteRenderers.Length];
		for ( int i = 0; i < spriteRenderers.Length; i++ )
		{
			pSpriteColors[i] = spriteRenderers[i].color;
		}
		pTextColors = new Color[texts.Length];
		for ( int i = 0; i < texts.Length; i++ )
		{
			pTextColors[i] = texts[i].color;
		}

		pAlpha			= 0.0f;
		pTargetAlpha	= 0.0f;
		mApply();
	}

	public void FadeIn( bool aImmediately )
	{
		mFadeTo( 1.0f, aImmediately );
	}

	public void FadeOut( bool aImmediately )
	{
		mFadeTo( 0.0f, aImmediately );
	}

	private void mFadeTo( float aAlpha, bool aImmediately )
	{
		pTargetAlpha = aAlpha;
		if ( aImmediately )
		{
			pAlpha = aAlpha;
			mApply();
		}
	}

	void Update()
	{
		// Exact equality holds at the end because Min and Max clamp onto the target.
		if ( pAlpha == pTargetAlpha )
		{
			return;
		}

		// A full 0 to 1 sweep takes fadeTime: with 0.25 s and 0.05 s frames the step is 0.2, so
		// five frames.
		float lStep = Time.deltaTime / fadeTime;
		if ( pAlpha < pTargetAlpha )
		{
			pAlpha = System.Math.Min( pAlpha + lStep, pTargetAlpha );
		}
		else
		{
			pAlpha = System.Math.Max( pAlpha - lStep, pTargetAlpha );
		}
		mApply();
	}

	private void mApply()
	{
		for ( int i = 0; i < spriteRenderers.Length; i++ )
		{
			Color lColor = pSpriteColors[i];
			// Scaling rather than setting alpha keeps a sprite that was at 0.5 at Awake fading in
			// to 0.5, not 1.
			lColor.a *= pAlpha;
			spriteRenderers[i].color = lColor;
		}
		for ( int i = 0; i < texts.Length; i++ )
		{
			Color lColor = pTextColors[i];
			lColor.a *= pAlpha;
			texts[i].color = lColor;
		}
	}
}
