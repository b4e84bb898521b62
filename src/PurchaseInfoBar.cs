/*
 * Drives the in-game purchase panel for the tower item currently chosen in the store. UpdateData
 * fills in the description, cost text, current and upgrade images and titles, using the builder's
 * tower stage and type, or the store's create button when no tower is selected. Update runs every
 * frame: it publishes the coin shortfall to the formatter, rebuilds coin texts when that value
 * changes, and shows exactly one of the non-null purchase widgets (normal build, premium build,
 * buy coins, or no coins). Both methods do nothing when there is no current item or builder.
 * Instance finds and caches the scene's bar on first use.
 */
using UnityEngine;

public class PurchaseInfoBar : MonoBehaviour
{
    public MeshRenderer itemImage;
    public MeshRenderer upgradeImage;
    public LocalizeText normalCost;
    public LocalizeText description;
    public LocalizeText titleCurrent;
    public LocalizeText titleUpgrade;
    GamePushButton button;

    public Material grouperMaterial;
    public Material lionfishMaterial;
    public Material octopusMaterial;
    public Material pufferMaterial;
    public Material butterflyMaterial;

    public Material grouper2Material;
    public Material lionfish2Material;
    public Material octopus2Material;
    public Material puffer2Material;
    public Material butterfly2Material;

    public Material grouper3Material;
    public Material lionfish3Material;
    public Material octopus3Material;
    public Material puffer3Material;
    public Material butterfly3Material;

    /// <summary>
    /// Cache for Instance; it is filled by the first successful scene search.
    /// </summary>
    private static PurchaseInfoBar m_bar;
    
    public static PurchaseInfoBar Instance
    {
        get
        {
            if (m_bar != null)
            {
                return m_bar;
            }

            // The scene is searched only while the cache is empty. If no bar exists, an error is
            // logged and null is returned, so callers must handle null.
            m_bar = FindObjectOfType(typeof(PurchaseInfoBar)) as PurchaseInfoBar;

            if (m_bar != null)
            {
                return m_bar;
            }

            Debug.LogError("No PurchaseInfoBar found in scene, but a script is trying to access it. Add one to the scene please.");

            return null;
        }
    }
    public GameObject normalBuild;
    public GameObject premiumBuild;
    public GameObject buyCoins;
    public GameObject premiumNoCoins;
    bool isHidden = true;

    public bool IsHidden
    {
        get
        {
            return isHidden;
        }
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public void UpdateData()
    {
        InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;

        if (item == null || TowerBuilder.Current == null )
        {
            return;
        }

        description.SetTextID(item.Description);
        if (normalCost != null)
        {
            normalCost.RebuildText();
        }
        
        // None means no tower is selected, so the type is taken from the store's current create
        // button instead.
        Tower.TowerType type = TowerBuilder.Current.TowerType;
        itemImage.renderer.enabled = true;

        if (type == Tower.TowerType.None)
        {
            switch( GameCurrencyStore.Instance.CurrentButton ) {
			case GamePushButton.ButtonAction.CreatePuffer:
				type = Tower.TowerType.Puffer;
				break;
			case GamePushButton.ButtonAction.CreateGrouper:
				type = Tower.TowerType.Grouper;
				break;
			case GamePushButton.ButtonAction.CreateLongnose:
				type = Tower.TowerType.Longnose;
				break;
			case GamePushButton.ButtonAction.CreateOctopus:
				type = Tower.TowerType.Octopus;
				break;
			case GamePushButton.ButtonAction.CreateLionfish:
				type = Tower.TowerType.Lionfish;
				break;
			// Type stays None here, so none of the material switches below match, and the image
			// stays hidden.
			default:
	            description.SetTextID("SelectTower");
	            itemImage.renderer.enabled = false;
				break;
			}
        }

        // Below stage 3, stage 2 uses the second-tier material and any other stage uses the base
        // one; stage 3 and above use the third tier.
        if (TowerBuilder.Current.TowerStage < 3) {
            switch (type)
            {
                case Tower.TowerType.Grouper:
                    itemImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? grouper2Material : grouperMaterial;
                    break;
                case Tower.TowerType.Lionfish:
                    itemImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? lionfish2Material : lionfishMaterial;
                    break;
                case Tower.TowerType.Longnose:
                    // The Longnose type uses the butterfly materials.
                    itemImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? butterfly2Material : butterflyMaterial;
                    break;
                case Tower.TowerType.Octopus:
                    itemImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? octopus2Material : octopusMaterial;
                    break;
                case Tower.TowerType.Puffer:
                    itemImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? puffer2Material : pufferMaterial;
                    break;
            }
        } else {
            switch (type) {
                case Tower.TowerType.Grouper:
                    itemImage.renderer.material = grouper3Material;
                    break;
                case Tower.TowerType.Lionfish:
                    itemImage.renderer.material = lionfish3Material;
                    break;
                case Tower.TowerType.Longnose:
                    itemImage.renderer.material = butterfly3Material;
                    break;
                case Tower.TowerType.Octopus:
                    itemImage.renderer.material = octopus3Material;
                    break;
                case Tower.TowerType.Puffer:
                    itemImage.renderer.material = puffer3Material;
                    break;
            }
        }


        if (upgradeImage != null)
        {
            // This uses the builder's own TowerType, not the fallback type, so with no tower
            // selected the upgrade image is left unchanged. Stage 2 previews tier 3; every other
            // stage previews tier 2.
            switch (TowerBuilder.Current.TowerType)
            {
                case Tower.TowerType.Grouper:
                    upgradeImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? grouper3Material : grouper2Material;
                    break;
                case Tower.TowerType.Lionfish:
                    upgradeImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? lionfish3Material : lionfish2Material;
                    break;
                case Tower.TowerType.Longnose:
                    upgradeImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? butterfly3Material : butterfly2Material;
                    break;
                case Tower.TowerType.Octopus:
                    upgradeImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? octopus3Material : octopus2Material;
                    break;
                case Tower.TowerType.Puffer:
                    upgradeImage.renderer.material = TowerBuilder.Current.TowerStage==2 ? puffer3Material : puffer2Material;
                    break;
            }
        }


        if (titleCurrent != null)
        {
            // Keys are the enum name plus the stage: stage 0 or 1 gives "GrouperName", and stage 2
            // gives "Grouper2Name".
            if (TowerBuilder.Current.TowerStage <= 1) {
                titleCurrent.SetTextID(type + "Name");
            } else {
                titleCurrent.SetTextID(type.ToString() + TowerBuilder.Current.TowerStage + "Name");
            }
        }

        if (titleUpgrade != null)
        {
            // The key uses the next stage: stage 2 gives "Grouper3Name", and stage 0 gives
            // "Grouper1Name".
            titleUpgrade.SetTextID(type.ToString() + (TowerBuilder.Current.TowerStage + 1) + "Name");
        }
    }

    // Use this for initialization
    void Awake()
    {
        button = GetComponent(typeof(GamePushButton)) as GamePushButton;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Starts at -1 so the first Update that computes any other value rebuilds the coin texts.
    /// </summary>
    public int lastCoinCount = -1;
    public LocalizeText updateCoinsText1;
    public LocalizeText updateCoinsText2;

    void Update()
    {
        InGameStoreItem item = GameCurrencyStore.Instance.CurrentItem;

        if (item == null || TowerBuilder.Current == null )
        {
            return;
        }

        // The shortfall is the price minus the coins on hand, truncated to int: a price of 150
        // with 100 coins gives 50, and the value goes negative when the player can afford the
        // item.
        int cost = (int)(item.GetPrice - Wallet.Instance.InGameCoins);
        // True when the selected tower can be upgraded or when no tower is selected, which is a
        // new build.
        bool isBuildOrUpgrade = TowerBuilder.Current.CanUpgradeTower () || TowerBuilder.Current.TowerType == Tower.TowerType.None;

        FishVsCrabFormatter.Instance.PremiumBuildValue = GameState.Instance.ConvertShellsToCoins(cost);

        if (FishVsCrabFormatter.Instance.PremiumBuildValue != lastCoinCount)
        {
            if (updateCoinsText1 != null)
            {
                updateCoinsText1.RebuildText();
            }

            if (updateCoinsText2 != null)
            {
                // The text is reset to its own ID so it is rebuilt against the new value.
                updateCoinsText2.SetTextID(updateCoinsText2.textID, string.Empty);
            }



            lastCoinCount = FishVsCrabFormatter.Instance.PremiumBuildValue;
        }


        if (normalBuild != null)
        {
            // The four widgets split the cases so that exactly one shows. Normal shows when the
            // item is affordable or no build or upgrade applies. Otherwise, premium shows when
            // purchased coins cover the full converted price; if not, buy coins shows on
            // free-to-play builds and premium-no-coins shows on all others.
            normalBuild.SetActive(item.CanPurchaseItem || !isBuildOrUpgrade);
        }

        if (premiumBuild != null)
        {
            premiumBuild.SetActive(!item.CanPurchaseItem && (Wallet.Instance.PurchasedCoins >= GameState.Instance.ConvertShellsToCoins(item.GetPrice)) && isBuildOrUpgrade);
        }

        if (buyCoins != null)
        {
            buyCoins.SetActive(ApplicationState.IsFreeToPlay && !item.CanPurchaseItem && (Wallet.Instance.PurchasedCoins < GameState.Instance.ConvertShellsToCoins(item.GetPrice)) && isBuildOrUpgrade);
        }

        if ( premiumNoCoins != null )
        {
            premiumNoCoins.SetActive(!ApplicationState.IsFreeToPlay && !item.CanPurchaseItem && (Wallet.Instance.PurchasedCoins < GameState.Instance.ConvertShellsToCoins(item.GetPrice)) && isBuildOrUpgrade);
        }
    }
}
