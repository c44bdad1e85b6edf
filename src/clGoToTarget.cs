/*
 * Moves this object from a start position to a target object over time, driven by a
 * clInterpolator, and can post a notification when it arrives. Travel starts in Start when
 * actOnStart is set, or whenever GoToTarget is called. While the state is TRAVEL, Update lerps
 * between startPos and the target's current position, so a moving target is followed. When the
 * interpolator reports Done, the state becomes DONE. The interpolator is created in Awake, so
 * Start and GoToTarget both need Awake to have run first.
 */
using UnityEngine;
using System.Collections;

public class clGoToTarget : MonoBehaviour {

    /// <summary>
    /// Key under which hashData is placed in the notification payload on arrival.
    /// </summary>
    public const string cHASH_KEY = "goToHashKey";
    
	/// <summary>
	/// Update only does work in TRAVEL; IDLE and DONE leave the object where it is.
	/// </summary>
	public enum eState
	{
		IDLE,
		TRAVEL,
        DONE
	};

	public GameObject target;

	public float timeToTarget;

	public string notification;

	public string hashData;

	public bool actOnStart;

    public bool hideWhenDone = true;

    public bool useEngineScrollFactor;

    public float startDelay;

	public eState currentState;

	clInterpolator interpolator;

	Vector3 startPos;

	// Use this for initialization
	void Awake () 
	{
        // The actOnStart path in Start runs with these constructor values, because timeToTarget is
        // only passed to the interpolator in GoToTarget.
        interpolator = new clInterpolator(1.0f, 0.0f, startDelay, useEngineScrollFactor);
	}

    void Start()
    {
        if (actOnStart)
        {
            currentState = eState.TRAVEL;

            interpolator.start();

            // The object's scene position becomes the start point, so the lerp begins wherever the
            // object was placed.
            startPos = this.transform.position;
        }
        else
        {
            currentState = eState.IDLE;
        }
    }

    public void GoToTarget(Vector3 startPos_, GameObject go, float timeToTarget_, float startDelay_, string arrivalNotification, string hashData_)
    {
        startPos = startPos_;

        // The object snaps to the start point at once, so it is never drawn at its old position
        // before the first Update.
        this.transform.position = startPos;

        target = go;

        timeToTarget = timeToTarget_;

        notification = arrivalNotification;

        this.hashData = hashData_;

        // Each call replaces the interpolator's timing and restarts it, so calling again during
        // travel begins a new trip from startPos_.
        interpolator.updateParameters(timeToTarget_, 0.0f, startDelay_);
        interpolator.start();

        currentState = eState.TRAVEL;
    }

    // Update is called once per frame
    void Update () 
	{
		switch(currentState)
		{
            case eState.TRAVEL:
                {
                    int r = interpolator.process();

                    // The position is written before the Done check, so the arrival frame still
                    // places the object. The target must be set before TRAVEL begins.
                    this.transform.position = Vector3.Lerp(startPos, target.transform.position, interpolator.currentIntepolationValue);

                    if (r == (int)clInterpolator.enResult.Done)
                    {
                        currentState = eState.DONE;

                        // An empty notification string posts nothing. notification and hashData
                        // are read with CompareTo, so neither may be null when travel ends.
                        if (notification.CompareTo(string.Empty) != 0)
                        {
                            if (hashData.CompareTo(string.Empty) != 0)
                            {
                                Hashtable hash = new Hashtable();
                                hash.Add(cHASH_KEY, hashData);
                                clNotificationCenter.PostNotification(this, notification, hash);
                            }
                            else
                            {
                                clNotificationCenter.PostNotification(this, notification);
                            }
                        }

                        if (hideWhenDone)
                        {
                            // Hiding moves the object to x = 5000 instead of deactivating it, so
                            // it stays active and GoToTarget can send it again.
                            this.transform.position = new Vector3(5000.0f, 0.0f, 0.0f);
                        }
                    }
                    break;
                }
	    }
	}

	/// <summary>
	/// This only places the object and leaves the state unchanged, so during TRAVEL the next Update
	/// overwrites it.
	/// </summary>
	public void SetAtPos(Vector3 p)
	{
		this.transform.position = p;
	}
}
