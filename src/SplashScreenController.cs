/*
 * Runs the startup splash: a coroutine queues the start texture, up to ten splash images (from
 * Resources, or on desktop from a Branding folder under the data path), then the closing texture,
 * and Update cross-fades the first two queued textures on this renderer's material, dropping the
 * head after each fade. Input empties the queue. Once at most one texture is left and any required
 * save data is ready, LoadMainMenu either starts an async scene load, whose progress the bar then
 * shows, or loads the scene at once and raises splashFinishedEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ionic.Zlib;
using System.Text;
using System.IO;

public class SplashScreenController : GuiObject {

  public CCText loadingText;
  public ProgressBarMesh progressBar;
  public Texture2D startTexture, torreLioTexture;
  /// <summary>
  /// Set in OnEnable and cleared in OnDisable, so Instance is null while no controller is enabled.
  /// </summary>
  private static SplashScreenController s_inst = null;
  private List<Texture2D> textureList;
  string brandingPath;
  string[] filenameList = null, resourceList = null;
  int currentFilename = 0, currentResource = 0, currentPrefab = 0;
  WWW www;
  bool skip = false;
  bool skipAll = false;
  public bool texturesDoneLoading = false;
  /// <summary>
  /// T is the blend amount sent to the shader's _T, rising from 0 to 1 during each fade. timeToFade
  /// is a rate, so with 1 a fade lasts one second and with 2 half a second.
  /// </summary>
  public float T = 0,
        timeToShow = 3, timeToFade = 1;
  public bool started = false;
  public bool inTransition = false;
  Coroutine coroutine = null;
  AsyncOperation asyncLoad = null;
  public event System.Action splashFinishedEvent;
  public int maxTextLoads = 0;

  public static SplashScreenController Instance {
    get {
      return s_inst;
    }
  }

  /// <summary>
  /// Measures how long the current front image has been held; it is restarted each time a fade
  /// finishes.
  /// </summary>
  Timers.Elapsed elapsedTime = new Timers.Elapsed();
  Timers.Elapsed swapTextTime = new Timers.Elapsed();

  void OnEnable() {
    s_inst = this;
  }
  void OnDisable() {
    s_inst = null;
  }

  public override void OnInputPress() {
    skip = true;
    base.OnInputPress();
  }

  public virtual void LoadMainMenu() {

    //Load the menu scene
    DatabaseString Menu = Config.GetString("MenuLevel", "MainMenu");
    // On web builds whose menu level has not streamed in yet, this only shows streaming progress
    // and returns. Update keeps calling it every frame while asyncLoad is null, so it polls until
    // the level can load.
    if (Utils.IsWebDevice && !Application.CanStreamedLevelBeLoaded(Menu.Value)) {
      if (progressBar != null) {
        progressBar.Progress = Application.GetStreamProgressForLevel(Menu.Value);
      }
      Utils.FindRootParentObject(progressBar.gameObject).SetActive(true);
      return;
    }

    if (progressBar != null) {
      // With a progress bar the load is asynchronous and splashFinishedEvent is not raised here.
      // Setting asyncLoad makes Update stop handling skips and show load progress instead.
      asyncLoad = Application.LoadLevelAsync(Menu.Value);
      return;
    } else if (!string.IsNullOrEmpty(Menu.Value)) {
      Application.LoadLevel(Menu.Value);
    } else {
      Utils.LogError("You forgot to overload LoadMainMenu or specify the menu in the build database");
    }
    //fire off a callback indicating the splash is done
    if (splashFinishedEvent != null)
      splashFinishedEvent();
  }

  IEnumerator BuildTextureList() {
    textureList.Add(startTexture);
    //total path to our filesystem
    brandingPath = Application.dataPath.ToLower();
    Utils.Log("Branding path is: " + brandingPath);
    if (Application.platform == RuntimePlatform.WindowsPlayer) {
      // The Windows player's data path is a folder beside the executable, so cutting its last
      // segment gives the folder that holds the executable.
      brandingPath = brandingPath.Substring(0, brandingPath.LastIndexOf("/"));
    }
    Debug.Log("Branding path is now: " + brandingPath);
    Debug.Log("The Streaming Path is: " + Application.streamingAssetsPath);
    for (int x = 0; x < 10; x++) {
      Texture2D splashTexture = Resources.Load("splash/splash" + x, typeof(Texture2D)) as Texture2D;
      if (splashTexture != null) {
        textureList.Add(splashTexture);
        // Desktop builds yield after each image, which spreads loading over frames. Mobile and web
        // gather every Resources image in the coroutine's first run, inside Start.
        if (!Utils.IsMobileDevice && !Utils.IsWebDevice) {
          yield return 0;
        }
      } else {
        //mobile and web can only load only those splashes that are known to exist, since no file system access can be performed
        if (Utils.IsMobileDevice || Utils.IsWebDevice) {
          continue;
        }
        //try and load the splash image from the branding folder
        string filename = "file://" + brandingPath + "/Branding/Splash" + x + ".png";
        Utils.Log("Looking for file: " + filename);
        WWW www = new WWW(filename);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
          Utils.Log("Filename: " + filename + " error: " + www.error);
        }
        if (www.isDone && string.IsNullOrEmpty(www.error)) {
          if (www.texture != null) {
            textureList.Add(www.texture);
          }
          www.Dispose();
        }
      }
    }

    textureList.Add(torreLioTexture);

    texturesDoneLoading = true;
    yield return 0;
  }

  void SwapText() {
    if (loadingText == null || maxTextLoads == 0) return;
    int textToUse = UnityEngine.Random.Range(0, maxTextLoads);
    if (Localize.HasString("loading" + textToUse))
      loadingText.Text = Localize.GetString("loading" + textToUse);
    swapTextTime.StartTimer();
  }


  void Start() {
    Time.timeScale = 1;

    textureList = new List<Texture2D>();
    maxTextLoads = 0;
    // Counts consecutive localized keys from index 0 upward, which bounds the random pick in
    // SwapText.
    while (Localize.HasString("Loading" + maxTextLoads))
      maxTextLoads++;

    SwapText();

    coroutine = StartCoroutine(BuildTextureList());
    Utils.Log("SplashController: Start() called");
    //the splash is the first thing we do, so we'll get into fullscreen mode here.

    Utils.Log("Screen resolution before: " + Screen.width + "x" + Screen.height);
    if (!Utils.IsMobileDevice) {
      ScreenManager.RestoreResolution();
    }
    Utils.Log("Screen resolution after: " + Screen.width + "x" + Screen.height);
    Utils.Log("Screen size: " + Utils.ScreenSize);
    if (progressBar != null)
      Utils.FindRootParentObject(progressBar.gameObject).SetActive(false);
    this.renderer.material.SetFloat("_T", 0);
    this.renderer.material.SetTexture("_MainTex1", startTexture);
    Utils.Log("Leaving SplashScreenController: Start");
  }

  void Update() {

    if (Time.timeSinceLevelLoad < 0.5f)
      return;

    if (!elapsedTime.IsTimerRunning && !started) {
      elapsedTime.StartTimer();
    }

    if (swapTextTime.ElapsedTime > 1) {
      SwapText();
    }

    //if user presses a key, skip through auto timing
    if (asyncLoad == null) {
      // The skip flag is never cleared, so after one press the queue is emptied on every frame,
      // and an empty queue sends Update straight to the load check below. GetMouseButton reacts
      // for as long as the button is held.
      if (skip || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) ||
        Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButton(0)) {
        while (textureList.Count > 0) {
          textureList.RemoveAt(0);
        }
        started = true;
        inTransition = false;
      }
    }

    // Once an async load is running and the fades are over, the frame only mirrors load progress.
    if (progressBar != null && asyncLoad != null && textureList.Count <= 1) {
      progressBar.Progress = asyncLoad.progress;
      Utils.FindRootParentObject(progressBar.gameObject).SetActive(true);
      return;
    }


    //While we shouldn't be fading, do this
    if (!inTransition) {
      // This reads as (held for less than timeToShow and started) or at most one texture left.
      // Before the first fade, started is false, so the first two images begin blending as soon as
      // both exist, with no hold.
      if (elapsedTime.ElapsedTime < timeToShow && started || textureList.Count <= 1) {
        // Data counts as ready when there is no GameSaver or SplashNeedsData is off. Otherwise the
        // splash waits on the last image until GameSaver reports that data is available.
        bool dataGood = GameSaver.Instance == null || !Config.GetBool("SplashNeedsData").Value;
        if (!dataGood) {
          dataGood |= GameSaver.Instance != null && GameSaver.Instance.IsDataAvailable;
        }
        if (started && textureList.Count <= 1 && asyncLoad == null && dataGood) {
          LoadMainMenu();
        }
        return;
      }
    }

    //if all the images are done, finish up, too
    if (textureList.Count <= 1 && !started)
      return;

    if (!started) {
      this.renderer.material.SetTexture("_MainTex1", textureList[0]);
      this.renderer.material.SetTexture("_MainTex2", textureList[1]);
    }

    started = true;
    T += Time.deltaTime * timeToFade;
    inTransition = true;

    //Set the T parameter of our shader, which will blend between the two textures
    if (T >= 1) {

      //resets the fader and increments the index and tests for loopback around
      inTransition = false;
      // Drops the image that has just faded out. When only one is left, timeToShow is zeroed and
      // the next frame takes the load path above.
      textureList.RemoveAt(0);
      if (textureList.Count <= 1) {
        timeToShow = 0;
        return;
      }
      elapsedTime.StartTimer();
      this.renderer.material.SetFloat("_T", 0);
      T = 0;

      //assigns the textures to the shader
      this.renderer.material.SetTexture("_MainTex1", textureList[0]);
      this.renderer.material.SetTexture("_MainTex2", textureList[1]);
    } else {
      this.renderer.material.SetFloat("_T", T);
    }
  }
}
