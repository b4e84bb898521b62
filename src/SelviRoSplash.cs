/*
 * On a non-web launch while the stored trailer flag is true (the default), picks quality level 0
 * for low shader level, under 512 graphics memory or mobile, else 3, then clears the flag and
 * saves before loading the movie scene; otherwise refreshes missions and opens the main menu.
 */
using UnityEngine;

public class SelviroSplash : SplashScreenController
{
  public override void LoadMainMenu()
  {
    if (!Utils.IsWebDevice && GameDatabase.Instance.GameDB.GetBoolValue("trailer", true))
    {
      if (SystemInfo.graphicsShaderLevel < 30 || SystemInfo.graphicsMemorySize < 512 || Utils.IsMobileDevice)
      {
        QualitySettings.SetQualityLevel(0);
      }
      else
      {
        QualitySettings.SetQualityLevel(3);
      }
      GameDatabase.Instance.GameDB.SetBoolValue("trailer", false);
      GameDatabase.Instance.Save(true);
      Application.LoadLevel("PlayMovie");

    }
    else
    {
      SelviroObjectives.UpdateMissionList();
      base.LoadMainMenu();
    }
  }
}
