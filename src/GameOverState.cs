/*
 * Holds the game-over flag on BlackHole, which PlayerController and the tests read and set.
 */
using UnityEngine;

public class GameOverState : MonoBehaviour {

    public bool isGameOver;
}
