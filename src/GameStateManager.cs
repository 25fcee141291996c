/*
 * Holds the current GameStates value in a singleton that survives scene loads; Start sets it to
 * Menu, and AdManager changes it around ads.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager Instance { get; set; }

    public GameStates gameState;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    private void Start()
    {
        gameState = GameStates.Menu;
    }

     private void Update()
    {
        
    }
}
