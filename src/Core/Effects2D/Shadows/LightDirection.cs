namespace Core.Effects2D.Shadows
{
	/// <summary>
	/// The side the global light comes from.
	/// </summary>
	public enum LightDirection
	{
		Left,
		Right,
		Up,
		Down,
		LeftUp,
		RightUp,
		LeftDown,
		RightDown
	}
}
