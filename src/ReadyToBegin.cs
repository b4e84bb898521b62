/*
 * Destroys its GameObject on the first frame in which LevelState reports that the game has
 * started.
 */
using UnityEngine;

public class ReadyToBegin : MonoBehaviour
{
    void Update()
    {
        if (LevelState.Instance.IsGameStarted)
        {
            DestroyObject(this.gameObject);
        }
    }
}
