/*
 * Base game manager that keeps a running score and a game-over flag; subclasses override the
 * scoring, finish and restart hooks.
 */
using UnityEngine;

public class IGameManager : MonoBehaviour
{

    public int TotalScore = 0;
    public bool IsGameOver
    {
        get;
        set;
    }

    public virtual void AddScore(int score)
    {
        TotalScore += score;

    }

    public virtual void GameFinished(bool win = false)
    {

    }

    public virtual void GameRestart()
    {
    }


}
