/// <summary>
/// Turn of a wheel segment: RIGHT is clockwise, LEFT anticlockwise.
/// </summary>
public enum RotationDirection
{
	RIGHT,
	LEFT
}
