/*
 * Only stores viewport rectangles per orientation and a render-target material.
 */
using UnityEngine;

public class AutoOrientViewport : MonoBehaviour 
{
    public Rect portraitHD;
    public Rect landscapeHD;
    
    public Rect portraitIPhone;
    public Rect landscapeIPhone;
    
    public Material renderTargetMaterial = null;
}
