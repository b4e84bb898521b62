/*
 * Draws a set of flickering light shafts as sprite line segments aligned with the scene's
 * directional light. Start fixes the light direction, allocates one RayList entry per beam and
 * gives each a random alpha and phase. BuildRay runs from Start and from every Update, in the
 * editor too. It fades each beam up to maxAlpha and back down, respawns faded beams at a new
 * random spot through SetupRays, scrolls the material texture and redraws every segment.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class Sunbeam : SpriteRender
{
    public Vector3 sunPoint;			// The global coordinates of the sun
    public Vector3 direction;			// The direction of the line...
    public Vector3 lightDir;			// The direction of the sun
    public int numBeams = 1;
    public float startDistance = 50.0f;	// How far the sun start should be from the origin
    public float rayDistance = 30.0f;	// How far the sun rays lengthen from the origin
    public float width = 3.0f;			// How wide the rays are
    Rect r = new Rect(0, 0, 1, 1);
    public float maxAlpha = 0.75f;
    public float radius = 0.1f;
    public float fadeRate = 0.5f;
    public float materialOffsetRate = 0.1f;
    public float alphaMag = 1.0f;

    RayList[] list = null;


    /// <summary>
    /// Holds the state of one beam. It brightens while up is true and dims afterwards, and it goes
    /// inactive once alpha drops below zero.
    /// </summary>
    struct RayList
    {
        public bool active;
        public Vector3 endPoint;
        public float alpha;
        public bool up;
    }


    static Sunbeam s_beam;
    public static Sunbeam Instance
    {
        get
        {
            return s_beam;
        }
    }

    void SetupRays()
    {
        for (int i = 0; i < numBeams; ++i)
        {

            // Only inactive entries are reset, so beams still fading keep their state. A new beam
            // starts invisible and brightening, 5 units up, at a random point within radius of the
            // origin on both horizontal axes.
            if (list[i].active)
                continue;

            list[i].active = true;
            list[i].alpha = 0;
            list[i].up = true;
            list[i].endPoint = new Vector3(UnityEngine.Random.Range(-radius, radius), 5.0f,
                UnityEngine.Random.Range(-radius, radius));

        }
    }

    void BuildRay()
    {
        float deltatime = Time.deltaTime * fadeRate;

        if (list == null)
            return;
        // Changing sharedMaterial scrolls the texture for every renderer that uses that material.
        Vector2 offset = renderer.sharedMaterial.mainTextureOffset;
        offset.y = offset.y + Time.deltaTime * materialOffsetRate;
        renderer.sharedMaterial.mainTextureOffset = offset;

        for (int i = 0; i < numBeams; ++i)
        {

            // With fadeRate 0.5 and maxAlpha 0.75, a beam takes 1.5 seconds to brighten and 1.5
            // seconds to fade before it is respawned.
            if (list[i].up)
            {
                list[i].alpha += deltatime;

                if (list[i].alpha > maxAlpha)
                {
                    list[i].alpha = maxAlpha;
                    list[i].up = false;
                }

            }
            else
            {

                list[i].alpha -= deltatime;

                if (list[i].alpha < 0)
                    list[i].active = false;
            }

        }

        SetupRays();

        ClearSprites();

        Color color = Color.white;
        color.r = 0.25f;
        color.g = 0.8f;

        if (CameraWorld.ActiveWorldCamera != null)
            direction = CameraWorld.ActiveWorldCamera.transform.TransformDirection(Vector3.forward);
        else
            direction = gameObject.transform.position - new Vector3(-45, 8, 16);

        direction.Normalize();

        for (int i = 0; i < numBeams; ++i)
        {
            color.a = list[i].alpha * alphaMag;
            // Each segment runs from the beam's end point back rayDistance units along lightDir.
            Vector3 startRay = list[i].endPoint + lightDir * rayDistance;

            DrawLineSegment(startRay, list[i].endPoint, direction, width, ref r, color);
        }


    }

    // Use this for initialization
    void Start()
    {
        s_beam = this;

        Setup(numBeams, false, true);

        lightDir = transform.TransformDirection(Vector3.down);

        Light[] lights = FindObjectsOfType<Light>() as Light[];

        if (lights != null)
        {

            for (int i = 0; i < lights.Length; ++i)
            {

                if (lights[i].type == LightType.Directional)
                {
                    lightDir = lights[i].transform.TransformDirection(Vector3.down);
                    break;
                }
            }
        }

        lightDir.x = -lightDir.x;


        list = new RayList[numBeams];

        sunPoint = startDistance * lightDir;

        SetupRays();

        for (int i = 0; i < numBeams; ++i)
        {
            list[i].alpha = UnityEngine.Random.Range(0.0f, maxAlpha);
            // The integer Range excludes 100, so 49 of its 100 values start a beam brightening.
            // The random alpha and direction keep the beams from pulsing together.
            list[i].up = (UnityEngine.Random.Range(0, 100) > 50);
        }


        if (CameraWorld.ActiveWorldCamera != null)
            direction = CameraWorld.ActiveWorldCamera.transform.position - transform.position;
        else
            direction = new Vector3(-45, 8, 16) - transform.position;

        direction.Normalize();

        BuildRay();

    }


    // Update is called once per frame
    void Update()
    {
        BuildRay();
    }
}
