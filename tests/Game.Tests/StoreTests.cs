/*
 * Drives the store through the main menu, the in-level build menus and the promotion-code dialog,
 * and checks that coins, flags and dialogs match what each purchase should produce. Boot comes
 * first in every test: it clears the static stores, paid-item list and premium flag, boots, waits
 * for the main menu, and installs the purchase dialogs. OpenStore renames the listed buttons to
 * their product IDs so that Program.Tap can reach them by name. TakeDialog reads the StoreItemInfo
 * dialog and then destroys it, so each purchase is checked against a fresh dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The store: shell-priced items in a level, in-app purchases answered unpaid by the billing stand-in, promotion codes.
public class StoreTests
{
    /// <summary>Boots the player to the main menu as a new process would (the game's static stores start empty) and closes the welcome dialog.</summary>
    static void Boot()
    {
        // The static fields are cleared so that one test's store does not carry into the next test
        // in the same process. If a field name does not match, GetField returns null and SetValue
        // throws a NullReferenceException.
        typeof(Store).GetField("s_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GameCurrencyStore).GetField("m_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IList)typeof(Billing).GetField("paidItems", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // The premium flag is static too; the chargeback test sets it back at its end as well.
        ApplicationState.IsPremium = false;
        Program.Boot(Path.Combine(Path.GetTempPath(), "storetests-" + Guid.NewGuid().ToString("N")));
        // Runs single frames until the main menu loads, giving up after 3000. If the menu never
        // loads, the loop ends quietly and the later steps fail instead.
        for (int i = 0; i < 3000 && Application.loadedLevelName != "MainMenu"; i++)
        {
            Engine.RunFrames(1);
        }
        // Frames before and after closing let the menu settle, then let the closed dialogs go.
        Engine.RunFrames(60);
        DialogController.CloseAllDialogs();
        Engine.RunFrames(60);
        // The purchase dialogs the scene's GameState holds.
        GameState.Instance.storePurchaseFail = InfoPrefab("PurchaseFailed");
        GameState.Instance.storePurchaseSuccess = InfoPrefab("PurchaseDone");
        GameState.Instance.storePurchaseCancel = InfoPrefab("PurchaseCancelled");
    }

    /// <summary>
    /// Each child gets its own material instance. Objects carrying a GuiObject component also get a
    /// 2 by 1 by 1 box collider, so that taps can hit them.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 position, params Type[] components)
    {
        GameObject g = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        g.transform.parent = parent.transform;
        g.transform.localPosition = position;
        g.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
        foreach (Type t in components)
        {
            g.AddComponent(t);
        }
        // This is non-null when any of the added types is a GuiObject or derives from it.
        if (g.GetComponent<GuiObject>() != null)
        {
            g.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
        }
        return g;
    }

    /// <summary>A dialog showing a store item and an error (StoreItemInfo).</summary>
    static GameObject InfoPrefab(string name)
    {
        GameObject prefab = Engine.NewPrefab(name);
        StoreItemInfo info = prefab.AddComponent<StoreItemInfo>();
        info.title = Child("Title", prefab, Vector3.zero, typeof(LocalizeText)).GetComponent<LocalizeText>();
        info.errorNotice = Child("Error", prefab, Vector3.down, typeof(LocalizeText)).GetComponent<LocalizeText>();
        // The error label's text ID is the %error% token rather than a table key.
        info.errorNotice.textID = "%error%";
        return prefab;
    }

    /// <summary>Opens the main menu's store (tap Store) and names each listed button after its item, for tapping.</summary>
    static string[] OpenStore()
    {
        // Program.Tap returns an empty string when the tap succeeded, as the asserts throughout
        // expect.
        Assert.Equal(string.Empty, Program.Tap("Store"));
        Engine.RunFrames(40);
        // Only buttons active in the hierarchy are kept, so items the store hides are not listed.
        StorePushButton[] listed = UnityEngine.Object.FindObjectsOfType<StorePushButton>().Where(b => b.gameObject.activeInHierarchy).ToArray();
        foreach (StorePushButton b in listed)
        {
            // A button holds either a store item or a promotion, so the product ID comes from
            // whichever is set.
            b.name = b.item != null ? b.item.ProductID : b.promo.ProductID;
        }
        // Sorting by name gives a fixed order for the asserts, e.g. buy1k, doubler, fishcol1.
        return listed.Select(b => b.name).OrderBy(n => n).ToArray();
    }

    /// <summary>The dialog the CenterDialogController made once it had a frame ("name item error"); it is then closed.</summary>
    static string TakeDialog()
    {
        // The dialog controller needs a few frames before the dialog exists.
        Engine.RunFrames(3);
        StoreItemInfo info = UnityEngine.Object.FindObjectOfType<StoreItemInfo>();
        if (info == null)
        {
            // "none" means that no dialog opened, as with the plain sand-dollar item.
            return "none";
        }
        // For example, "PurchaseFailed(Clone)" with item buy1k and error "No payment was taken."
        // gives "PurchaseFailed buy1k No payment was taken.". Trim drops the trailing spaces left
        // by a null item or error, so the result is just "InvalidCode".
        string shown = (info.name.Replace("(Clone)", "") + " " + info.Item?.ProductID + " " + info.Error).Trim();
        UnityEngine.Object.Destroy(info.gameObject);
        // One frame lets the Destroy take effect, so the next FindObjectOfType call does not find
        // this dialog again.
        Engine.RunFrames(1);
        return shown;
    }

    [Fact]
    public void InAppPurchasesAreAnsweredUnpaidAndGrantNothing()
    {
        Boot();
        // The sand-dollar balance is taken before any purchase so it can be compared afterwards.
        float sandDollars = Wallet.Instance.PurchasedCoins;
        // The items GameState.Start adds in a free-to-play build; this build is freemium and adds only "unlock", inactive.
        new IAPStoreItem("buy1k", "$0.99", true, null, true);
        new IAPStoreItem("doubler", "$2.99", true, null, false);
        new IAPStoreItem("fishcol1", "$0.99", true, null, false);

        foreach (string id in new[] { "buy1k", "doubler", "fishcol1" })
        {
            // The store is reopened each round, and the same three items must still be listed
            // after every refused purchase.
            Assert.Equal(new[] { "buy1k", "doubler", "fishcol1" }, OpenStore());
            Program.Tap(id);
            Assert.Equal("PurchaseFailed " + id + " No payment was taken.", TakeDialog());
        }
        // The inactive unlock is not listed, so it is bought through the store directly.
        Store.Instance.FindStoreItem("unlock").PurchaseItem();
        Assert.Equal("PurchaseFailed unlock No payment was taken.", TakeDialog());

        Assert.Equal(sandDollars, Wallet.Instance.PurchasedCoins);
        Assert.False(GameDatabase.Instance.HasCoinDoubler);
        Assert.False(GameDatabase.Instance.HasFishCollection(1));
        Assert.False(GameDatabase.Instance.IsGamePremium);
        Assert.False(Store.Instance.IsPurchasePending);
        // Objects and fish that need a purchase stay away.
        GameObject gated = new GameObject("NeedsUnlock");
        gated.AddComponent<RequiresPurchase>().productID = "unlock";
        GameObject fish = new GameObject("TrapFish");
        fish.AddComponent<FishTrapFish>().purchasekey = "fishcol1";
        // Frames let the gated object and the fish react to the unpurchased products.
        Engine.RunFrames(200);
        Assert.False(gated.activeSelf);
        // Unity's == treats a destroyed object as null: the fish was destroyed, while the gated
        // object was only deactivated.
        Assert.True(fish == null);
    }

    [Fact]
    public void StoreButtonsBuyByProductIDAndTheUnlockIsNotForSale()
    {
        Boot();
        float sandDollars = Wallet.Instance.PurchasedCoins;
        // A sand-dollar dialog: FishVsCrabsStore adds its five packs, store buttons buy by product ID.
        GameObject dialog = Child("SandDollars", GameObject.Find("GUI Camera"), new Vector3(0f, 3f, 10f), typeof(DialogController), typeof(FishVsCrabsStore));
        // The buttons sit at z -0.5, in front of the dialog, so taps reach them.
        Child("Buy1000", dialog, new Vector3(-2f, 0f, -0.5f), typeof(StoreButton)).GetComponent<StoreButton>().ProductID = "SandDollar1";
        StoreButton unlock = Child("Unlock", dialog, new Vector3(2f, 0f, -0.5f), typeof(StoreButton)).GetComponent<StoreButton>();
        unlock.ProductID = "unlock";
        Engine.RunFrames(40);
        Assert.Equal(5, Store.Instance.GetAllStoreItems().Count(i => i.ProductID.StartsWith("SandDollar")));

        Program.Tap("Buy1000");
        // A plain store item reports the refusal to the log only.
        Assert.Equal("none", TakeDialog());
        Assert.Equal(sandDollars, Wallet.Instance.PurchasedCoins);
        Assert.False(Store.Instance.IsPurchasePending);
        // The unlock button stays inactive, so tapping it opens no dialog.
        Assert.False(unlock.IsActive);
        Program.Tap("Unlock");
        Assert.Equal("none", TakeDialog());
    }

    [Fact]
    public void APaidUnlockIsRevokedByAChargebackAndRestoredByTheStore()
    {
        Boot();
        StoreItem unlock = Store.Instance.FindStoreItem("unlock");
        // Only the next purchase is answered as paid, so the unlock succeeds and the later pack
        // does not.
        Billing.AnswerNextPurchasePaid();
        unlock.PurchaseItem();
        Assert.Equal("PurchaseDone unlock", TakeDialog());
        Assert.True(unlock.IsPurchased);
        // The unlock is recorded in TrapDB.
        Assert.True(GameDatabase.Instance.TrapDB.GetBoolValue("unlock", false));

        // The paid answer was for one purchase only.
        StoreItem pack = new IAPStoreItem("buy1k", "$0.99", true, null, true);
        float sandDollars = Wallet.Instance.PurchasedCoins;
        pack.PurchaseItem();
        Assert.Equal("PurchaseFailed buy1k No payment was taken.", TakeDialog());
        Assert.Equal(sandDollars, Wallet.Instance.PurchasedCoins);

        // A chargeback clears both the purchase and the "blowfat" flag in UserDB, and restoring
        // brings both back.
        Store.Instance.NotifyChargeback(unlock);
        Assert.False(unlock.IsPurchased);
        Assert.False(GameDatabase.Instance.UserDB.GetBoolValue("blowfat", false));
        Store.Instance.RestorePurchases();
        Assert.True(unlock.IsPurchased);
        Assert.True(GameDatabase.Instance.UserDB.GetBoolValue("blowfat", false));
        // The static premium flag is set back so that later tests in the process start as Boot
        // leaves them.
        ApplicationState.IsPremium = false;
    }

    [Fact]
    public void RestorePurchasesShowsOnlyWhereTheStoreCanRestore()
    {
        Boot();
        Assert.True(Store.Instance.CanSupportFeature(Store.StoreCapabilities.IAP));
        Assert.False(Store.Instance.CanSupportFeature(Store.StoreCapabilities.Promotions));
        GameObject root = GameObject.Find("GUI Camera");
        Child("Restore", root, new Vector3(0f, 3f, 10f), typeof(RestorePurchasesButton));
        Engine.RunFrames(2);
        // With nothing paid, restoring leaves the unlock unpurchased.
        Assert.Equal(string.Empty, Program.Tap("Restore"));
        Assert.False(Store.Instance.FindStoreItem("unlock").IsPurchased);

        // A store without a billing plug-in: nothing to restore with.
        typeof(Store).GetField("s_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GameObject removed = Child("Restore2", root, new Vector3(0f, 3f, 10f), typeof(RestorePurchasesButton));
        Engine.RunFrames(2);
        // The button object removes itself within two frames.
        Assert.True(removed == null);
    }

    /// <summary>Selects a build pad (tap), so its build menu opens.</summary>
    static void SelectPad(string pad)
    {
        Assert.Equal(string.Empty, Program.Tap(pad));
        Engine.RunFrames(30);
    }

    static int GrouperPrice()
    {
        // The price comes from the "cost1" value of the StoreDB's "grouper" entry, or 0 if it is
        // absent.
        return GameState.Instance.StoreDB.GetSubDB("grouper").GetIntValue("cost1", 0);
    }

    [Fact]
    public void ShellsPayForAFishAndTooFewAreRefused()
    {
        Boot();
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
        int price = GrouperPrice();
        // Funding one shell more than the price leaves exactly 1 shell after the build.
        Wallet.Instance.InGameCoins = price + 1;
        SelectPad("BuildPad0");
        Program.Tap("BuildGrouper");
        Engine.RunFrames(30);
        Assert.Equal(1f, Wallet.Instance.InGameCoins);
        Assert.Equal(Tower.TowerType.Grouper, GameObject.Find("BuildPad0").GetComponent<TowerBuilder>().TowerType);

        // The single remaining shell is below the price, so the second build is refused and the
        // pad stays empty.
        SelectPad("BuildPad1");
        Program.Tap("BuildGrouper");
        Engine.RunFrames(30);
        Assert.Equal(1f, Wallet.Instance.InGameCoins);
        Assert.Equal(Tower.TowerType.None, GameObject.Find("BuildPad1").GetComponent<TowerBuilder>().TowerType);
    }

    [Fact]
    public void BuildNowTradesSandDollarsForTheMissingShells()
    {
        Boot();
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(60);
        // The premium-build choices the scene's purchase info bar holds (the button in the build menu).
        PurchaseInfoBar bar = PurchaseInfoBar.Instance;
        // The button is placed at z -0.5, in front of the build menu, so taps reach it.
        bar.premiumBuild = Child("BuildNow", GameObject.Find("BuildMenu"), new Vector3(0f, 3f, -0.5f), typeof(BuildNowButton));
        bar.premiumNoCoins = Child("NoSandDollars", bar.gameObject, Vector3.zero);

        // The build menu opens on the fish built last (at first the octopus).
        SelectPad("BuildPad0");
        InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;
        // The player is 50 shells short and holds 100 sand dollars.
        Wallet.Instance.InGameCoins = item.GetPrice - 50;
        Wallet.Instance.PurchasedCoins = 100;
        Engine.RunFrames(2);
        Assert.False(bar.premiumNoCoins.activeSelf);
        Assert.Equal(string.Empty, Program.Tap("BuildNow"));
        // 50 shells missing cost 25 sand dollars.
        Assert.Equal(75f, Wallet.Instance.PurchasedCoins);
        // The shells held are spent in full along with the sand dollars.
        Assert.Equal(0f, Wallet.Instance.InGameCoins);
        Assert.Equal(Tower.TowerType.Octopus, GameObject.Find("BuildPad0").GetComponent<TowerBuilder>().TowerType);

        // Fewer sand dollars than the whole price converted: no premium build.
        SelectPad("BuildPad1");
        Wallet.Instance.InGameCoins = item.GetPrice - 50;
        // One sand dollar less than the whole converted price is refused, even though only 50
        // shells are missing.
        Wallet.Instance.PurchasedCoins = GameState.Instance.ConvertShellsToCoins(item.GetPrice) - 1;
        Engine.RunFrames(2);
        // Changing the wallet must not change the item the build menu shows.
        Assert.Same(item, GameCurrencyStore.Instance.CurrentItem);
        Assert.False(bar.premiumBuild.activeSelf);
        Assert.True(bar.premiumNoCoins.activeSelf);
    }

    [Fact]
    public void PromotionCodesThatWereNotIssuedAreRefused()
    {
        Boot();
        PromotionCodeStore promos = PromotionCodeStore.Instance;
        promos.invalidPrefab = InfoPrefab("InvalidCode");
        promos.usedPrefab = InfoPrefab("UsedCode");
        promos.successPrefab = InfoPrefab("CodeAccepted");
        promos.expiredPrefab = InfoPrefab("ExpiredCode");
        GameObject entry = Engine.NewPrefab("CodeEntry");
        entry.AddComponent<DialogController>().animationStyle = DialogController.AnimationEffect.Fade;
        GameObject text = Child("Code", entry, new Vector3(0f, 1f, -0.5f), typeof(CCText), typeof(BoxCollider));
        // The object is inactive while GuiTextEntry is added, so Unity calls its Awake only at
        // SetActive(true), after promoCode has been set.
        text.SetActive(false);
        GuiTextEntry field = text.AddComponent<GuiTextEntry>();
        field.promoCode = true;
        text.SetActive(true);
        Child("Redeem", entry, new Vector3(0f, -1f, -0.5f), typeof(RedeemCodeButton)).GetComponent<RedeemCodeButton>().textEntry = field;
        promos.promotionalCodeEntryPrefab = entry;
        // The item GameState.Start adds in a free-to-play build; the store's validation makes it visible.
        new PromoStoreItem("PROMOCODE", true, null);
        Store.Instance.ValidateStore();

        Assert.Contains("PROMOCODE", OpenStore());
        Program.Tap("PROMOCODE");
        Engine.RunFrames(40);
        // The code entry opens; the billing plug-in leaves promotional items alone.
        Assert.Equal(string.Empty, Program.Tap("Code"));
        // Sixteen characters are shown in four dash-separated groups of four.
        Program.Execute("text ABCDEFGHJKLMNPQR");
        Assert.Equal("ABCD-EFGH-JKLM-NPQR", UnityEngine.Object.FindObjectOfType<GuiTextEntry>().FormattedText);
        Program.Tap("Redeem");
        Assert.Equal("InvalidCode", TakeDialog());
        // A refused code leaves no entry for it in the player profile.
        Assert.False(PlayerProfile.Instance.GetProfileBool("ABCD-EFGH-JKLM-NPQR", false, false));
        // Redeeming the code directly gives Invalid too, and the TakeDialog call that follows
        // clears any dialog it leaves open.
        Assert.Equal(KeyBuilder.ValidateResult.Invalid, promos.RedeemCode("ABCD-EFGH-JKLM-NPQR"));
        TakeDialog();

        // An empty entry.
        OpenStore();
        Program.Tap("PROMOCODE");
        Engine.RunFrames(40);
        Program.Tap("Redeem");
        Assert.Equal("InvalidCode", TakeDialog());
        Assert.False(Store.Instance.FindStoreItem("PROMOCODE").IsPurchased);
    }
}
