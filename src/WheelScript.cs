/*
 * Drives one level's wheel every frame. It spins the wheel through a looping list of rotation
 * segments, slides it through a looping list of relative moves, and runs a tap-activated slow
 * bonus whose button and countdown circle are redrawn each frame. Start reads the level's wheel
 * definition and ball counts. Update then runs touch handling, movement and the vortex win
 * animation, in that order, but only while the global game-over flags are clear. speedChangeReq is
 * the shared hand-off: segment changes, bonus activation and bonus expiry set it, and the next
 * movement pass recomputes speed and direction from it.
 */
using UnityEngine;

using System;

public class WheelScript : MonoBehaviour {

	/// <summary>
	/// -1 means no segment chosen yet; indexed reads clamp it to 0, and the first advance
	/// pre-increments it to 0.
	/// </summary>
	private int currentRotationIndex = -1;
	/// <summary>
	/// Starting at 0 makes the first handleWheelMovements call treat the segment as expired, which
	/// selects segment 0 and sets its speed before currentRotationIndex is used unclamped.
	/// </summary>
	private long currentRotationStartTimeInMs = 0;
	/// <summary>
	/// 0 means the next level is not scheduled; handleVortex sets it once the wheel's scale reaches
	/// zero on both axes.
	/// </summary>
	private float nextLevelLoadTime = 0;

	private int currentMovementIndex = -1;
	private float currentMovementStartTimeInSec = 0;
	private Vector2 currentMovementStartPosition;
	private Vector2 currentMovementEndPosition;

	//SHOULD BE SET AT CHANGE POINT
	private bool speedChangeReq = true;
	/// <summary>
	/// Degrees per second passed to transform.Rotate; it is kept until speedChangeReq is set again.
	/// </summary>
	private float wheelCurrentSpeed; 
	/// <summary>
	/// -1 for a LEFT segment, otherwise 1.
	/// </summary>
	private float wheelCurrentDirection = 1;

	[SerializeField]
	private Color bonusTimerHighColor;
	[SerializeField]
	private Color bonusTimerLowColor;

	[SerializeField]
	public Material bonusCircleMaterial;

	InLevelWhell currentInLevelWheel;

	private bool rotatingOnTap = false;
	private bool wheelMoving = false;

	//Animation
	public GameObject wheelElectiricityFX;

	private float vortexAnimateStartInSec = 0;
	private Vector2 vortexStartSize;
	private bool levelWinInitiated = false;

	//freeze effect for wheel
	public GameObject wheelFreezeBonusObject;
	public GameObject wheelFreezeBonusGroupObject;
	public GameObject whellFreezeBonusCountObject;
	public GameObject whellFreezeBonusCountTextObject;
	public GameObject wheelFreezeBonusCountDownObject;
	public GameObject wheelFreezeBonusCircleObject;

	private tk2dTextMesh wheelFreezeBonusCountDownTextMeshObj;

	/// <summary>
	/// Time.time at which the slow bonus ends; 0 means no bonus is running, and
	/// handleWheelMovements resets it to 0 after expiry.
	/// </summary>
	private float wheelSlowEndTime = 0.0f;

	/// <summary>
	/// Set once, when the last bonus is used; 0 means no fade has started.
	/// </summary>
	private float wheelFreezeBonusFadeStartTime = 0;
	/// <summary>
	/// Stays 0 when the level has no ballsOnWheel entry.
	/// </summary>
	private int initialOnWheelCount = 0;
	private SpriteRenderer wheelFreezeBonusSpriteRendererCache;
	private int throwableCount = 0;

	void Start () {
		currentInLevelWheel = Levels.wheelLevels[Utils.getCurrentLevel()];
		handleBonusObjectsInitialStatus(wheelFreezeBonusObject, Utils.getWheelFreezeBonusCount());

		throwableCount = Levels.throwableBallNumber [Utils.getCurrentLevel ()];
		if (Levels.ballsOnWheel.ContainsKey (Utils.getCurrentLevel ())) {
			initialOnWheelCount = Levels.ballsOnWheel [Utils.getCurrentLevel ()].Count;
		}
	}

	void Update () {
		if (!GlobalConstants.GAME_OVER && !GlobalConstants.GAME_OVER_PROGRESS) {
			handleOnTouch();

			handleWheelMovements();

			handleVortex();

			// The level counts as won when the child count minus two equals thrown plus pre-placed
			// balls, e.g. 5 + 3 needs 10 children. The flag is set again on every such frame, but
			// handleVortex reacts only once.
			if(throwableCount + initialOnWheelCount == transform.childCount - 2){
				GlobalConstants.LEVEL_WIN_PROGRESS = true;
			}
		}

		// Runs even after game over, so the bonus button and countdown stay in step with
		// wheelSlowEndTime.
		handleBonusObjectVisibility ();
	}

	/// <summary>
	/// Also caches the countdown text mesh that handleBonusObjectVisibility writes every frame, so
	/// Start must call this before the first Update. handleOnTouch calls it again after each use to
	/// refresh the count text.
	/// </summary>
	private void handleBonusObjectsInitialStatus(GameObject bonusObject, int bonusCount){
		if (bonusCount <= 0) {
			bonusObject.SetActive(false);
		}

		tk2dSprite wheelFreezeObjectSprite = wheelFreezeBonusGroupObject.GetComponent<tk2dSprite> ();
		float sizeX = wheelFreezeObjectSprite.GetUntrimmedBounds().size.x;

		// Keeps y and places the bonus three quarters of the group sprite's width left of the
		// screen's right edge: with the edge at world x 5 and a width of 2, x becomes 3.5.
		Vector2 worldPoint = new Vector2(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x - sizeX * 0.75f, bonusObject.transform.position.y);
		bonusObject.transform.position = worldPoint;

		whellFreezeBonusCountTextObject.GetComponent<tk2dTextMesh> ().text = bonusCount.ToString ();
		wheelFreezeBonusCountDownTextMeshObj = wheelFreezeBonusCountDownObject.GetComponent<tk2dTextMesh> ();
	}

	private void handleBonusColorAndSize(float remainingTimePercent){
		// remainingTimePercent falls from 1 at activation to 0 at expiry, so the angle sweeps from
		// 3.14 down to -3.14 and the color moves from the high color to the low one.
		bonusCircleMaterial.SetFloat ("_Angle", Mathf.Lerp (-3.14f, 3.14f, remainingTimePercent));
		bonusCircleMaterial.SetColor ("_Color", Color.Lerp (bonusTimerLowColor, bonusTimerHighColor, remainingTimePercent));
		wheelFreezeBonusCountDownTextMeshObj.color = Color.Lerp (bonusTimerLowColor, bonusTimerHighColor, remainingTimePercent);
	}

	private void handleBonusObjectVisibility(){
		float wheelFreezeRemainingTimeInSec = wheelSlowEndTime - Time.time;
		if (wheelFreezeRemainingTimeInSec > 0) {
			wheelFreezeBonusGroupObject.SetActive(false);
			whellFreezeBonusCountObject.SetActive(false);
			wheelFreezeBonusCircleObject.SetActive(true);

			handleBonusColorAndSize(wheelFreezeRemainingTimeInSec/GlobalConstants.WHEEL_SLOW_BONUS_DURATION_IN_SEC);

			// From 3 seconds up, whole seconds are shown truncated (7.8 shows 7); below that, one
			// decimal (2.4).
			if(wheelFreezeRemainingTimeInSec >= 3){
				wheelFreezeBonusCountDownTextMeshObj.text = ((int)wheelFreezeRemainingTimeInSec).ToString();
			}
			else{
				wheelFreezeBonusCountDownTextMeshObj.text = wheelFreezeRemainingTimeInSec.ToString("0.0");
			}
		} else {
			wheelFreezeBonusGroupObject.SetActive(true);
			whellFreezeBonusCountObject.SetActive(true);
			wheelFreezeBonusCircleObject.SetActive(false);
			wheelFreezeBonusCountDownTextMeshObj.text = string.Empty;

			//0 is deafult for wheelFreezeBonusFadeStartTime
			if(wheelFreezeBonusFadeStartTime > 0 && wheelFreezeBonusFadeStartTime <= Time.time && wheelFreezeBonusObject.activeSelf){
				float timeSinceStart = Time.time - wheelFreezeBonusFadeStartTime;
				float percentComplete = (timeSinceStart / GlobalConstants.BONUS_FADE_OUT_DURATION_IN_SEC);
				if(percentComplete > 1) {
					percentComplete = 1;

					wheelFreezeBonusObject.SetActive(false);
				}
				if(wheelFreezeBonusSpriteRendererCache == null){
					wheelFreezeBonusSpriteRendererCache = wheelFreezeBonusObject.GetComponent<SpriteRenderer> ();
				}
				wheelFreezeBonusSpriteRendererCache.color = new Color (wheelFreezeBonusSpriteRendererCache.color.r,
				                                         wheelFreezeBonusSpriteRendererCache.color.g,
				                                         wheelFreezeBonusSpriteRendererCache.color.b, Mathf.Lerp (1, 0, percentComplete));
			}
		}
	}

	private void handleOnTouch(){
		if (Input.GetMouseButtonDown (0)) {
			// A press starts the slow bonus only when none is running, the press hits the bonus,
			// at least one bonus is left and the button is active.
			if(wheelSlowEndTime - Time.time <= 0 
			   && Utils.isClickingOnBonus(wheelFreezeBonusObject, wheelFreezeBonusGroupObject) && Utils.getWheelFreezeBonusCount() > 0 
			   && wheelFreezeBonusObject.activeSelf){
				wheelSlowEndTime = Time.time + GlobalConstants.WHEEL_SLOW_BONUS_DURATION_IN_SEC;
				// Makes the next movement pass divide the current segment's speed.
				speedChangeReq = true;

				// The count minus one, read before useOneWheelFreezeBonus is called; at 0 the
				// count is hidden and the fade starts, otherwise the count text is redrawn.
				int wheelFreezeCount = Utils.getWheelFreezeBonusCount () - 1;
				Utils.useOneWheelFreezeBonus ();
				if(wheelFreezeCount <= 0){
					whellFreezeBonusCountObject.SetActive(false);
					if(wheelFreezeBonusFadeStartTime <= 0){
						wheelFreezeBonusFadeStartTime = Time.time;
					}
				}
				else{
					handleBonusObjectsInitialStatus(wheelFreezeBonusObject, wheelFreezeCount);
				}
			}
			else if(rotatingOnTap){
				rotatingOnTap = false;
			}
		}
	}

	/// <summary>
	/// Runs in three stages. The first frame with LEVEL_WIN_PROGRESS records the scale, schedules
	/// the shrink after WHEEL_VORTEX_DELAY_IN_SEC, and attaches and plays the pooled effect at the
	/// wheel's position.
	/// </summary>
	private void handleVortex() {
		if (GlobalConstants.LEVEL_WIN_PROGRESS && !levelWinInitiated) {
			vortexStartSize = transform.localScale;
			vortexAnimateStartInSec = Time.time + GlobalConstants.WHEEL_VORTEX_DELAY_IN_SEC;
			levelWinInitiated = true;

			ObjectPool.wheelFX.transform.parent = gameObject.transform;
			ObjectPool.wheelFX.transform.position = new Vector3(ObjectPool.wheelFX.transform.parent.position.x, ObjectPool.wheelFX.transform.parent.position.y, 1);
			ParticleSystem ps = ObjectPool.wheelFX.GetComponent<ParticleSystem>();
			if (ps != null) {
				ps.Play();
			}
		}

		// Shrinks both axes linearly to zero over WHEEL_VORTEX_DURATION_IN_SEC: a start scale of 2
		// is 1 halfway through. A zero or negative start scale skips this stage.
		if (levelWinInitiated && vortexStartSize.x > 0 && vortexStartSize.y > 0 && vortexAnimateStartInSec <= Time.time) {
			float timeSinceStart = Time.time - vortexAnimateStartInSec;
			float percentComplete = (timeSinceStart / GlobalConstants.WHEEL_VORTEX_DURATION_IN_SEC);
			if (percentComplete > 1) {
				percentComplete = 1;
			}
			transform.localScale = new Vector2(vortexStartSize.x - (vortexStartSize.x * percentComplete), vortexStartSize.y - (vortexStartSize.y * percentComplete));
			if (transform.localScale.x <= 0) {
				if(transform.localScale.y <= 0 && nextLevelLoadTime == 0){
					nextLevelLoadTime = Time.time;
				}
			}
		}

		// nextLevelLoadTime is set to the current Time.time, so this fires in the same frame the
		// scale reaches zero.
		if (nextLevelLoadTime != 0 && nextLevelLoadTime <= Time.time) {
			GlobalConstants.LEVEL_WIN_PROGRESS = false;
			GlobalConstants.LEVEL_WIN = true;
		}
	}

	private void handleWheelMovements(){
		// Rotation segments are timed by the wall clock in milliseconds, while movement and the
		// slow bonus use Time.time.
		long nowInMs = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		
		float nowInSec = Time.time;

		//ROTATION PART
		if (currentRotationStartTimeInMs + currentInLevelWheel.inLevelRotation [currentRotationIndex<0?0:currentRotationIndex].totalRotateDurationInMs < nowInMs && !rotatingOnTap) {
			//next rotation
			currentRotationIndex = ++currentRotationIndex % currentInLevelWheel.inLevelRotation.Count;
			currentRotationStartTimeInMs = nowInMs;

			speedChangeReq = true;

			// A TAP segment keeps the current segment past its duration until a tap clears
			// rotatingOnTap.
			if(currentInLevelWheel.inLevelRotation[currentRotationIndex<0?0:currentRotationIndex].stopOnEvent.Equals (StopEvent.TAP)){
				rotatingOnTap = true;
			}
		}

		// Once the bonus expires, speed is recomputed at the segment's normal rate.
		if (wheelSlowEndTime != 0 && wheelSlowEndTime < Time.time) {
			wheelSlowEndTime = 0;
			speedChangeReq = true;
		}

		if (speedChangeReq) {
			wheelCurrentDirection = currentInLevelWheel.inLevelRotation [currentRotationIndex].direction.Equals(RotationDirection.LEFT)?-1:1;
			wheelCurrentSpeed = currentInLevelWheel.inLevelRotation [currentRotationIndex].stepRotation;
			if(wheelSlowEndTime != 0 && wheelSlowEndTime >= Time.time){
				// For example, a stepRotation of 90 with a slow amount of 3 gives 30.
				wheelCurrentSpeed = wheelCurrentSpeed/GlobalConstants.WHEEL_SLOW_BONUS_SLOW_AMOUNT;
			}
			speedChangeReq = false;
		}

		// For example, speed 90, direction -1 and a smoothDeltaTime of 0.02 turn the wheel by -1.8
		// degrees in that frame.
		transform.Rotate (0, 0, wheelCurrentSpeed * wheelCurrentDirection * Time.smoothDeltaTime);

		//MOVEMENT PART
		if (currentInLevelWheel.inLevelMovement != null && currentInLevelWheel.inLevelMovement.Count > 0) {
			// A new move starts only after the previous one finishes. Its end point is the current
			// position plus the relative target, so moves chain from wherever the last one
			// stopped.
			if (currentInLevelWheel.inLevelMovement [currentMovementIndex<0?0:currentMovementIndex] != null && !wheelMoving) {
				currentMovementIndex = ++currentMovementIndex % currentInLevelWheel.inLevelMovement.Count;
				currentMovementStartTimeInSec = nowInSec;

				currentMovementStartPosition = transform.position;
				currentMovementEndPosition = new Vector2 (transform.position.x + currentInLevelWheel.inLevelMovement [currentMovementIndex<0?0:currentMovementIndex].relativeTargetX,
				                                          transform.position.y + currentInLevelWheel.inLevelMovement [currentMovementIndex<0?0:currentMovementIndex].relativeTargetY);
				wheelMoving = true;
			}
		}

		if (currentInLevelWheel.inLevelMovement != null && currentInLevelWheel.inLevelMovement.Count > 0 
		    && currentInLevelWheel.inLevelMovement [currentMovementIndex] != null) {
			float timeSinceStart = nowInSec - currentMovementStartTimeInSec;
			// Vector2.Lerp clamps this to 0..1, so the wheel rests on the end point; at 1 or more
			// wheelMoving clears and the next frame starts the next move. Assigning a Vector2 sets
			// position z to 0.
			float percentComplete = timeSinceStart / currentInLevelWheel.inLevelMovement [currentMovementIndex].totalDurationInSec;
			
			transform.position = Vector2.Lerp (currentMovementStartPosition, currentMovementEndPosition, percentComplete);
			
			if (percentComplete >= 1) {
				wheelMoving = false;
			}
		}
	}
}
