// The sound effects and fonts the build configuration names (blank placeholders: the art is missing), and the REST
// log-in: the Parse stand-in's listener at the address RENVEVIANetworking asks, and the splash's demo of its requests.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Starts the Parse stand-in's REST log-in listener at Config ParseServerURL (RENVEVIANetworking's address), on this
    /// machine's loopback only. A port already taken (an earlier start in this process, or another program) leaves the
    /// start going on without it.
    /// </summary>
    public static void ListenForRestLogIn()
    {
        System.Uri url = new System.Uri(Config.GetString("ParseServerURL", "http://127.0.0.1:1337/1").Value);
        if (!url.IsLoopback)
        {
            Debug.Log("REST log-in listener not started: " + url + " is not this machine's loopback");
            return;
        }
        try
        {
            Parse.ParseServer.Listen(url.ToString());
            Debug.Log("REST log-in listener at " + url);
        }
        catch (System.Net.HttpListenerException e)
        {
            Debug.Log("REST log-in listener not started at " + url + ": " + e.Message);
        }
    }

    /// <summary>
    /// The splash's media: blank placeholder clips ("soundeffects/<name>", a second of silence) for the effects of the
    /// build configuration, blank fonts and font textures ("fonts/<name>") for FontMapper's IDs, and the REST requests'
    /// manager with the demo that sends a log-in and a picture request on its first frame.
    /// </summary>
    static void SplashMedia()
    {
        BuildConfiguration.DB.GetSubDB("prebuild/soundeffects").EnumStringEntries((key, path) =>
        {
            Engine.RegisterResource(path, new AudioClip { name = path.Substring(path.LastIndexOf('/') + 1), length = 1f });
            return true;
        });
        Database fonts = BuildConfiguration.DB.GetSubDB("prebuild/fonts");
        for (int i = 0; i < fonts.NumSubDB; i++)
        {
            string font = fonts.GetSubDB(i).GetStringValue("font");
            string texture = fonts.GetSubDB(i).GetStringValue("texture");
            Engine.RegisterResource("fonts/" + font, new CCFont { name = font });
            Engine.RegisterResource("fonts/" + texture, new Texture2D { name = texture });
        }
        Make("RENVEVIANetworking", null, typeof(RENVEVIANetworking));
        MakeDrawn("ParseConnectWWW", null, typeof(ParseConnectWWW));
    }
}
