/*
 * One undo step: block positions keyed by instance ID, and the turn count from before that move.
 */
using System.Collections.Generic;
using UnityEngine;


public class UndoData
{
	public Dictionary<int, Vector3> savedTransformDatas;
	public int countTurn;
}
