/*
 * Moves one block a single grid cell when it is swiped, and tracks each frame whether it rests on
 * something and how fast it moves. While enabled, each instance listens to the static swipe
 * events. OnSwipeStart marks the block only if the pointer ray hits it. OnSwipeEnd turns the swipe
 * into a unit step once CanMove approves the neighbouring cell, and MoveAction then records
 * history and starts the Move coroutine. If another block occupies that cell, the pair goes to
 * GameField.SwipeBlock instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyneVik.GameConstructor;
using UnityEngine;

public class BlockController : MonoBehaviour
{
    [HideInInspector]
    public new Rigidbody2D rigidbody;
    public TileTypes typeBlock;
    public bool isGrounded;
    public float moveSpeed = 3f;
    public bool onBoard = true;
    [HideInInspector]
    public Vector2 input;

    Vector3 startPosition;
    Vector3 endPosition;
    float factor;
    Vector2 cellSize;
    bool swipeStart;
    bool isMoving;

    /// <summary>
    /// Position at the previous frame, used to measure per-frame displacement; seeded in Awake so
    /// the first reading does not start at the origin.
    /// </summary>
    Vector3 oldpos;
    Vector3 newPos;
    [HideInInspector]
    public Vector2 velocity;

    private BlockSoundController blockSoundController;

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        blockSoundController = GetComponent<BlockSoundController>();
        // Cell size is copied once here, so CanMove, CheckGrounded and Move all use the value
        // GameField had at Awake.
        cellSize = Singleton<GameField>.Instance.cellsSize;
        oldpos = transform.position;
    }

    void OnEnable()
    {
        swipeStart = false;
        // The events are static, so every enabled block receives every swipe, and the raycast in
        // OnSwipeStart decides which block reacts. Unsubscribing in OnDisable keeps hidden blocks
        // out.
        EasyTouch.On_SwipeStart += OnSwipeStart;
        EasyTouch.On_SwipeEnd += OnSwipeEnd;
    }

    void OnDisable()
    {
        EasyTouch.On_SwipeStart -= OnSwipeStart;
        EasyTouch.On_SwipeEnd -= OnSwipeEnd;
    }

    void Update()
    {
        CheckGrounded();
        CalculateSpeedBlock();
    }

    void CalculateSpeedBlock()
    {
        newPos = transform.position;
        var distMoving = newPos - oldpos;
        velocity = distMoving / Time.deltaTime;
        oldpos = newPos;
        newPos = transform.position;
    }

    void CheckGrounded()
    {
        Ray2D ray = new Ray2D(transform.position, Vector3.down);
        var downHit = Physics2D.RaycastAll(ray.origin, ray.direction, cellSize.y / 2 + 0.2f);
        // The downward ray runs half a cell plus 0.2 from the centre and also hits the block's own
        // collider. A single hit on itself means nothing is below; any other result, including no
        // hits, counts as grounded.
        if (downHit.Length == 1 && downHit[0].transform.Equals(transform))
        {
            isGrounded = false;
        }
        else
        {
            isGrounded = true;
        }
    }

    void OnSwipeStart(Gesture g)
    {
        if (isMoving || !Singleton<GameplayManager>.Instance.allowedMoveBlock)
            return;
        // The ray comes from the current mouse position, and Physics2D.Raycast reports only the
        // first collider, so this block must be topmost under the pointer and tagged Block.
        Ray2D ray = new Ray2D(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)).origin, Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)).direction);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        if (hit.collider != null && hit.collider.CompareTag("Block") && hit.collider.gameObject == transform.gameObject)
        {
            swipeStart = true;
        }
    }

    void OnSwipeEnd(Gesture g)
    {
        if (isMoving || !Singleton<GameplayManager>.Instance.allowedMoveBlock)
            return;
        if (swipeStart)
        {
            // Each axis stays 0 unless the swipe matches a direction that CanMove allows, and a
            // zero input starts no move.
            sbyte x = 0;
            sbyte y = 0;
            switch (g.swipe)
            {
                case EasyTouch.SwipeType.Left:
                    if (CanMove(Direction.Left))
                    {
                        x = -1;
                    }
                    break;
                case EasyTouch.SwipeType.Right:
                    if (CanMove(Direction.Right))
                    {
                        x = 1;
                    }
                    break;
                case EasyTouch.SwipeType.Up:
                    if (CanMove(Direction.Up))
                    {
                        y = 1;
                    }
                    break;
                case EasyTouch.SwipeType.Down:
                    if (CanMove(Direction.Down))
                    {
                        y = -1;
                    }
                    break;
                default:
                    break;
            }
            input = new Vector2(x, y);
            if (input != Vector2.zero)
            {
                MoveAction();
            }
            // Cleared after every handled swipe, moved or not, so the next swipe must begin on the
            // block again.
            swipeStart = false;
        }
    }

    void MoveAction()
    {
        Singleton<GameplayManager>.Instance.WriteInHistory();
        // In test mode, the grid points of the start and target cells are written to Levels as a
        // hint; the target is computed exactly as Move computes it.
        if (SingletonPrefab<GameConstructor>.Instance.testMode)
        {
            List<Point> points = new List<Point>();
            startPosition = transform.position;
            endPosition = new Vector3(startPosition.x + System.Math.Sign(input.x) * cellSize.x, startPosition.y + System.Math.Sign(input.y) * cellSize.y, startPosition.z);
            points.Add(Singleton<GameField>.Instance.GetPoint(startPosition));
            points.Add(Singleton<GameField>.Instance.GetPoint(endPosition));
            FindObjectOfType<Levels>().WriteHint(points);
        }
        Singleton<HintManager>.Instance.HideAllHint();
        StartCoroutine(Move());
    }

    bool CanMove(Direction dir)
    {
        var cellLength = cellSize.x;
        if (dir == Direction.Up || dir == Direction.Down)
            cellLength = cellSize.y;

        Vector3 vectorDir = GetVectorDirection(dir);
        Ray2D ray = new Ray2D(transform.position, vectorDir);
        var hit = Physics2D.RaycastAll(ray.origin, ray.direction, cellLength);
        // An upward move is refused when the ray finds only this block, so a block can go up only
        // when something else lies within one cell above.
        if (dir == Direction.Up && hit.Length == 1 && hit[0].transform.Equals(transform))
            return false;
        // Only hits on other colliders decide the result. A BorderCollider refuses the move. A
        // Block starts GameField.SwipeBlock for the pair and also returns false, so this block
        // starts no Move of its own. Other tags are skipped, and if nothing decides, the move is
        // allowed.
        for (int i = 0; i < hit.Length; i++)
        {
            if (!hit[i].transform.Equals(transform))
            {
                if (hit[i].collider.CompareTag("BorderCollider"))
                {
                    return false;
                }
                else if (hit[i].collider.CompareTag("Block"))
                {
                    var blockController = hit[i].collider.GetComponent<BlockController>();
                    StartCoroutine(Singleton<GameField>.Instance.SwipeBlock(this, blockController, dir));
                    return false;
                }
            }
        }
        return true;
    }

    public static Vector2 GetVectorDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return Vector3.left;
            case Direction.Right:
                return Vector3.right;
            case Direction.Down:
                return Vector3.down;
            case Direction.Up:
                return Vector2.up;
            default:
                return Vector2.zero;
        }
    }

    public static Vector2 GetReverseVectorDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return Vector3.right;
            case Direction.Right:
                return Vector3.left;
            case Direction.Down:
                return Vector3.up;
            case Direction.Up:
                return Vector2.down;
            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Marks the block off the board and deactivates it instead of destroying it; deactivation runs
    /// OnDisable and drops its swipe handlers. A pooled explosion is then shown at the block's
    /// position.
    /// </summary>
    public void DestroyBlock()
    {
        onBoard = false;
        gameObject.SetActive(false);
        var explode = Singleton<ExplodePoolManager>.Instance.GetPooledObject();
        explode.transform.position = transform.position;
        explode.SetActive(true);
    }

    public IEnumerator Move(bool isSwipe = false)
    {
        Singleton<GameplayManager>.Instance.allowedMoveBlock = false;
        blockSoundController.OnStartMove();
        // A turn is added only when isSwipe is false, as in the call from MoveAction.
        if (!isSwipe)
        {
            Singleton<GameField>.Instance.AddTurn();
        }
        isMoving = true;
        // Kinematic mode keeps gravity and collisions off the block while its position is set
        // directly.
        rigidbody.isKinematic = true;
        startPosition = transform.position;
        float t = 0f;
        endPosition = new Vector3(startPosition.x + System.Math.Sign(input.x) * cellSize.x, startPosition.y + System.Math.Sign(input.y) * cellSize.y, startPosition.z);
        factor = 1f;
        while (t < 1f)
        {
            // Progress grows per second by moveSpeed over the larger cell side: with moveSpeed 3
            // and 1-unit cells, t passes 1 after about a third of a second. Lerp clamps t, so the
            // final step lands exactly on endPosition.
            t += Time.deltaTime * (moveSpeed / Mathf.Max(cellSize.x, cellSize.y)) * factor;
            transform.position = Vector3.Lerp(startPosition, endPosition, t);
            yield return new WaitForEndOfFrame();
        }
        isMoving = false;
        transform.rotation = Quaternion.identity;
        rigidbody.isKinematic = false;
        yield return 0;
    }
}
