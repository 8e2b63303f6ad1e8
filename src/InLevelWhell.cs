using System.Collections.Generic;

/// <summary>
/// Data holder for one level's wheel: its rotation segments, played in turn, and its movement legs,
/// which stay null for a level whose wheel does not move.
/// </summary>
public class InLevelWhell
{
	public List<WheelRotation> inLevelRotation;
	public List<WheelMovement> inLevelMovement;

	public InLevelWhell(List<WheelRotation> wheelRotation, List<WheelMovement> movements = null) {
		this.inLevelRotation = wheelRotation;
		this.inLevelMovement = movements;
	}
}
