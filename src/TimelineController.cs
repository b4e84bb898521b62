/*
 * Shows upcoming enemy waves as icons sliding along a timeline bar. Other code registers waves
 * through AddWaveIcon into a time-sorted list. Every other frame, Update walks that list and maps
 * each wave's time to a position between startX and stopX. It assigns the pooled waveIcons objects
 * in order, with the material for each wave type, and hides any left over.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TimelineController : MonoBehaviour
{

    public enum WaveIconType
    {
        Crab,
        Shrimp,
        Lobster,
        Swimmer
    }

    private static TimelineController s_Mgr;

    public GameObject[] waveIcons;
    public float travelTime = 60.0f;
    public int maxIcons = 12;
    public Material CrabMaterial;
    public Material ShrimpMaterial;
    public Material LobsterMaterial;
    public Material SwimmerMaterial;

    public float startX = -1.0f;
    public float stopX = 1.0f;
    public SortedList<float, WaveIconType> waveList;
    float interval = 1.0f;

    public static TimelineController Instance
    {
        get
        {
            return s_Mgr;
        }
    }

    public float TimeToLine
    {
        get
        {
            return travelTime / 2;
        }
    }

    public void AddWaveIcon(float time, WaveIconType icon)
    {
        // SortedList rejects a duplicate key. A clashing crab or shrimp is dropped, while a
        // lobster or swimmer is retried 0.1 seconds later and dropped only if that also clashes.
        try
        {
            waveList.Add(time, icon);
        }
        catch
        {
            if (icon == WaveIconType.Lobster || icon == WaveIconType.Swimmer)
            {
                try
                {
                    waveList.Add(time + 0.1f, icon);
                }
                catch
                {
                }
            }
        }

    }

    void Awake()
    {
        s_Mgr = this;
        waveList = new SortedList<float, WaveIconType>();

        if (waveIcons != null)
        {

            foreach (GameObject wi in waveIcons)
            {
                wi.SetActive(false);
            }
        }

        // With 60 seconds of travel and 12 icons, waves less than 5 seconds after the last shown
        // one are thinned out.
        interval = travelTime / (float)maxIcons;
    }

    // Update is called once per frame
    void Update()
    {
        if (!LevelState.Instance.IsGameStarted)
            return;

        if (Time.frameCount % 2 == 0)
            return;

        float currentTime = LevelState.Instance.GameTime;
        float startTime = currentTime - TimeToLine;
        float endTime = currentTime + (travelTime - TimeToLine);


        // Skip wave spawns that are less than interval...

        float lastTime = -10000.0f;
        int iconsSpawned = 0;

        foreach (KeyValuePair<float, WaveIconType> bkv in waveList)
        {
            float ts = bkv.Key - lastTime;

            // Lobster and swimmer entries in that gap are not skipped; stepping the slot index
            // back makes them overwrite the previous icon.
            if (ts < interval)
            {
                if (bkv.Value != WaveIconType.Swimmer && bkv.Value != WaveIconType.Lobster)
                    continue;

                if (iconsSpawned != 0)
                    --iconsSpawned;
            }


            lastTime = bkv.Key;
            // With travelTime 60 at game time 100, startTime is 70. A wave at 130 gives 0, one at
            // 100 gives 0.5 and one at 70 gives 1, so icons move from startX to stopX and cross
            // the middle at their own wave time.
            float timeRatio = 1 - (bkv.Key - startTime) / travelTime;

            // If the value is negative, all values past here are negative..
            if (timeRatio < 0)
                break;

            // Waves more than TimeToLine in the past, and any beyond the icon pool, are skipped
            // without ending the walk.
            if (timeRatio > 1.0f || iconsSpawned >= waveIcons.Length)
                continue;

            float lX = Mathf.LerpAngle(startX, stopX, timeRatio);

            Vector3 iconPos = waveIcons[iconsSpawned].transform.localPosition;
            iconPos.x = lX;

            waveIcons[iconsSpawned].transform.localPosition = iconPos;
            waveIcons[iconsSpawned].SetActive(true);

            switch (bkv.Value)
            {

                case WaveIconType.Crab:
                    {
                        waveIcons[iconsSpawned].renderer.sharedMaterial = CrabMaterial;
                        break;
                    }

                case WaveIconType.Shrimp:
                    {
                        waveIcons[iconsSpawned].renderer.sharedMaterial = ShrimpMaterial;
                        break;
                    }

                case WaveIconType.Lobster:
                    {
                        waveIcons[iconsSpawned].renderer.sharedMaterial = LobsterMaterial;
                        break;
                    }

                case WaveIconType.Swimmer:
                    {
                        waveIcons[iconsSpawned].renderer.sharedMaterial = SwimmerMaterial;
                        break;
                    }
            }

            ++iconsSpawned;
        }

        while (iconsSpawned < waveIcons.Length)
            waveIcons[iconsSpawned++].SetActive(false);
    }
}
