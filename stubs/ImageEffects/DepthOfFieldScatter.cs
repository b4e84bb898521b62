// Stand-in for Unity's standard-assets image effect DepthOfFieldScatter: a camera component the game only switches on and off.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
}
