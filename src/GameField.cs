/*
 * Builds a world-space grid from the main camera in Awake, spawns the current level's blocks into
 * the container, and watches them with two per-frame coroutines while the game state is Playing.
 * CheckDestroingLane waits until every block on the board is grounded and still, then maps the
 * blocks onto a cell array, removes same-type runs of three or more in rows and columns, and
 * checks for an empty field. CheckVelocity lets moves happen only while the summed block velocity
 * is zero. SwipeBlock records history, counts a turn and drives two blocks in opposite directions.
 * Start and InitGameField must rebuild observerObjects through LoadLevel before starting the
 * loops, because both loops read that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using CyneVik.GameConstructor;
using UnityEngine;

public class GameField : Singleton<GameField>
{
	/// <summary>
	/// Cell count per axis; it also sizes the match grid, so every block on the board must map to a
	/// cell inside it.
	/// </summary>
	public Vector2 sizeGrid = new Vector2(15f, 15f);

	/// <summary>
	/// World size of one cell, shared by GetBlockPosition, GetPoint and GetBlockScale.
	/// </summary>
	public Vector2 cellsSize = new Vector2(5.12f, 5.12f);

	/// <summary>
	/// When true, the grid is sizeGrid times cellsSize centred on the view; otherwise the view
	/// edges inset by the offsets define it.
	/// </summary>
	public bool isCenterGrid;

	[HideInInspector]
	public Color color = Color.red;

	public Vector2 offsetTopLeft;

	public Vector2 offsetBottomRight;

	[Space(10f)]
	public Transform blockContainer;

	[Space(10f)]
	public GameObject[] blocksPrefab;

	private Vector2 offsetGameField = new Vector2(0f, 0f);

	/// <summary>
	/// Top-left corner of the grid; cell (0,0) sits here and row indices grow downward.
	/// </summary>
	private Vector3 startPostion;

	private Vector3 endPosition;

	private Vector2 centerPos;

	private float widthGrid;

	private float heightGrid;

	/// <summary>
	/// currentTurn starts at the stored state index and is compared with totalTurn when the field
	/// empties.
	/// </summary>
	[HideInInspector]
	public int totalTurn;

	[HideInInspector]
	public int currentTurn;

	/// <summary>
	/// Blocks spawned by LoadLevel, replaced on each load; both loops read onBoard, isGrounded and
	/// velocity from them.
	/// </summary>
	public List<BlockController> observerObjects;

	private void Awake()
	{
		if (isCenterGrid)
		{
			centerPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
			// Example: sizeGrid 15 and cellsSize 5.12 give a half extent of 38.4, so the corner is
			// the centre plus (-38.4, +38.4) and the width is 76.8.
			startPostion = new Vector2(centerPos.x - sizeGrid.x / 2f * cellsSize.x, centerPos.y + sizeGrid.y / 2f * cellsSize.y);
			endPosition = new Vector2(centerPos.x + sizeGrid.x / 2f * cellsSize.x, centerPos.y - sizeGrid.y / 2f * cellsSize.y);
			widthGrid = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
			heightGrid = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));
			return;
		}
		// The grid spans the camera view inset by the offsets; GetBounds centres on its middle.
		Vector2 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f));
		Vector2 bottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f));
		startPostion = new Vector2(topLeft.x + offsetTopLeft.x, topLeft.y - offsetTopLeft.y);
		endPosition = new Vector2(bottomRight.x - offsetBottomRight.x, bottomRight.y + offsetBottomRight.y);
		// The midpoint is kept so GetBounds centres on the inset rectangle.
		centerPos = (startPostion + endPosition) / 2f;
		widthGrid = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
		heightGrid = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));
	}

	private void Start()
	{
		// Outside test mode nothing starts here, so InitGameField has to load the level.
		if (SingletonPrefab<GameConstructor>.Instance.testMode)
		{
			Singleton<GameplayManager>.Instance.gameState = GameState.Playing;
			ClearLevel();
			LoadLevel();
			StopAllCoroutines();
			StartCoroutine(CheckDestroingLane());
			StartCoroutine(CheckVelocity());
		}
	}

	public void InitGameField()
	{
		Singleton<GameplayManager>.Instance.undoHistoryList.Clear();
		ClearLevel();
		LoadLevel();
		// Stopping first leaves only one pair of loops running.
		StopAllCoroutines();
		StartCoroutine(CheckDestroingLane());
		StartCoroutine(CheckVelocity());
	}

	private BlockController InstantiateBlock(TileTypes typeBlock, Point point)
	{
		// The prefab index is the tile type value minus one, so the array is ordered starting at
		// the type whose value is 1.
		GameObject block = Instantiate(blocksPrefab[(int)typeBlock - 1], GetBlockPosition(point), Quaternion.identity);
		// With worldPositionStays false the computed position becomes the local position, so it
		// matches the grid only if the container has an identity transform.
		block.transform.SetParent(blockContainer, false);
		block.tag = "Block";
		BlockController blockController = block.GetComponent<BlockController>();
		blockController.typeBlock = typeBlock;
		blockController.onBoard = true;
		return blockController;
	}

	public Vector3 GetBlockPosition(Point point)
	{
		// Example: point (2,1) with corner (-38.4, 38.4) and 5.12 cells gives (-25.6, 30.72), the
		// centre of that cell.
		return new Vector3(startPostion.x + point.x * cellsSize.x + cellsSize.x / 2f, startPostion.y - point.y * cellsSize.y - cellsSize.y / 2f, 0f);
	}

	public Vector3 GetBlockScale(Sprite blockSpritePart)
	{
		// Native sprite size in world units; for example, 256 px at 100 ppu is 2.56 units, giving
		// a scale of 2 for a 5.12 cell.
		float width = blockSpritePart.textureRect.width / blockSpritePart.pixelsPerUnit;
		float height = blockSpritePart.textureRect.height / blockSpritePart.pixelsPerUnit;
		return new Vector3(cellsSize.x / width, cellsSize.y / height);
	}

	public Point GetPoint(Vector3 pos)
	{
		// Inverse of GetBlockPosition; rounding snaps a block near a cell centre to that cell, so
		// (-25.6, 30.72) maps back to (2,1).
		int x = Mathf.RoundToInt((pos.x - cellsSize.x / 2f - startPostion.x) / cellsSize.x);
		int y = Mathf.RoundToInt((startPostion.y - (pos.y + cellsSize.y / 2f)) / cellsSize.y);
		return new Point(x, y);
	}

	public Bounds GetBounds()
	{
		return new Bounds(centerPos, new Vector3(widthGrid, heightGrid));
	}

	private void LoadLevel()
	{
		// Level and state indices come from stored prefs and default to 0.
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
		int indexState = PlayerPrefsX.GetInt("indexState", 0);
		observerObjects = new List<BlockController>();
		int sizeX = Singleton<Levels>.Instance.levels[currentLevel].SizeX;
		int sizeY = Singleton<Levels>.Instance.levels[currentLevel].SizeY;
		totalTurn = Singleton<Levels>.Instance.levels[currentLevel].countTurns;
		currentTurn = indexState;
		string[] levelDef = Singleton<Levels>.Instance.levels[currentLevel].states[indexState].levelDef;
		for (int i = 0; i < sizeY; i++)
		{
			for (int j = 0; j < sizeX; j++)
			{
				// The definition is column-major: with sizeY 5, column 2 row 3 reads entry 13.
				// Only its first character is used, and characters matching none of the symbols
				// are skipped.
				int index = j * sizeY + i;
				char c = levelDef[index][0];
				if (c == Symbols.symbols[0])
				{
					continue;
				}
				Point point = new Point(j, i);
				if (c == Symbols.symbols[1])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_1, point));
				}
				else if (c == Symbols.symbols[2])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_2, point));
				}
				else if (c == Symbols.symbols[3])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_3, point));
				}
				else if (c == Symbols.symbols[4])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_4, point));
				}
				else if (c == Symbols.symbols[5])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_5, point));
				}
				else if (c == Symbols.symbols[6])
				{
					observerObjects.Add(InstantiateBlock(TileTypes.Block_6, point));
				}
			}
		}
	}

	public void ClearLevel()
	{
		Utils.ClearTransform(blockContainer);
	}

	public IEnumerator SwipeBlock(BlockController block1, BlockController block2, Direction dirBlock1)
	{
		// History is written before the turn is counted and before any block moves.
		Singleton<GameplayManager>.Instance.WriteInHistory();
		AddTurn();
		if (SingletonPrefab<GameConstructor>.Instance.testMode)
		{
			// In test mode the two swapped cells are saved as a hint.
			List<Point> hint = new List<Point>
			{
				Singleton<GameField>.Instance.GetPoint(block1.transform.position),
				Singleton<GameField>.Instance.GetPoint(block2.transform.position)
			};
			FindObjectOfType<Levels>().WriteHint(hint);
		}
		HintManager.Instance.HideAllHint();
		// The blocks get opposite inputs so they swap; the call waits only on block2's move while
		// block1's runs alongside.
		block1.input = BlockController.GetVectorDirection(dirBlock1);
		block2.input = BlockController.GetReverseVectorDirection(dirBlock1);
		StartCoroutine(block1.Move(true));
		yield return StartCoroutine(block2.Move(true));
	}

	public IEnumerator CheckDestroingLane()
	{
		while (Singleton<GameplayManager>.Instance.gameState == GameState.Playing)
		{
			// Checks each frame until every block still on the board reports grounded.
			bool isGroundedAll = true;
			do
			{
				isGroundedAll = true;
				for (int n = 0; n < observerObjects.Count; n++)
				{
					if (observerObjects[n].onBoard)
					{
						isGroundedAll &= observerObjects[n].isGrounded;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			while (!isGroundedAll);
			Vector2 totalVelocity = Vector2.zero;
			do
			{
				totalVelocity = Vector2.zero;
				for (int n = 0; n < observerObjects.Count; n++)
				{
					if (observerObjects[n].onBoard)
					{
						totalVelocity += observerObjects[n].velocity;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			while (totalVelocity != Vector2.zero);
			// Adds a short settle after all blocks stop, before matching.
			yield return new WaitForSeconds(0.1f);
			// A block mapped outside sizeGrid would index out of range; two blocks on one cell
			// leave only the later one.
			BlockController[,] grid = new BlockController[(int)sizeGrid.x, (int)sizeGrid.y];
			for (int n = 0; n < observerObjects.Count; n++)
			{
				if (observerObjects[n].onBoard)
				{
					Point point = GetPoint(observerObjects[n].transform.position);
					grid[point.x, point.y] = observerObjects[n];
				}
			}
			List<List<BlockController>> listRemovedBlock = new List<List<BlockController>>();
			// After a run of three or more, col jumps to the run's end, so a run of 4 starting at
			// col 2 resumes at col 6 and is added only once.
			for (int row = 0; row < grid.GetLength(1); row++)
			{
				for (int col = 0; col < grid.GetLength(0); col++)
				{
					if (grid[col, row] != null && grid[col, row].typeBlock != TileTypes.Empty)
					{
						List<BlockController> horizontalLine = GetHorizontalLine(col, row, grid);
						if (horizontalLine.Count > 2)
						{
							listRemovedBlock.Add(horizontalLine);
							col += horizontalLine.Count - 1;
						}
					}
				}
			}
			// A block in both a row run and a column run is in two lists and reaches DestroyBlock
			// once per list.
			for (int col = 0; col < grid.GetLength(0); col++)
			{
				for (int row = 0; row < grid.GetLength(1); row++)
				{
					if (grid[col, row] != null && grid[col, row].typeBlock != TileTypes.Empty)
					{
						List<BlockController> verticalLine = GetVerticalLine(col, row, grid);
						if (verticalLine.Count > 2)
						{
							listRemovedBlock.Add(verticalLine);
							row += verticalLine.Count - 1;
						}
					}
				}
			}
			foreach (List<BlockController> line in listRemovedBlock)
			{
				foreach (BlockController block in line)
				{
					block.DestroyBlock();
				}
				// One explode sound per removed line, not per block.
				SingletonPrefab<SoundManager>.Instance.PlayExplodeSound();
			}
			// In test mode an empty field sets Finish, which ends both loops.
			if (SingletonPrefab<GameConstructor>.Instance.testMode)
			{
				if (!HasBlocksOnField())
				{
					Singleton<GameplayManager>.Instance.gameState = GameState.Finish;
				}
			}
			else if (!HasBlocksOnField())
			{
				yield return new WaitForSeconds(0.5f);
				// Example: with totalTurn 3, clearing on the third swipe opens the finish dialog
				// and clearing on the fourth opens the failed dialog.
				if (currentTurn <= totalTurn)
				{
					Singleton<GameplayManager>.Instance.OpenFinishDialog();
				}
				else
				{
					Singleton<GameplayManager>.Instance.OpenFailedDialog();
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private bool HasBlocksOnField()
	{
		// Returns true at the first block still on the board.
		for (int i = 0; i < observerObjects.Count; i++)
		{
			if (observerObjects[i].onBoard)
			{
				return true;
			}
		}
		return false;
	}

	private List<BlockController> GetHorizontalLine(int col, int row, BlockController[,] grid)
	{
		List<BlockController> list = new List<BlockController>();
		list.Add(grid[col, row]);
		// Counts the start cell plus consecutive same-type cells to the right, stopping at a gap
		// or another type; types A A A B give 3.
		for (int i = 1; col + i < grid.GetLength(0); i++)
		{
			if (grid[col + i, row] != null && grid[col, row].typeBlock == grid[col + i, row].typeBlock)
			{
				list.Add(grid[col + i, row]);
				continue;
			}
			return list;
		}
		return list;
	}

	private List<BlockController> GetVerticalLine(int col, int row, BlockController[,] grid)
	{
		List<BlockController> list = new List<BlockController>();
		list.Add(grid[col, row]);
		// Same as the horizontal scan, but it walks down increasing rows.
		for (int i = 1; row + i < grid.GetLength(1); i++)
		{
			if (grid[col, row + i] != null && grid[col, row].typeBlock == grid[col, row + i].typeBlock)
			{
				list.Add(grid[col, row + i]);
				continue;
			}
			return list;
		}
		return list;
	}

	public void AddTurn()
	{
		currentTurn++;
		// Refreshes the turn display after each count.
		Singleton<GameplayManager>.Instance.UpdateTurnText();
	}

	public void RestartGameplayCoroutine()
	{
		// This also stops the block moves started on this component by SwipeBlock.
		StopAllCoroutines();
		StartCoroutine(CheckDestroingLane());
		StartCoroutine(CheckVelocity());
	}

	public IEnumerator CheckVelocity()
	{
		while (Singleton<GameplayManager>.Instance.gameState == GameState.Playing)
		{
			Vector2 totalVelocity = Vector2.zero;
			for (int i = 0; i < observerObjects.Count; i++)
			{
				if (observerObjects[i].onBoard)
				{
					totalVelocity += observerObjects[i].velocity;
				}
			}
			// Moves are allowed only on frames where the summed velocity of the blocks on the
			// board is zero.
			if (totalVelocity == Vector2.zero)
			{
				Singleton<GameplayManager>.Instance.allowedMoveBlock = true;
			}
			else
			{
				Singleton<GameplayManager>.Instance.allowedMoveBlock = false;
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
