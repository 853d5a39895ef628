public enum TileTypes
{
	Empty = 0,
	Block_1 = 1,
	Block_2 = 2,
	Block_3 = 3,
	Block_4 = 4,
	Block_5 = 5,
	Block_6 = 6
}
