/*
 * Sizes and places four box colliders as walls around the playing area, once in Start and again in
 * the editor whenever the object is selected. The area is either a grid of sizeGrid cells centred
 * on the viewport, or the whole camera view shrunk by the GameField offsets. Each wall takes its
 * length from the area's width or height and its thickness from colDepth, both through localScale.
 * Only OnDrawGizmosSelected tags the walls BorderCollider, the tag BlockController.CanMove treats
 * as a wall.
 */
using UnityEngine;

/// <summary>
/// Places the border colliders around the game field
/// </summary>
public class CollidersOnCamera : MonoBehaviour
{
    public BoxCollider2D topCollider;
    public BoxCollider2D bottomCollider;
    public BoxCollider2D leftCollider;
    public BoxCollider2D rightCollider;
    /// <summary>
    /// z coordinate given to every wall.
    /// </summary>
    public float zPosition = 0f;
    /// <summary>
    /// Wall thickness, also used as the wall's scale along z.
    /// </summary>
    public float colDepth = 4f;

    /// <summary>
    /// In both layouts this holds the width and height of the enclosed area, not of the screen.
    /// </summary>
    private Vector2 screenSize;
    private Vector3 cameraPos;
    private Vector2 centerPos;
    private Vector3 startPostion;
    private Vector3 endPosition;
    // Use this for initialization
    void Start()
    {
        // Start sets only the names; the BorderCollider tag is assigned in OnDrawGizmosSelected.
        topCollider.name = "TopCollider";
        bottomCollider.name = "BottomCollider";
        rightCollider.name = "RightCollider";
        leftCollider.name = "LeftCollider";

        // All walls are placed around the camera position (or the inset field) read once here.
        // Moving the camera later leaves them behind.
        cameraPos = Camera.main.transform.position;

        // Centred layout: the area is the grid itself, sizeGrid cells of cellsSize each, around
        // the viewport centre.
        if (Singleton<GameField>.Instance.isCenterGrid)
        {
            centerPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
            // Start is the area's top-left corner and end its bottom-right, each half the grid's
            // extent from the centre on both axes.
            startPostion = new Vector2(centerPos.x - (Singleton<GameField>.Instance.sizeGrid.x / 2 * Singleton<GameField>.Instance.cellsSize.x), centerPos.y + (Singleton<GameField>.Instance.sizeGrid.y / 2 * Singleton<GameField>.Instance.cellsSize.y));
            endPosition = new Vector2(centerPos.x + (Singleton<GameField>.Instance.sizeGrid.x / 2 * Singleton<GameField>.Instance.cellsSize.x), centerPos.y - (Singleton<GameField>.Instance.sizeGrid.y / 2 * Singleton<GameField>.Instance.cellsSize.y));

            // Both distances run along a single axis, so they are the plain width and height: a 6
            // by 8 grid of 1-unit cells gives 6 and 8.
            screenSize.x = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
            screenSize.y = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));

            rightCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            // Side walls are centred half the width plus half the thickness from the camera's x;
            // with width 6 and colDepth 4 the right wall centres at camera x + 5. Placement uses
            // the camera position, not the viewport centre that set the size.
            rightCollider.transform.position = new Vector3(cameraPos.x + screenSize.x / 2 + rightCollider.transform.localScale.x / 2, cameraPos.y, zPosition);

            leftCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            leftCollider.transform.position = new Vector3(cameraPos.x - screenSize.x / 2 - leftCollider.transform.localScale.x / 2, cameraPos.y, zPosition);

            topCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            // Top and bottom walls span the width and are centred half the height plus half the
            // thickness above or below the camera.
            topCollider.transform.position = new Vector3(cameraPos.x, cameraPos.y + screenSize.y / 2 + topCollider.transform.localScale.y / 2, zPosition);

            bottomCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            bottomCollider.transform.position = new Vector3(cameraPos.x, cameraPos.y - screenSize.y / 2 - bottomCollider.transform.localScale.y / 2, zPosition);
        }
        else
        {
            // Inset layout: the area is the visible view with offsetTopLeft and offsetBottomRight
            // taken inward from their corners.
            var topLeft = (Vector2)Camera.main.ViewportToWorldPoint(new Vector3(0, 1)); //верхняя левая
            var bottomRight = (Vector2)Camera.main.ViewportToWorldPoint(new Vector3(1, 0)); //нижняя правая

            startPostion = new Vector2(topLeft.x + Singleton<GameField>.Instance.offsetTopLeft.x, topLeft.y - Singleton<GameField>.Instance.offsetTopLeft.y);
            endPosition = new Vector2(bottomRight.x - Singleton<GameField>.Instance.offsetBottomRight.x, bottomRight.y + Singleton<GameField>.Instance.offsetBottomRight.y);

            screenSize.x = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
            screenSize.y = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));
            // Walls here are placed around the area's own midpoint, which moves off the camera
            // centre when the two offsets differ.
            centerPos = (startPostion + endPosition) / 2f;

            rightCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            // Side walls are centred half a wall outside each side edge and raised by half of
            // colDepth.
            rightCollider.transform.position = new Vector3(centerPos.x + screenSize.x / 2 + rightCollider.transform.localScale.x * 0.5f, centerPos.y + colDepth / 2, zPosition);

            leftCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            leftCollider.transform.position = new Vector3(centerPos.x - screenSize.x / 2 - leftCollider.transform.localScale.x * 0.5f, centerPos.y + colDepth / 2, zPosition);

            topCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            // The top wall's centre is a full colDepth above the upper edge, while the bottom
            // wall's centre lies on the lower edge itself.
            topCollider.transform.position = new Vector3(centerPos.x, centerPos.y + screenSize.y / 2 + colDepth, zPosition);

            bottomCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            bottomCollider.transform.position = new Vector3(centerPos.x, centerPos.y - screenSize.y / 2, zPosition);
        }
    }

    /// <summary>
    /// Unity calls this in the editor while the object is selected. It reapplies Start's names and
    /// layout, so the walls follow edits, and it also tags all four walls BorderCollider, which
    /// CanMove checks.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        topCollider.name = "TopCollider";
        bottomCollider.name = "BottomCollider";
        rightCollider.name = "RightCollider";
        leftCollider.name = "LeftCollider";
        topCollider.tag = "BorderCollider";
        bottomCollider.tag = "BorderCollider";
        rightCollider.tag = "BorderCollider";
        leftCollider.tag = "BorderCollider";

        // The camera position is read again on each call, so the editor layout follows the camera
        // as it moves.
        cameraPos = Camera.main.transform.position;

        // Both branches repeat Start's calculations line for line, so a change to either layout
        // has to be made in both methods.
        if (Singleton<GameField>.Instance.isCenterGrid)
        {
            centerPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
            startPostion = new Vector2(centerPos.x - (Singleton<GameField>.Instance.sizeGrid.x / 2 * Singleton<GameField>.Instance.cellsSize.x), centerPos.y + (Singleton<GameField>.Instance.sizeGrid.y / 2 * Singleton<GameField>.Instance.cellsSize.y));
            endPosition = new Vector2(centerPos.x + (Singleton<GameField>.Instance.sizeGrid.x / 2 * Singleton<GameField>.Instance.cellsSize.x), centerPos.y - (Singleton<GameField>.Instance.sizeGrid.y / 2 * Singleton<GameField>.Instance.cellsSize.y));

            screenSize.x = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
            screenSize.y = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));

            rightCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            rightCollider.transform.position = new Vector3(cameraPos.x + screenSize.x / 2 + rightCollider.transform.localScale.x / 2, cameraPos.y, zPosition);

            leftCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            leftCollider.transform.position = new Vector3(cameraPos.x - screenSize.x / 2 - leftCollider.transform.localScale.x / 2, cameraPos.y, zPosition);

            topCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            topCollider.transform.position = new Vector3(cameraPos.x, cameraPos.y + screenSize.y / 2 + topCollider.transform.localScale.y / 2, zPosition);

            bottomCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            bottomCollider.transform.position = new Vector3(cameraPos.x, cameraPos.y - screenSize.y / 2 - bottomCollider.transform.localScale.y / 2, zPosition);
        }
        else
        {
            var topLeft = (Vector2)Camera.main.ViewportToWorldPoint(new Vector3(0, 1)); //верхняя левая
            var bottomRight = (Vector2)Camera.main.ViewportToWorldPoint(new Vector3(1, 0)); //нижняя правая

            startPostion = new Vector2(topLeft.x + Singleton<GameField>.Instance.offsetTopLeft.x, topLeft.y - Singleton<GameField>.Instance.offsetTopLeft.y);
            endPosition = new Vector2(bottomRight.x - Singleton<GameField>.Instance.offsetBottomRight.x, bottomRight.y + Singleton<GameField>.Instance.offsetBottomRight.y);

            screenSize.x = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(endPosition.x, startPostion.y));
            screenSize.y = Vector2.Distance(new Vector2(startPostion.x, startPostion.y), new Vector2(startPostion.x, endPosition.y));
            centerPos = (startPostion + endPosition) / 2f;

            rightCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            rightCollider.transform.position = new Vector3(centerPos.x + screenSize.x / 2 + rightCollider.transform.localScale.x * 0.5f, centerPos.y + colDepth / 2, zPosition);

            leftCollider.transform.localScale = new Vector3(colDepth, screenSize.y, colDepth);
            leftCollider.transform.position = new Vector3(centerPos.x - screenSize.x / 2 - leftCollider.transform.localScale.x * 0.5f, centerPos.y + colDepth / 2, zPosition);

            topCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            topCollider.transform.position = new Vector3(centerPos.x, centerPos.y + screenSize.y / 2 + colDepth, zPosition);

            bottomCollider.transform.localScale = new Vector3(screenSize.x, colDepth, colDepth);
            bottomCollider.transform.position = new Vector3(centerPos.x, centerPos.y - screenSize.y / 2, zPosition);
        }
    }
}
