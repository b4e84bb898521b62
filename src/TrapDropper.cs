using UnityEngine;

/// <summary>
/// This is just a simple multi-purpose trap dropper button
/// </summary>
[AddComponentMenu("User Interfaces/SelviRo/In-Game/Trap Dropper")]
public class TrapDropper : MonoBehaviour
{
    public GameObject lobsterTrapPrefab;
    public Vector3 initialDropPoint;

    private TrapIndicator currentTrap;

    // is there anything on the way down?
    private bool waitingForDrop;

    private SimpleAnimations anim;


    public void UseTrap()
    {
        // If there's a trap down, don't put another one down.
        if (LobsterTrap.Instance != null)
            return;

        // If we're waiting for a drop, don't allow another drop
        if (waitingForDrop)
            return;

        if (anim)
        {
            anim.Play();
        }

        waitingForDrop = true;
        GameObject ng = (GameObject)Instantiate(lobsterTrapPrefab, initialDropPoint, Quaternion.identity);
        // Kept only as a reference; the release in Update checks the static TrapIndicator.Instance
        // instead.
        currentTrap = ng.GetComponent(typeof(TrapIndicator)) as TrapIndicator;
    }

    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponent(typeof(SimpleAnimations)) as SimpleAnimations;
    }

    // Update is called once per frame
    // Release the control when the trap is fully seated.
    void Update()
    {
        if (waitingForDrop && TrapIndicator.Instance == null)
        {
            waitingForDrop = false;
            if (anim)
            {
                anim.Stop();
            }
        }
    }
}
