/// <summary>
/// Event that ends a wheel segment. NONE, the default, is left by the timed segments; a TAP segment
/// lasts until the player taps.
/// </summary>
public enum StopEvent
{
	NONE,
	TAP
}
