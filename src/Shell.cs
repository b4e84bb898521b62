/*
 * Spawns a shell that is tossed by an impulse, grows in, and then fades and is destroyed unless it
 * is picked up first. A collision or trigger calls Pickup, which hides the shell, spawns
 * shellFollowObj at the matching point in the UI camera's space and sends it along a spline to the
 * ShellPathTarget, blending its scale and rotation toward the target's; when that flight ends both
 * objects are destroyed. The destroyShell flag links the two paths: Pickup clears it so the
 * pending fade stops without destroying the shell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game object that represents a shell pickup near the starter castle.  
/// Internal script also governs the behavior of the shell as it follows a 
/// spline to its destination.
/// </summary>
[AddComponentMenu("SelviRo/In-Game/Misc/Shell")]
[RequireComponent(typeof(Rigidbody))]
public class Shell : MonoBehaviour
{
  public float fadeAfterSeconds = 3f;
  public int shellVal = 5;
  public float fadeStartTime;
  public GameObject shellFollowObj;

  private float startScale = .05f;
  private float maxScale = 1.5f;
  private float curScale = .1f;
  public Vector3? directionalForce;
  private Vector3 forceMin = new Vector3(4f, 12f, 4f);
  private Vector3 forceMax = new Vector3(8f, 16f, 8f);
  private Rigidbody rb;
  private GameObject followObj;
  private bool pickedUp = false;
  private float maxZoomAdjust = 1.3f;
  private float minZoomAdjust = 0.28f;
  private Vector3 followStartScale;
  private Vector3 followTargetScale;
  private Quaternion startRotation;
  private BSplineFollowObject follow;
  private bool destroyShell = true;

  private void Start()
  {
    rb = GetComponent(typeof(Rigidbody)) as Rigidbody;
    // Without a preset force, the impulse gets a random size between 4 and 8 on each horizontal
    // axis and a random sign per axis.
    if (!directionalForce.HasValue)
    {
      float rx = UnityEngine.Random.Range(forceMin.x, forceMax.x);
      float ry = UnityEngine.Random.Range(forceMin.y, forceMin.y); //Always the same
      float rz = UnityEngine.Random.Range(forceMin.z, forceMax.z);

      if (UnityEngine.Random.Range(0, 2) == 0)
      { rx = -rx; }

      if (UnityEngine.Random.Range(0, 2) == 0)
      { rz = -rz; }

      Vector3 rvec = new Vector3(rx, ry, rz);
      rb.AddForce(rvec, ForceMode.Impulse);
    }
    else
    {
      rb.AddForce(directionalForce.Value, ForceMode.Impulse);
    }
    // Fading begins fadeAfterSeconds (3 by default) after spawn.
    Invoke("StartFade", fadeAfterSeconds);

    transform.localScale = new Vector3(startScale, startScale, startScale);
    StartCoroutine("Grow");
  }

  private void OnTriggerEnter(Collider col)
  {
    Pickup();
  }

  private void OnCollisionEnter(Collision col)
  {
    Pickup();
  }

  public void Pickup()
  {
    // Every contact after the first pickup is ignored.
    if (pickedUp)
    {
      return;
    }

    if (!shellFollowObj)
    {
      Debug.LogError("Missing shell follow object!");
      return;
    }

    // failsafe to never destroy the shell
    destroyShell = false;

    Camera fr;

    //Determine if we're attached to the 2D or 3D camera
    if (MapNavigation.Instance.is3DView == true)
    { fr = MapNavigation.Instance.camera3D; }
    else
    { fr = MapNavigation.Instance.camera2D; }

    CameraUI ui = FindObjectOfType(typeof(CameraUI)) as CameraUI;
    Vector3 viewPos = fr.WorldToScreenPoint(transform.position);
    Vector3 screenPos = ui.camera.ScreenToWorldPoint(viewPos);
    followObj = (GameObject)Instantiate(shellFollowObj, screenPos, Quaternion.identity);
    followObj.transform.localScale = transform.localScale;

    //Adjust scale a bit based on the horizontal distance
    //By shrinking more the "farther away" it is
    float f = Mathf.Lerp(minZoomAdjust, maxZoomAdjust, MapNavigation.Instance.zoomLevel);
    // Mathf.Lerp clamps zoomLevel to 0..1, so the divisor runs from 0.28 to 1.3; e.g. a full-grown
    // curScale of 1.45 gives about 5.18 at zoom 0 and about 1.12 at zoom 1.
    followObj.transform.localScale = new Vector3(curScale / f, curScale / f, curScale / f);

    followStartScale = followObj.transform.localScale;
    // The flying object blends from its start scale toward the target's world scale.
    followTargetScale = ShellPathTarget.Instance.transform.lossyScale;
    startRotation = followObj.transform.rotation;

    follow = followObj.AddComponent(typeof(BSplineFollowObject)) as BSplineFollowObject;
    if (ShellPathTarget.Instance != null)
    {
      follow.BeginFollowingSpline(followObj.transform.position, ShellPathTarget.Instance.Target);
    }

    Renderer rend = GetComponentInChildren(typeof(Renderer)) as Renderer;
    if (rend)
    { rend.enabled = false; }

    pickedUp = true;
    StartCoroutine("AddPoints");
  }

  private IEnumerator AddPoints()
  {
    // The flight ends when the spline follower reports done or the object is within one unit of
    // the target; follow.T drives both the scale and the rotation blend.
    while (!follow.IsDoneFollowing && (followObj.transform.position - ShellPathTarget.Instance.Target).magnitude > 1f)
    {
      Vector3 newScale = Vector3.Lerp(followStartScale, followTargetScale, follow.T);
      Quaternion newRot = Quaternion.Lerp(startRotation, ShellPathTarget.Instance.transform.rotation, follow.T);
      followObj.transform.localScale = newScale;
      followObj.transform.rotation = newRot;
      yield return 0;
    }

    follow.enabled = false;
    Destroy(followObj);
    Destroy(gameObject);
  }

  private IEnumerator Grow()
  {
    Timers.Interval growTimer = new Timers.Interval(1);
    growTimer.StartTimer();
    while (!growTimer.IsDone)
    {
      // Scale is rampUpT times 1.45 (1.5 minus 0.05); e.g. a rampUpT of 0.5 gives 0.725.
      curScale = growTimer.rampUpT * (maxScale - startScale);
      transform.localScale = new Vector3(curScale, curScale, curScale);
      yield return 0;
    }
  }

  /// <summary>
  /// Makes a hard call to the internal fade, from an Invoke
  /// </summary>
  private void StartFade()
  {
    StartCoroutine("Fade");
  }

  private IEnumerator Fade()
  {
    Renderer rend = GetComponentInChildren(typeof(Renderer)) as Renderer;

    Material mat = rend.material;
    Color color = mat.GetColor("_TintColor");
    Timers.Interval fadeTimer = new Timers.Interval(2);
    fadeTimer.StartTimer();
    // The loop also stops as soon as Pickup clears destroyShell, leaving the alpha where it was
    // and skipping the Destroy below, since AddPoints destroys the object instead.
    while (!fadeTimer.IsDone && destroyShell)
    {
      color.a = fadeTimer.rampDownT;
      mat.SetColor("_TintColor", color);
      yield return 0f;
    }
    if (destroyShell == true)
    {
      Destroy(gameObject);
    }
  }
}
