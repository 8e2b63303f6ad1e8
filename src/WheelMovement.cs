/*
 * Data holder for one wheel move: a target offset on x and y and its duration in seconds, all set
 * by the public constructor.
 */
using UnityEngine;

public class WheelMovement
{

	public float relativeTargetX;
	public float relativeTargetY;
	public float totalDurationInSec;

	private WheelMovement() {
	}

	public WheelMovement(float relativeTargetX, float relativeTargetY, float totalDurationInSec) {
		this.relativeTargetX = relativeTargetX;
		this.relativeTargetY = relativeTargetY;
		this.totalDurationInSec = totalDurationInSec;
	}
}
