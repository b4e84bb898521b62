/*
 * A push button that stands for one tab of a TabManager. Pressing it makes its tab the manager's
 * active tab, and the manager then calls SetTabState on every tab to show that tab's page and swap
 * its materials. At initialization the button takes its index from the manager and hides itself on
 * platforms missing from its list.
 */
using UnityEngine;

public class TabButton : PushButton {

  public TabManager manager;
  public int tab;
  public Material tabActive, tabHover, tabUnder;

  public GameObject page;
  public GameObject socialLoggedInPage;
  public GameObject socialLoggedOutPage;

  public ApplicationState.PlatformID[] platforms = null;

  public void SetTabState(bool enable) {
    if (page != null) {
      page.SetActive(enable);
    }
    if (socialLoggedInPage != null) {
      // With no SocialNetworking instance, both social pages follow enable alone, so an enabled
      // tab shows both of them and hides page.
      bool loggedIn = enable;
      if (SocialNetworking.Instance != null) {
        loggedIn &= SocialNetworking.Instance.IsLoggedIn;
      }
      socialLoggedInPage.SetActive(loggedIn);
      // A visible social page replaces the plain page.
      if (loggedIn && page != null) {
        page.SetActive(false);
      }
    }
    if (socialLoggedOutPage != null) {
      bool loggedOut = enable;
      if (SocialNetworking.Instance != null) {
        loggedOut &= !SocialNetworking.Instance.IsLoggedIn;
      }
      socialLoggedOutPage.SetActive(loggedOut);
      if (loggedOut && page != null) {
        page.SetActive(false);
      }
    }
    // The active tab looks the same in every state. Inactive tabs show tabHover on hover and
    // press, and tabUnder otherwise.
    if (enable) {
      HoverMaterial = tabActive;
      PressMaterial = tabActive;
      NormalMaterial = tabActive;
    } else {
      HoverMaterial = tabHover;
      PressMaterial = tabHover;
      NormalMaterial = tabUnder;
    }
    MaterialChange();
  }
  public override void DoButtonAction() {
    if (manager != null) {
      manager.ActiveTab = tab;
    }
    base.DoButtonAction();
  }
  public override void InitializeButtonState() {
    if (manager != null) {
      // A button missing from the manager's list gets index 0.
      tab = manager.FindTabIndex(this);
    }
    if (platforms != null) {
      // A non-empty list hides the button unless the current platform appears in it; a null or
      // empty list leaves it as it is.
      if (platforms.Length > 0) {
        this.gameObject.SetActive(false);
      }
      for (int i = 0; i < platforms.Length; i++) {
        if (platforms[i] == ApplicationState.Platform) {
          this.gameObject.SetActive(true);
          break;
        }
      }
    }
    base.InitializeButtonState();
  }
}
