using UnityEngine;

/// <summary>
/// The pause button: stops and resumes the game.
/// </summary>
public class PauseController : MonoBehaviour
{
    public static bool gamePause;

    public void TogglePause()
    {
        gamePause=!gamePause;
        GameController.CheckResume();
    }
}
