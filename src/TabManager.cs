/*
 * Keeps a row of TabButtons, marks one as active and lays the visible tabs out left to right from
 * the first tab's position. Setup waits for the parent dialog to open, or for a GameState event
 * when there is no dialog. While inside a dialog, the layout is redone every frame that the dialog
 * is not animating.
 */
using UnityEngine;

public class TabManager : MonoBehaviour {
  
  public TabButton[] tabList;
  public Vector3 startPos = Vector3.zero;
  public int activeTab = 0;
  
  public delegate void TabSwitch(int tab); // delegate for notifying when the active tab changes
  public event TabSwitch switchTabEvent;

  public int ActiveTab {
    get {
      return activeTab;
    }
    set {
      if (tabList == null) return;
      for (int i = 0; i < tabList.Length; i++) {
        if (tabList[i] != null) {
          tabList[i].SetTabState(i == value);
        }
      }
      // The event fires before activeTab changes, and only on a real change; assigning the same
      // value still refreshes every tab. A value outside the list leaves all tabs inactive.
      if (activeTab != value && switchTabEvent != null) {
        switchTabEvent(value);
      }
      activeTab = value;
    }
  }

  public static TabManager GetTabManager(GameObject obj) {
    for (; obj != null; obj = obj.transform.parent.gameObject) {
      TabManager TM = obj.GetComponent<TabManager>();
      if (TM != null) return TM;
      // This check runs before the loop steps to the parent, which at the root would otherwise
      // dereference a missing parent.
      if (obj.transform.parent == null) return null;
    }
    return null;
  }

  public int FindTabIndex(TabButton obj) {
    if (tabList != null)
    for (int i = 0; i < tabList.Length; i++) {
      if (tabList[i] == obj) return i;
    }
    // A button that is not found returns 0, the same as the first tab.
    return 0;
  }
  public int NumTabs {
    get {
      if (tabList == null) return 0;
      return tabList.Length;
    }
  }
  
  public void LayoutTabs() {
    if (tabList == null) return;
    Vector3 pos = startPos;
    for (int i = 0; i < tabList.Length; i++) {
      if (tabList[i] == null)
        continue;
      if (!tabList[i].gameObject.activeSelf)
        continue;
      tabList[i].gameObject.transform.position = pos;
      // Hidden tabs leave no gap: with widths 2 and 3 starting at x 0, the tabs are placed at 0
      // and 2.
      pos.x += tabList[i].renderer.bounds.size.x;
    }
  }
  
  DialogController dlg;
  void DelayStart() {
    // Needs a non-empty tabList whose first entry is set. Reassigning activeTab applies its state
    // to all tabs.
    startPos = tabList[0].transform.position;
    ActiveTab = activeTab;
    LayoutTabs();
  }

  void Start() {
    dlg = DialogController.GetParentDialog(gameObject);
    
    if (dlg != null) {
      dlg.DialogOpenEvent += DelayStart;
    }
    else GameState.Instance.AddEvent(0, DelayStart);
  }
  
  void Update() {
    if (dlg != null && !dlg.IsAnimating) {
      LayoutTabs();
    }
  }
}
