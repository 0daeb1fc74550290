using UnityEngine;

public class UiManager : MonoBehaviour
{
    // "play" or "gameover".
    public string gameState;
}
