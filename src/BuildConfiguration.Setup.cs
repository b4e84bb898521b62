using UnityEngine;

partial class BuildConfiguration
{
    /// <summary>
    /// Fills the build configuration from Resources "buildconfiguration" (prebuild/fonts,
    /// prebuild/soundeffects, prebuild/ResourceManager/Prefabs).
    /// </summary>
    void SetupDatabase()
    {
        TextAsset rawData = Resources.Load("buildconfiguration", typeof(TextAsset)) as TextAsset;
        if (rawData != null)
            db.LoadDatabase(rawData.text);
        else
            Utils.LogError("Build configuration (Resources buildconfiguration) not found");
    }
}
