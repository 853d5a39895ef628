/// <summary>
/// Saved as its number under "levelInfo__" plus the level index.
/// </summary>
public enum StatusLevel
{
	Open = 0,
	Complete = 1,
	Locked = 2
}
