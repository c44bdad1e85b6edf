/*
 * A drag-and-fling carousel. Every block is parented to a generated cursor object and laid out in
 * a row, or in a downward column when verticalControl is set. The cursor slides so that a chosen
 * block sits at this control's origin. Update follows the first touch or the held mouse button
 * while contact lasts. On release it picks a block from the nearest index plus a momentum fling,
 * then eases toward it until it snaps and goes idle. While the cursor moves, blocks are scaled or
 * hidden by their distance from a pivot.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider2D))]
public class clSwipeControl : MonoBehaviour 
{
	/// <summary>
	/// Chooses how UpdateBlockScales sizes visible blocks: SCALE_DEFAULT shrinks them across the
	/// whole range, SCALE_BORDER shrinks them only in the outer band, and SCALE_NONE only toggles
	/// visibility.
	/// </summary>
	public enum SCALE_MODE
	{
		SCALE_DEFAULT = 0,
		SCALE_BORDER,
		SCALE_NONE
	}

	/// <summary>
	/// How far a drag may carry the cursor past cursorMax or cursorMin before
	/// CapCursorPositionVector clamps it and clears momentum.
	/// </summary>
	public float 					overSwipeTolerance	= 1.0f;
	/// <summary>
	/// Awake rescales this by 768 divided by the screen height, so on a 1536-pixel-tall screen the
	/// default 0.01 becomes 0.005.
	/// </summary>
	public float 					screenToSwipeRatio	= 0.01f;
	public float 					momentumDecay = 0.85f;
	public float					momentumAcc = 0.0001f;
	/// <summary>
	/// Read only for vertical flings; horizontal flings use a fixed divide by 5 instead.
	/// </summary>
	public float					momentumIndexFlingMultiplier = 0.005f;
	/// <summary>
	/// A glide starts at autoControlMaxSpeed and gains autoControlAccelFactor per second. Within
	/// autoControlSnapDistance the cursor jumps onto its target and goes idle.
	/// </summary>
	public float					autoControlMaxSpeed = 7.0f;
	public float					autoControlAccelFactor = 0.5f;
	public float					autoControlSnapDistance = 0.008f;
	public bool						isInputEnabled		= true;
	public bool						verticalControl		= false;

	public bool						touchEventsEnabled	= false;
	public string					touchDownNotification;
	public string					touchUpNotification;

	public Vector2					blockSize;
	public Vector2					blockSpacing;
	public Vector2					scalePivotOffset	= Vector2.zero;
	/// <summary>
	/// Distances from the scale pivot along the control axis: inside scaleDownDistance blocks scale
	/// by mode, between the two distances they shrink toward zero, and beyond
	/// scaleInvisibleDistance they are deactivated.
	/// </summary>
	public float					scaleDownDistance	= 4.0f;
	public float					scaleInvisibleDistance = 5.0f;

	public SCALE_MODE				scaleMode;
	public int						hintMinIndex;		// Restricts the scroll to this point to maintain other blocks showing
	public int						hintMaxIndex;		// Restricts the scroll to this point to maintain other blocks showing

	public List<clSwipeControlBlock>blocks;

	public bool						showSceneViewGizmos	= 	true;

	private Camera					pCamera;
	/// <summary>
	/// Created in Awake as a child of this object; every block hangs under it, so moving its local
	/// position scrolls them all.
	/// </summary>
	private GameObject				cursor;
	/// <summary>
	/// True while contact on this control lasts. cursorAutoControl is true while the cursor eases
	/// toward cursorTargetPosition instead of following input.
	/// </summary>
	private bool					isRollOverStateOn;
	private bool					cursorAutoControl;
	public  bool					isIdle;		// Current status of cursor (moving or idle)
	/// <summary>
	/// Horizontally cursorMax is the upper x bound and cursorMin the lower one. Vertically the
	/// comparisons flip, so cursorMax is the lower y bound and cursorMin the upper one.
	/// </summary>
	private float					cursorMax;	// Max positive offset of cursor
	private float					cursorMin;	// Max negative offset of cursor
	private Vector2					lastScreenTouchPosition;
	/// <summary>
	/// A signed fling built up while dragging and read on release. It is zeroed whenever a bound is
	/// hit or SnapToBlockIndex runs.
	/// </summary>
	private float					momentum;
	private Vector3					cursorTargetPosition;
	private Vector3					cursorTargetVelocity;
	private float					smoothDampVelocity;
	private float					autoControlCurrentSpeed;

	private float					poolActiveIndexIntervalAcc;	// Used to update the active index a certain number of times in a second.
	public  int						activeIndex;
	public  bool					poolActiveIndex;
	/// <summary>
	/// Shared by every instance. It is set by whichever control has contact and cleared when that
	/// control loses it; while it is set, hit tests use only the SwipeControl layer.
	/// </summary>
	private static bool				swipeControlHasGrip;
	private int						layerMaskSwipeControl;

	private static clSwipeControl lastKnownInstance = null;


	/// <summary>
	/// Unity's == null also holds for a destroyed object, so the lock is cleared and reads as free
	/// once the most recently awoken control is gone.
	/// </summary>
	public static bool SwipeControlHasInputLock()
	{
		if ( lastKnownInstance == null )
		{
			swipeControlHasGrip = false;
		}
		return swipeControlHasGrip;
	}
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		pCamera = clMenuManager.GetInstance().pMenuCameraObject;

		if ( pCamera == null )
		{
			Debug.Log ("ERROR: No Menu Camera Found!");
		}

		isRollOverStateOn	= false;
		cursorAutoControl	= false;
		isIdle				= true;

		cursor = new GameObject("Cursor");
		cursor.transform.parent = this.transform;
		cursor.transform.localPosition = Vector3.zero;

		// Scale the momentum and speed accounting for screen dimensions (aka resolution)
		screenToSwipeRatio *= 768.0f/Screen.height;

		// Blocks present at load get consecutive indices in list order and the control's
		// blockSize, and they move under the cursor before offsets are computed.
		int inc = 0;
		foreach( clSwipeControlBlock block in blocks )
		{
			block.blockSize =blockSize;
			block.index = inc++;
			GameObject blockObject = block.gameObject;
			blockObject.transform.parent = cursor.transform;
		}

		UpdateBlockOffsets();

		activeIndex				= 0;
		poolActiveIndexIntervalAcc = 0.0f;

		int layerNum = LayerMask.NameToLayer("SwipeControl");
		gameObject.layer = layerNum;
		layerMaskSwipeControl = 1 << layerNum;

		lastKnownInstance = this;
	}

	private void UpdateBlockOffsets()
	{
		// Lays blocks out from the cursor origin, stepping by size plus spacing to the right, or
		// downward in vertical mode, and stores each slot in originalPosition. With five blocks at
		// pitch 2, the slots are x 0, 2, 4, 6 and 8, and runX ends at 10.
		float runX = 0.0f;
		float runY = 0.0f;
		float moveIncX = 0.0f;
		float moveIncY = 0.0f;
		foreach( clSwipeControlBlock block in blocks )
		{
			moveIncX = verticalControl ? 0.0f : block.blockSize.x + blockSpacing.x;
			moveIncY = verticalControl ? (block.blockSize.y + blockSpacing.y) : 0.0f;

			Vector3 iL = new Vector3( runX, runY, block.transform.localPosition.z );
			block.transform.localPosition = iL;

			block.originalPosition = iL;

			runX += moveIncX;
			runY -= moveIncY;
		}

		// moveIncX and moveIncY keep the last block's pitch, so these bounds assume equal block
		// sizes. Horizontally, hintMinIndex 2 gives cursorMax -4, so block 2 is the lowest block
		// that can reach the origin.
		cursorMax = 0.0f;
		if ( hintMinIndex != 0 )
		{
			// Max cursor is tied to lowest index
			if ( verticalControl == false )
			{
				cursorMax	= -(moveIncX * ( (hintMinIndex >= blocks.Count - 1) ? blocks.Count - 1 : hintMinIndex ));
			}
			else
			{
				cursorMax	= moveIncY * ( (hintMinIndex >= blocks.Count - 1) ? blocks.Count - 1 : hintMinIndex );
			}
		}
		// Without hints, cursorMin is the negated slot of the last block (-8 above). hintMaxIndex
		// 1 gives -(10 - 2*2) = -6, so block 3 is the furthest block that can reach the origin. An
		// index at or past the last block gives 0. Vertical bounds have the same magnitudes with
		// the sign flipped.
		if ( blocks.Count > 0 )
		{
			// Min cursor is tied to the amount of blocks * the block increment offset
			if ( hintMaxIndex > 0 )
			{
				if ( verticalControl == true )
				{
					cursorMin	= -(runY + moveIncY * ( (hintMaxIndex >= blocks.Count - 1) ? blocks.Count : hintMaxIndex + 1) );
				}
				else
				{
					cursorMin	= -(runX - moveIncX * ( (hintMaxIndex >= blocks.Count - 1) ? blocks.Count : hintMaxIndex + 1) );
				}
			}
			else
			{
				cursorMin	= (verticalControl ? -(runY + moveIncY) : -(runX - moveIncX));
			}
		}
		else
		{
			cursorMin = 0.0f;
		}
	}

	private void UpdateBlockScales()
	{
		// Measured in world units, along the control axis only, from this transform plus
		// scalePivotOffset.
		foreach( clSwipeControlBlock block in blocks )
		{
			float distance = 0.0f;

			if ( verticalControl == false )
			{
				distance	= Mathf.Abs( scalePivotOffset.x + this.transform.position.x - block.transform.position.x );
			}
			else
			{
				distance	= Mathf.Abs( scalePivotOffset.y + this.transform.position.y - block.transform.position.y );
			}

			if ( distance > scaleInvisibleDistance )
			{
				block.gameObject.SetActive( false );
			}
			else
			{
				block.gameObject.SetActive( true );

				// Scale goes from 1 at the pivot to 0.5 at scaleDownDistance, then down to 0 at
				// scaleInvisibleDistance. With distances 4 and 5, a block at 2 gets c 0.5 and
				// scale 0.75, and a block at 4.5 gets t 0.5 and scale 0.25. A zero-width band is
				// divided by 0.0001 instead.
				if ( scaleMode == SCALE_MODE.SCALE_DEFAULT )
				{
					if ( distance > scaleDownDistance )
					{
						// if we are in the zone that can hide...
						float t = 1.0f - ( distance - scaleDownDistance )  / ((scaleInvisibleDistance - scaleDownDistance) == 0 ? 0.0001f : (scaleInvisibleDistance - scaleDownDistance));
						block.transform.localScale = Vector3.Lerp( new Vector3(0,0,0), new Vector3(0.5f,0.5f,0.5f), t );
					}
					else
					{
						// if we in the zone that we can scale...
						float c = 1.0f - ( distance / ((scaleDownDistance == 0 ? 0.0001f : scaleDownDistance)) );
						block.transform.localScale = Vector3.Lerp( new Vector3(0.5f,0.5f,0.5f), new Vector3(1.0f,1.0f,1.0f), c );
					}
				}

				// Full size inside scaleDownDistance, shrinking from 1 to 0 only across the outer
				// band.
				if ( scaleMode == SCALE_MODE.SCALE_BORDER )
				{
					if ( distance > scaleDownDistance )
					{
						// if we are in the zone that can hide...
						float t = 1.0f - ( distance - scaleDownDistance )  / ((scaleInvisibleDistance - scaleDownDistance) == 0 ? 0.0001f : (scaleInvisibleDistance - scaleDownDistance));
						block.transform.localScale = Vector3.Lerp( new Vector3(0,0,0), new Vector3(1,1,1), t );
					}
					else
					{
						block.transform.localScale = new Vector3(1,1,1);
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Disabled input also freezes any glide in progress and all block scaling.
		if ( isInputEnabled == false )
		{
			return;
		}

		bool 	hasTouched		= false;
        bool    hasUntouched    = false;
		Vector2 touchPosition	= Vector2.zero;

		// Only the first touch counts. An Ended touch still counts as contact this frame and also
		// flags the release, so the drag ends on the following frame.
		if ( Input.touchCount > 0 )
		{
            Touch t = Input.GetTouch(0);
            touchPosition = t.position;

            Vector3 screenPointToWorld = pCamera.ScreenToWorldPoint( t.position );
            Vector2 v2 = new Vector2( screenPointToWorld.x, screenPointToWorld.y );

            // OverlapPoint returns a single collider, so contact counts only when that collider is
            // this control's own.
            if( swipeControlHasGrip == true )
            {
                if( this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2, layerMaskSwipeControl) )
                {
                    if(t.phase == TouchPhase.Ended)
                        hasUntouched = true;

                    hasTouched = true;
                }
            }

            else if( this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(v2) )
            {
                if( t.phase == TouchPhase.Ended )
                    hasUntouched = true;

                hasTouched = true;
            }
        }

		// MOUSE SIM
		if ( SystemInfo.deviceType == DeviceType.Desktop && Input.GetButton("Fire1"))
		{
			touchPosition 		= Input.mousePosition;

			Vector3 mP = pCamera.ScreenToWorldPoint( Input.mousePosition );
			Vector2 mV2 = new Vector2( mP.x, mP.y );

			if ( swipeControlHasGrip == true )
			{
				if ( this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mV2,layerMaskSwipeControl ) )
				{
					hasTouched = true;
				}
			}
			else
			{
				if ( this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(mV2) )
				{
					hasTouched = true;
				}
			}
		}

		// Take into account the cursor's scale - ** if it is rebased to local cursor - rebase it back to worldspace. **
		touchPosition = cursor.transform.InverseTransformPoint(touchPosition);

		if ( hasTouched == true )
		{
			
			swipeControlHasGrip = true;
			
			// On the first contact frame the drag starts and any glide is cancelled. Seeding the
			// last position makes this frame's delta zero.
			if ( isRollOverStateOn == false )
			{
				isRollOverStateOn 		= true;
				cursorAutoControl 		= false;
				isIdle					= false;
				lastScreenTouchPosition	= touchPosition;

				if ((touchEventsEnabled == true) && (!string.IsNullOrEmpty (touchDownNotification)))
				{
					clNotificationCenter.PostNotification (this, touchDownNotification);
				}
			}
			else
			{
                if (hasUntouched == true)
                {
					// Only send the Up notification if we recieve all touch events.
					if ((touchEventsEnabled == true) && (!string.IsNullOrEmpty (touchUpNotification)))
					{
						clNotificationCenter.PostNotification (this, touchUpNotification);
					}
				}
			}
		}
		else 
		{
			// The release path below runs on this same frame, because cursorAutoControl is still
			// false.
			if ( isRollOverStateOn == true )
			{
				isRollOverStateOn = false;

				// Only the instance that held the contact releases the shared grip.
				swipeControlHasGrip = false;
			}
		}
		
		
		if ( cursorAutoControl == true )
		{
			if ( isIdle == false )
			{
				// Each frame covers speed*deltaTime of the remaining gap, which is about 12% at
				// speed 7 and 60 fps, and the speed keeps growing. On the snap, activeIndex is
				// updated.
				Vector2 autoControlPosition = cursor.transform.localPosition;
				
				if ( verticalControl == false )
				{
					autoControlPosition.x 		+= (cursorTargetPosition.x - autoControlPosition.x) * autoControlCurrentSpeed * Time.deltaTime;

					if ( Mathf.Abs(cursorTargetPosition.x - autoControlPosition.x) < autoControlSnapDistance )
					{
						autoControlPosition.x = cursorTargetPosition.x;
						isIdle = true;
						activeIndex = GetNearestIndex();
					}
				}
				else
				{
					autoControlPosition.y 		+= (cursorTargetPosition.y - autoControlPosition.y) * autoControlCurrentSpeed * Time.deltaTime;
					
					if ( Mathf.Abs(cursorTargetPosition.y - autoControlPosition.y) < autoControlSnapDistance )
					{
						autoControlPosition.y = cursorTargetPosition.y;
						isIdle = true;
						activeIndex = GetNearestIndex();
					}
				}
				
				CapCursorPositionVector( ref autoControlPosition );
				
				autoControlCurrentSpeed += autoControlAccelFactor * Time.deltaTime;

				cursor.transform.localPosition = autoControlPosition;
			}
		}
		else
		{ 
			if ( isRollOverStateOn == true )
			{
				// Calculate momentum
				Vector2 motionDelta = touchPosition - lastScreenTouchPosition;
				if ( verticalControl == true)
				{
					motionDelta.x = 0.0f;
				}
				else
				{
					motionDelta.y = 0.0f;
				}
				
				Vector2 finalMotionDelta = cursor.transform.localPosition; 
				finalMotionDelta += motionDelta * screenToSwipeRatio;
				
				// Based on motion per second between gestures floored.
				momentum 	+= ((motionDelta.x + motionDelta.y) / (Time.deltaTime == 0 ? 0.0001f : Time.deltaTime) ) * momentumAcc;
				momentum 	*= momentumDecay;
				
				CapCursorPositionVector(ref finalMotionDelta);
				
				cursor.transform.localPosition = finalMotionDelta;
				
				lastScreenTouchPosition = touchPosition;
			}
			else
			{
				// A cursor past a bound glides back to block 0 or to the last block; otherwise the
				// nearest block is shifted by the fling. This path also runs on the first frame
				// without contact, which settles the cursor onto a block.
				Vector2 cursorPos = cursor.transform.localPosition;
				
				// Is the cursor over?
				if ( verticalControl == false )
				{
					if ( cursorPos.x > cursorMax )
					{
						TravelToBlockIndex(0);
					}
					else if ( cursorPos.x < cursorMin )
					{
						TravelToBlockIndex(blocks.Count - 1);
					}
					else
					{
						// Get the nearest index
						int nearestIndex = GetNearestIndex();
						float absMomentum	= Mathf.Abs(momentum);
						// The offset is round(|momentum|*2), and negative momentum moves toward
						// higher indices. Momentum -0.8 gives round(1.6) = 2 blocks past the
						// nearest one, then the index is clamped to the list.
						int indexController = Mathf.RoundToInt((absMomentum * 10) / 5.0f );
						
						if ( momentum < 0 )
						{
							nearestIndex += indexController;
						}
						else
						{
							nearestIndex -= indexController;
						}
						
						if ( nearestIndex < 0 ) { nearestIndex = 0; }
						if ( nearestIndex >= blocks.Count ) { nearestIndex = blocks.Count - 1; }
						
						TravelToBlockIndex( nearestIndex );
					}
				}
				else
				{
					if ( cursorPos.y < cursorMax )
					{
						TravelToBlockIndex(0);
					}
					else if ( cursorPos.y > cursorMin )
					{
						TravelToBlockIndex(blocks.Count - 1);
					}
					else
					{
						// Get the nearest index
						int nearestIndex = GetNearestIndex();
						float absMomentum	= Mathf.Abs(momentum);
						// With the default multiplier, momentum must exceed 10 before the offset
						// reaches 1. Here positive momentum moves toward higher indices.
						int indexController = Mathf.RoundToInt((absMomentum * 10) * momentumIndexFlingMultiplier );
						
						if ( momentum > 0 )
						{
							nearestIndex += indexController;
						}
						else
						{
							nearestIndex -= indexController;
						}
						
						if ( nearestIndex < 0 ) { nearestIndex = 0; }
						if ( nearestIndex >= blocks.Count ) { nearestIndex = blocks.Count - 1; }
						
						TravelToBlockIndex( nearestIndex );
					}
					
				}
				
				// Switching to auto control makes this path run once per release, and the glide
				// branch takes over from the next frame.
				cursorAutoControl = true;
				
			}
		}
		
		// While the cursor moves, activeIndex is refreshed about every 0.05 s at most; otherwise
		// it changes only when a glide snaps.
		if ( poolActiveIndex == true )
		{
			if ( isIdle == false )
			{
				poolActiveIndexIntervalAcc += Time.deltaTime;
				if ( poolActiveIndexIntervalAcc > 0.05f )
				{
					poolActiveIndexIntervalAcc = 0.0f;

					activeIndex = GetNearestIndex();
				}
			}
		}
		
		if ( isIdle == false )
		{
			UpdateBlockScales();
		}
	}
	
	/// <summary>
	/// Clamps to the bounds widened by overSwipeTolerance and zeroes momentum on a hit. The
	/// vertical comparisons are flipped because cursorMax is the low y bound there.
	/// </summary>
	private void CapCursorPositionVector( ref Vector2 cursorPos )
	{
		
		if ( verticalControl == false )
		{
			if ( cursorPos.x > cursorMax + overSwipeTolerance ) 
			{
				cursorPos.x = cursorMax + overSwipeTolerance;
				momentum = 0.0f;
			}
			
			if ( cursorPos.x < cursorMin - overSwipeTolerance )
			{
				cursorPos.x = cursorMin - overSwipeTolerance;
				momentum = 0.0f;
			}
		}
		else
		{
			if ( cursorPos.y < cursorMax - overSwipeTolerance) 
			{
				cursorPos.y = cursorMax - overSwipeTolerance;	
				momentum = 0.0f;
			}
			
			if ( cursorPos.y > cursorMin + overSwipeTolerance)
			{
				cursorPos.y = cursorMin + overSwipeTolerance;	
				momentum = 0.0f;
			}
		}
	}
	
	
	/// <summary>
	/// Strict &lt; keeps the lowest index when distances tie.
	/// </summary>
	private int GetNearestIndex()
	{
		if ( blocks.Count > 0 )
		{
			float 	bestDistance 	= 1000000000.0f;
			int 	withinIndex		= -1;
			
			for (int inc = 0; inc < blocks.Count; inc++ )
			{
				if ( verticalControl == false )
				{
					float distance =   Mathf.Abs(this.transform.position.x - blocks[inc].transform.position.x);
					
					if ( distance < bestDistance )
					{
						bestDistance = distance;
						withinIndex = inc;
					}
				}
				else
				{
					float distance = Mathf.Abs(this.transform.position.y - blocks[inc].transform.position.y);
					
					if ( distance < bestDistance )
					{
						bestDistance = distance;
						withinIndex = inc;
					}
				}
			}
			
			
			return withinIndex;
		}
		
		return -1;
	}
	
	void OnDrawGizmosSelected()
	{
		if ( showSceneViewGizmos == false )
		{
			return;
		}
		
		Vector2 pivotOffsetCenterTransformPos = transform.position;
		Vector3 pivotS = new Vector3( 0.2f, 0.2f, 0.2f );
		
		Gizmos.color = Color.yellow;
		
		Gizmos.DrawWireCube( pivotOffsetCenterTransformPos + scalePivotOffset, pivotS );
		Gizmos.DrawWireCube( pivotOffsetCenterTransformPos + scalePivotOffset, new Vector3( scaleDownDistance*2, scaleDownDistance*2, 0) );
		Gizmos.DrawWireCube( pivotOffsetCenterTransformPos + scalePivotOffset, new Vector3( scaleInvisibleDistance*2, scaleInvisibleDistance*2, 0) );
		
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube( transform.position, blockSize);
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube( transform.position, new Vector2(blockSize.x + blockSpacing.x,blockSize.y + blockSpacing.y));
		
		if ( cursor != null )
		{
			// The spheres sit at the raw cursorMax and cursorMin values on the world axis, not
			// offset by this transform.
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( cursor.transform.position, pivotS );
			Gizmos.DrawWireSphere( new Vector3(verticalControl?0:cursorMax, verticalControl?cursorMax:0, cursor.transform.position.z), 0.5f );
			Gizmos.DrawWireSphere( new Vector3(verticalControl?0:cursorMin, verticalControl?cursorMin:0, cursor.transform.position.z), 0.5f );
		}
	}
	
	// ** PUBLIC **
	public void TravelToBlockIndex( int idx )
	{
		if ( idx < 0 ) return;
		if ( idx >= blocks.Count ) return;
		
		// The negated slot places block idx at this control's origin.
		cursorTargetPosition = -blocks[idx].originalPosition;
		
		// With equal block sizes, the targets for block 0 and the last block already equal
		// cursorMax and cursorMin, so clamping matters only when hints narrow the bounds.
		if ( hintMaxIndex != 0 || hintMinIndex != 0 )
		{
			if ( verticalControl == false )
			{
				if ( cursorTargetPosition.x > cursorMax )
				{
					cursorTargetPosition.x = cursorMax; 
					momentum = 0.0f;
				}
				
				if ( cursorTargetPosition.x < cursorMin)
				{
					cursorTargetPosition.x = cursorMin;	
					momentum = 0.0f;
				}
			}
			else
			{
				if ( cursorTargetPosition.y < cursorMax )
				{
					cursorTargetPosition.y = cursorMax; 
					momentum = 0.0f;
				}
				
				if ( cursorTargetPosition.y > cursorMin )
				{
					cursorTargetPosition.y = cursorMin;	
					momentum = 0.0f;
				}
			}
		}
				
		cursorAutoControl 		= true;
		isIdle					= false;
		autoControlCurrentSpeed = autoControlMaxSpeed;
	}
	
	// **PUBLIC **
	public void SnapToBlockIndex (int idx)
	{
		if (idx < 0) return;
		if (idx >= blocks.Count) return;
		
		// Jumps with no hint clamping. The next frame without contact takes the release path,
		// which re-targets a block through TravelToBlockIndex and so refreshes activeIndex and the
		// scales.
		cursorTargetPosition = -blocks[idx].originalPosition;
		cursor.transform.localPosition = cursorTargetPosition;
		
		cursorAutoControl 	= false;
		momentum			= 0.0f;
	}
	
	public clSwipeControlBlock AppendBlock()
	{
		// Needs Awake to have run, because the block is parented under the cursor. Re-laying every
		// block puts the new one in the next slot and widens the bounds.
		int idx = blocks.Count;
		GameObject newBlockContainer = new GameObject( "SwipeBlock" + idx.ToString() );
		
		clSwipeControlBlock theSwipeBlockScript = newBlockContainer.AddComponent<clSwipeControlBlock>();
		
		if ( theSwipeBlockScript == null )
		{
			Debug.Log ("ERROR: Unable to attach swipe control block script do block: " + newBlockContainer.name );
			return null;
		}
		
		theSwipeBlockScript.blockSize	= blockSize;
		theSwipeBlockScript.index = blocks.Count;
		newBlockContainer.transform.parent = cursor.transform;
		
		blocks.Add( theSwipeBlockScript );
		
		UpdateBlockOffsets();
		
		return theSwipeBlockScript;
	}
	
	public clSwipeControlBlock AppendCustomBlock( GameObject vGo )
	{
		int idx = blocks.Count;

		if ( vGo == null )
		{
			Debug.Log ("ERROR: Cannot add a null object to the swipe control!" );
			return null;
		}
		
		// The object must already carry a clSwipeControlBlock; its blockSize is overwritten with
		// the control's.
		clSwipeControlBlock theSwipeBlockScript 	= vGo.GetComponent<clSwipeControlBlock>();
		
		if ( theSwipeBlockScript == null )
		{
			Debug.Log ("ERROR: Unable to get swipe control block script from object: " + vGo.name );
			return null;
		}
		
		theSwipeBlockScript.blockSize	= blockSize;
		theSwipeBlockScript.index 		= blocks.Count;
		
		vGo.transform.parent = cursor.transform;
		
		blocks.Add( theSwipeBlockScript );
		
		UpdateBlockOffsets();
		
		return theSwipeBlockScript;
	}
	
	public int GetActiveIndex()
	{
		return activeIndex;
	}
}
