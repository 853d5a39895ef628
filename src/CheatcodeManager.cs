using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages all the cheatcodes in the game
/// </summary>
public class CheatcodeManager : MonoBehaviour
{
    /// <summary>
    /// Releasing K opens the finish dialog.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.K))
        {
            Singleton<GameplayManager>.Instance.OpenFinishDialog();
        }
    }
}
