/// <summary>
/// How a street boss bird moves: rotating or sliding.
/// </summary>
public enum BirdType
{
	BIRD_ROTATE,
	BIRD_SLIP,
}
