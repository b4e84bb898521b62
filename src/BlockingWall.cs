/*
 * Holds a signed penalty for a wall and keeps it in step with the block flag. Start and a
 * per-frame poll store penalty while blocking, and its negative once block turns false.
 */
using UnityEngine;

[AddComponentMenu("SelviRo/In-Game/Enemy/Blocking Wall")]
public class BlockingWall : MonoBehaviour
{

    public bool block = true;
    public int penalty = 5000;
    private bool lastBlock = true;
    public WallUpdateCallback updateCallback;
    int currentPenalty = 0;

    public void Remove(WallUpdateCallback callback)
    {
        updateCallback += callback;
        SetPenalty(0 - penalty);
    }

    // Use this for initialization
    void Start()
    {
        if (block)
            SetPenalty(penalty);

        lastBlock = block;
    }

    // Update is called once per frame
    void Update()
    {

        // Only a change of the flag does anything, so leaving it unchanged stores nothing new each
        // frame.
        if (lastBlock != block)
        {
            if (block)
                SetPenalty(penalty);
            else
                SetPenalty(0 - penalty);

            lastBlock = block;
        }
    }

    void SetPenalty(int pen)
    {
        currentPenalty = pen;
    }

    void UpdateGraphs()
    {
    }


}
