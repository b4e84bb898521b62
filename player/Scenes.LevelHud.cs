// The level's interface parts that the UserInterface does not hold (counters, the ready prompt, the egg rings, the
// power meters, the buy buttons and the sand-dollar build of the build and upgrade menus, the coin collector, the trap
// dropper) and the level's play pieces (the eel, frog and cannon the player taps, the clam, the tube worm, the fish on
// its round, the crabs' way drawn at the start, the pirate flag billboard, a path follower with its timer); and the home
// reef's target indicator and the cloud dialog's server error.
using UnityEngine;

public static partial class Scenes
{
    static Material Blank(string name)
    {
        return new Material(Shader.Find("Diffuse")) { name = name };
    }

    /// <summary>The HUD parts, under the level's (still inactive) interface object; then the level's play pieces.</summary>
    static void LevelHud(GameObject hud, UserInterface ui)
    {
        Vector3 shells = LevelUI + new Vector3(7f, 4.6f, 0f);
        Vector3 sandDollars = LevelUI + new Vector3(4.5f, 4.6f, 0f);
        Label("Shells", hud, shells, "shellcounter").gameObject.AddComponent<UIUpdateFunds>();
        Label("SandDollars", hud, sandDollars, "sanddollarcounter").gameObject.AddComponent<CheckCurrencyUpdate>();
        Label("WaveCounter", hud, LevelUI + new Vector3(0f, 3.8f, 0f), "wavecounter").gameObject.AddComponent<UpdateWaveCounter>();
        Label("WaveTimer", hud, LevelUI + new Vector3(0f, 2.2f, 0f), "nextwave").gameObject.AddComponent<UpdateWaveTimer>();
        Label("ReadyToBegin", hud, LevelUI + new Vector3(0f, 1f, 0f), "readytobegin").gameObject.AddComponent<ReadyToBegin>();

        // The eggs left, drawn in a ring beside the egg counter.
        EggVisualizer eggs = Shown("EggRing", hud, LevelUI + new Vector3(-5.5f, 4.3f, 0f), typeof(EggVisualizer)).GetComponent<EggVisualizer>();
        eggs.numEggsInRing = new[] { 10, 20 };
        eggs.distance = new[] { 0.3f, 0.6f };
        eggs.startAngle = new[] { 0f, 0f };
        eggs.eggSize = 0.15f;

        // Coins picked up in the world fly to their counter: gold ones to the sand dollars, the others to the shells.
        CoinCollectorAnimator collector = Make("CoinCollector", hud).AddComponent<CoinCollectorAnimator>();
        collector.goldCoins = CollectingCoins(collector.gameObject, sandDollars, true);
        collector.sandDollars = CollectingCoins(collector.gameObject, shells, false);

        TrapDropper dropper = Make("TrapDropper", hud, typeof(TrapDropper)).GetComponent<TrapDropper>();
        dropper.lobsterTrapPrefab = Part("DroppedTrap", typeof(TrapIndicator));
        dropper.initialDropPoint = new Vector3(-15f, 6f, -12f);

        TowerMenuParts(ui.BuildDialog, "Build", false);
        Pressable<BuildCurrentTowerButton>("BuildCurrent", ui.BuildDialog.gameObject, ui.BuildDialog.landscapePos + new Vector3(6f, -0.3f, 0f));
        TowerMenuParts(ui.UpgradeDialog, "Upgrade", true);
        Pressable<UpgradeCurrentTowerButton>("UpgradeCurrent", ui.UpgradeDialog.gameObject, ui.UpgradeDialog.landscapePos + new Vector3(6f, -0.3f, 0f));

        // A press on the spot above a pad (where its fish stands) acts on the pad.
        foreach (TowerBuilder pad in (TowerBuilder[])Object.FindObjectsOfType(typeof(TowerBuilder)))
        {
            GameObject relay = Make("PadRelay" + pad.towerID, pad.gameObject, typeof(BoxCollider), typeof(TowerBuilderRelay));
            relay.layer = Layers.UI;
            relay.transform.position = pad.transform.position + new Vector3(0f, 1.5f, 0f);
            relay.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        }
        LevelPlay();
    }

    /// <summary>A pool of three coins at a counter, each with the flying copy its animation moves and the coin it shows.</summary>
    static CollectCoins[] CollectingCoins(GameObject parent, Vector3 counter, bool gold)
    {
        CollectCoins[] coins = new CollectCoins[3];
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i] = Make(gold ? "GoldCoin" : "ShellCoin", parent, typeof(CollectCoins)).GetComponent<CollectCoins>();
            coins[i].transform.position = counter;
            coins[i].gold = gold;
            // What they carry is paid as the coins come out (the chest's, the eel's): on arrival they add nothing.
            coins[i].coinValue = 0;
            coins[i].anim = Shown("Flying", coins[i].gameObject, counter, typeof(MultiStateAnimation)).GetComponent<MultiStateAnimation>();
            coins[i].activeCoin = Shown("Coin", coins[i].anim.gameObject, counter);
            coins[i].activeCoin.SetActive(false);
        }
        return coins;
    }

    /// <summary>
    /// On a build or upgrade menu: the fish's power meters (the upgrade's on the upgrade menu), the buttons' order for
    /// the scroll wheel, and the sand-dollar build that the info bar shows where the shells are short: its button with
    /// its price, or the word that the sand dollars are short too (or, free to play, the offer to buy some).
    /// </summary>
    static void TowerMenuParts(DialogController dialog, string name, bool upgrade)
    {
        Vector3 at = dialog.landscapePos;
        for (int i = 0; i < 3; i++)
        {
            PowerProgressMeter meter = Shown(((PowerProgressMeter.ProgressType)i).ToString(), dialog.gameObject, at + new Vector3(2f, -0.3f - 0.4f * i, 0f), typeof(PowerProgressMeter)).GetComponent<PowerProgressMeter>();
            meter.progressType = (PowerProgressMeter.ProgressType)i;
            meter.showUpgrade = upgrade;
        }
        dialog.gameObject.AddComponent<RadialUI>().ClockwisePushButtons = dialog.GetComponentsInChildren<GamePushButton>(true);

        PurchaseInfoBar bar = dialog.GetComponent<PurchaseInfoBar>();
        at += new Vector3(3.5f, -1.5f, 0f);
        bar.premiumBuild = Pressable<BuildNowButton>(name + "Now", dialog.gameObject, at).gameObject;
        bar.updateCoinsText1 = Label("PremiumCost", bar.premiumBuild, at + new Vector3(0f, 0f, -0.1f), "premiumbuild");
        bar.premiumNoCoins = Label("NoSandDollars", dialog.gameObject, at, "premiumnocoins").gameObject;
        bar.buyCoins = Label("BuySandDollars", dialog.gameObject, at, "buysanddollars").gameObject;
        // Hidden until the bar, with an item chosen, shows the one that applies.
        bar.premiumBuild.SetActive(false);
        bar.premiumNoCoins.SetActive(false);
        bar.buyCoins.SetActive(false);
    }

    /// <summary>
    /// The level's play pieces. The eel, the frog and the cannon are tapped (on the UI layer, through the world camera):
    /// the eel gives a sand dollar and the frog drops shells, once a level; the cannon fires; the achievements count them.
    /// </summary>
    static void LevelPlay()
    {
        GameObject coin = Part("BopCoin", typeof(CoinBounce));
        GameObject eel = Shown("Eel", null, new Vector3(-8f, 0.5f, 12f), typeof(BoxCollider), typeof(Animator));
        eel.layer = Layers.UI;
        EelBop bop = eel.AddComponent<EelBop>();
        bop.coinPrefab = coin;
        bop.emitPoint = Make("EelMouth", eel);
        bop.emitPoint.transform.position = eel.transform.position + Vector3.up;
        bop.clip = new AudioClip { name = "eelbop", length = 1f };

        GameObject frog = Shown("Frogfish", null, new Vector3(-12f, 0.5f, -8f), typeof(BoxCollider), typeof(Animation), typeof(FishBehavior));
        frog.layer = Layers.UI;
        FrogBop frogBop = frog.AddComponent<FrogBop>();
        frogBop.animate = frog.animation;
        frogBop.coinsPrefab = ((EnemyController)Object.FindObjectOfType(typeof(EnemyController))).Shell;

        GameObject cannon = Shown("Cannon", null, new Vector3(-14f, 0.5f, 8f), typeof(BoxCollider));
        cannon.layer = Layers.UI;
        CannonBlast blast = cannon.AddComponent<CannonBlast>();
        blast.blastParent = Make("CannonMouth", cannon);
        blast.blastParent.transform.position = cannon.transform.position + new Vector3(-1f, 0.5f, 0f);
        blast.blastEffect = Part("CannonSmoke", typeof(MeshFilter), typeof(MeshRenderer));
        blast.cannonBlastClip = new AudioClip { name = "cannonblast", length = 1f };

        GiantClam clam = Shown("GiantClam", null, new Vector3(12f, 0f, -12f), typeof(Animation), typeof(ParticleSystem), typeof(GiantClam)).GetComponent<GiantClam>();
        clam.emitter = clam.GetComponent<ParticleSystem>();
        Shown("Tubeworm", null, new Vector3(-14f, 0f, 4f), typeof(Animator), typeof(TubewormBehavior));
        Shown("PirateFlagBillboard", null, new Vector3(14f, 4f, 16f), typeof(ShowPirateFlag));
        Make("PathFollower", null, typeof(Timer), typeof(PathFollow));

        // A fish swimming its round above the map.
        GameObject fish = Shown("SwimmingFish", null, new Vector3(-20f, 6f, -20f), typeof(BSplineFollowObject));
        fish.GetComponent<BSplineFollowObject>().controlPoints = new[] { new Vector3(-20f, 6f, -20f), new Vector3(20f, 6f, -20f), new Vector3(20f, 6f, 20f), new Vector3(-20f, 6f, 20f), new Vector3(-20f, 6f, -20f) };
        fish.AddComponent<FishFollowPath>().time = 30f;

        // The crabs' way, from the first emitter to the eggs, drawn over the first seconds and faded after the first wave.
        GameObject way = Shown("FlightPath", null, Vector3.zero, typeof(BSplineObject));
        Vector3 from = ((EnemyEmitter)Object.FindObjectOfType(typeof(EnemyEmitter))).transform.position;
        Vector3 to = ((EggPatch)Object.FindObjectOfType(typeof(EggPatch))).transform.position;
        way.GetComponent<BSplineObject>().controlPoints = new[] { from, to };
        way.GetComponent<BSplineObject>().meshEnd = 0f;
        way.AddComponent<DrawFlightPath>();
    }

    /// <summary>The home reef's target indicator: with a controller, BuildScreenInputHandler keeps it where the camera looks.</summary>
    static Indicator TargetIndicator(Vector3 at)
    {
        Indicator indicator = Make("TargetIndicator", null, typeof(Projector), typeof(Indicator)).GetComponent<Indicator>();
        indicator.transform.position = at + Vector3.up;
        indicator.valid = Blank("IndicatorValid");
        indicator.invalid = Blank("IndicatorInvalid");
        return indicator;
    }

    /// <summary>The message the cloud dialog shows where the server refuses: DisplayError with the text it sets.</summary>
    static GameObject ServerErrorPrefab()
    {
        GameObject prefab = Engine.NewPrefab("ServerError");
        prefab.AddComponent<DisplayError>().text = MakeLabel(prefab, "tryagain");
        return prefab;
    }
}
