/*
 * Describes one wheel rotation: step size, direction and a single stopping rule. Each public
 * constructor sets the step and direction plus one of total degrees, a stop event or a duration in
 * ms; the other fields keep their defaults.
 */
using UnityEngine;

public class WheelRotation
{
	public int stepRotation;
	public RotationDirection direction;
	public float totalRotateDegree;
	public long totalRotateDurationInMs;
	public StopEvent stopOnEvent;

	private WheelRotation() {
	}

	public WheelRotation(int stepRotation, RotationDirection direction, float totalRotateDegree) {
		this.stepRotation = stepRotation;
		this.direction = direction;
		this.totalRotateDegree = totalRotateDegree;
	}
	
	public WheelRotation(int stepRotation, RotationDirection direction, StopEvent stopOnEvent) {
		this.stepRotation = stepRotation;
		this.direction = direction;
		this.stopOnEvent = stopOnEvent;
	}

	/// <summary>
	/// An int third argument such as 90 binds here as milliseconds and not to the float degree
	/// overload, because C# prefers int to long; write 90f for degrees.
	/// </summary>
	public WheelRotation(int stepRotation, RotationDirection direction, long totalRotateDurationInMs) {
		this.stepRotation = stepRotation;
		this.direction = direction;
		this.totalRotateDurationInMs = totalRotateDurationInMs;
	}
}
