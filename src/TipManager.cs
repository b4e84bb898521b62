using UnityEngine;
using System.Collections.Generic;

public class TipManager : MonoBehaviour {
  
  static TipManager s_mgr;
  public static TipManager Instance {
    get {
      return s_mgr;
    }
  }
  
  
  public class Tip {
    /// <summary>
    /// Probability is a relative weight: with weights 10 and 30, the second tip comes up about
    /// three times as often.
    /// </summary>
    public Tip(string PrefabName, string title, string description, int probability = 10, string Material = null, string productID = null) {
      this.Prefab = PrefabName;
      this.Probability = probability;
      this.Title = title;
      this.Description = description;
      this.Material = Material;
      this.ProductID = productID;
      this.enabled = true;
      this.shownRecently = false;
    }
    public string Name;				//a unique name for the report that we identify to the target
    public string Prefab;				//the prefab of the dialog to put up
    public int Probability = 10;			//a value to determine how likely this comes up
    public string Title;
    public string Description;
    public string Material;
    public string ProductID;
    public bool shownRecently = false;
    bool enabled = true;

    public virtual bool IsShownRecently {
      get { return shownRecently; }
      set { shownRecently = value; }
    }
    public virtual bool IsEnabled {
      get {
        //return false if our product is owned.		do not return false if our device doesn't do IAP, since we can then never
        //see what the upsale is
        if (enabled && !string.IsNullOrEmpty(ProductID)) {
          StoreItem I = Store.Instance.FindStoreItem(ProductID);
          if (I != null) {
            if (!I.CanPurchaseItem)
              return false;
            if (!I.IsPromotingItem)
              return false;
          }
        }
        return enabled;
      }
      set {
        enabled = value;
      }
    }
  }
  
  List<Tip> tipList;
  public Tip CurrentTip;
  Timers.PersistentInterval timer;
  public int showIntervalSeconds = 900;
  
  /// <summary>
  /// Tips are deduplicated by Description only; a duplicate returns null and is not added.
  /// </summary>
  public Tip AddTip(Tip t) {
    if (tipList == null)
      tipList = new List<Tip>();

    foreach (Tip tip in tipList) {
      if (tip.Description == t.Description)
        return null;
    }

    tipList.Add(t);
    return t;
  }
  
  public void ShowTip() {
    if (!timer.IsDone)
      return;
    
    Utils.Assert( PrefabManagement.Instance != null, "Prefab Manager could not be found to support the Tip Manager");
    if (PrefabManagement.Instance == null)
      return;

    CurrentTip = null;
    // Weights line up with tipList by index, so the list must not change during this selection.
    int[] GoodTipList = new int[tipList.Count];
    int index = 0;

    //populating the probabilities list
    foreach (Tip tip in tipList)
      GoodTipList[index++] = tip.Probability;

    //trying to acquire a tip until one inside the probability matrix is actually usable
    int tries = 0;
    int useTip = 0;
    GameObject PrefabToSpawn = null;
    // At most 100 weighted draws; if all fail, the last draw is still used when it is enabled,
    // even if it was shown recently or has no prefab.
    while (tries < 100) {
      useTip = Utils.GetProbabilityIndex(GoodTipList);
      PrefabToSpawn = PrefabManagement.Instance.FindPrefab(tipList[useTip].Prefab);
      if (PrefabToSpawn != null && tipList[useTip].IsEnabled && !tipList[useTip].IsShownRecently) 
        break;
      ++tries;
    }

    if (!tipList[useTip].IsEnabled)
      return;

    CurrentTip = tipList[useTip];
    CurrentTip.IsShownRecently = true;

    //spawn our tip
    if (CenterDialogController.Instance != null) {
      CenterDialogController.Instance.Instantiate(PrefabToSpawn, null);
    } else {
      Utils.InstantiateAsChild(PrefabToSpawn, Vector3.zero, gameObject);
    }
    // The interval restarts only after a tip is shown, so a skipped attempt retries on the next
    // call.
    timer.StartTimer(showIntervalSeconds);
  }

  void Awake() {
    // The first manager to wake persists across scenes; later instances are neither registered nor
    // destroyed.
    if (s_mgr == null) {
      DontDestroyOnLoad(gameObject);
      s_mgr = this;
    }
  }
		

  void Start() {
    if (s_mgr == null) {
      DontDestroyOnLoad(gameObject);
      s_mgr = this;
    }
    // The interval is kept under "showtips", so a running countdown carries over instead of
    // restarting each session.
    timer = new Timers.PersistentInterval("showtips", showIntervalSeconds);
    if (!timer.IsTimerRunning) {
      timer.StartTimer(showIntervalSeconds);
    }
  }
}
