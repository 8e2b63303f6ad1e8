// 2D Toolkit (tk2d), plain stand-in: the sprite, sliced sprite, text mesh and camera anchor
// components the game reads and writes. Sizes are set by the scene layout.
using UnityEngine;

public class tk2dSprite : Component
{
	public Color color = new Color(1, 1, 1, 1);
	/// <summary>The sprite's size in world units, set by the layout.</summary>
	public Vector2 size;

	public Bounds GetBounds() => new Bounds(new Vector3(size.x, size.y));

	public Bounds GetUntrimmedBounds() => GetBounds();
}

public class tk2dSlicedSprite : Component
{
	public Color color = new Color(1, 1, 1, 1);
	public Vector2 dimensions;
}

public class tk2dTextMesh : Component
{
	private const float CharWidth = 0.3f;
	private const float LineHeight = 0.5f;

	public string text = string.Empty;
	/// <summary>Only the first maxChars characters are shown.</summary>
	public int maxChars = 16;
	public Color color = new Color(1, 1, 1, 1);

	public Bounds GetEstimatedMeshBoundsForString(string str) => new Bounds(new Vector3(str.Length * CharWidth, LineHeight));
}

public class tk2dCameraAnchor : Component
{
	public Vector2 AnchorOffsetPixels;
}
