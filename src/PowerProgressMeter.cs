/*
 * Sets a ProgressBarMesh each frame to a scaled range, damage or rate figure for a tower. If the
 * tower builder has a tower, that tower's type is used and showUpgrade is passed through.
 * Otherwise the tower type matching the store's current create button is used, always without
 * upgrade. If neither applies, the bar is set to zero.
 */
using UnityEngine;

[RequireComponent(typeof(ProgressBarMesh))]
public class PowerProgressMeter : MonoBehaviour
{

    /// <summary>
    /// Selects which of the builder's three tower stats the bar displays.
    /// </summary>
    public enum ProgressType
    {
        Attack,
        Range,
        Rate,
    }
    public ProgressBarMesh progress;
    /// <summary>
    /// Passed to the builder's stat queries only for an existing tower; store-button previews
    /// always pass false.
    /// </summary>
    public bool showUpgrade = false;
    public ProgressType progressType = ProgressType.Range;
    // Use this for initialization
    void Start()
    {
        // RequireComponent guarantees the component is present, so an unassigned field falls back
        // to the one on this object.
        if (progress == null)
        {
            progress = GetComponent<ProgressBarMesh>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With no builder, the method returns before writing, so the bar keeps its previous value.
        if (TowerBuilder.Current == null)
        {
            return;
        }

        Tower tower = TowerBuilder.Current.CurrentTower;

        float prog = 0.0f;

        if (tower != null)
        {

            if (progressType == ProgressType.Range)
            {
                // Range is scaled by 20; a range of 10 gives 0.5.
                prog = TowerBuilder.Current.TowerRange(tower.TypeOfTower, showUpgrade) / 20.0f;
            }
            if (progressType == ProgressType.Attack)
            {
                // Damage is scaled by 100; a damage of 25 gives 0.25.
                prog = TowerBuilder.Current.TowerDamage(tower.TypeOfTower, showUpgrade) / 100.0f;
            }
            if (progressType == ProgressType.Rate)
            {
                // A shorter cooldown gives a fuller bar: a cooldown of 1.5 gives (4 - 1.5) / 5 =
                // 0.5, a cooldown of 4 gives 0, and anything above 4 gives a negative value.
                prog = ((4.0f - TowerBuilder.Current.TowerCooldown(tower.TypeOfTower, showUpgrade)) / 5.0f);
            }
        }
        else
        {
            // Any button action not listed leaves prog at 0.
            switch( GameCurrencyStore.Instance.CurrentButton ) {
			case GamePushButton.ButtonAction.CreateGrouper:
	            if (progressType == ProgressType.Range)
	            {
	                prog = TowerBuilder.Current.TowerRange(Tower.TowerType.Grouper, false) / 20.0f;
	            }
	            if (progressType == ProgressType.Attack)
	            {
	                prog = TowerBuilder.Current.TowerDamage(Tower.TowerType.Grouper, false) / 100.0f;
	            }
	            if (progressType == ProgressType.Rate)
	            {
	                prog = (4.0f - TowerBuilder.Current.TowerCooldown(Tower.TowerType.Grouper, false)) / 5.0f;
	            }
			
				break;
			case GamePushButton.ButtonAction.CreateLionfish:
	            if (progressType == ProgressType.Range)
	            {
	                prog = TowerBuilder.Current.TowerRange(Tower.TowerType.Lionfish, false) / 20.0f;
	            }
	            if (progressType == ProgressType.Attack)
	            {
	                prog = TowerBuilder.Current.TowerDamage(Tower.TowerType.Lionfish, false) / 100.0f;
	            }
	            if (progressType == ProgressType.Rate)
	            {
	                prog = (4.0f - TowerBuilder.Current.TowerCooldown(Tower.TowerType.Lionfish, false)) / 5.0f;
	            }
				break;
			case GamePushButton.ButtonAction.CreateLongnose:
	            if (progressType == ProgressType.Range)
	            {
	                prog = TowerBuilder.Current.TowerRange(Tower.TowerType.Longnose, false) / 20.0f;
	            }
	            if (progressType == ProgressType.Attack)
	            {
	                prog = TowerBuilder.Current.TowerDamage(Tower.TowerType.Longnose, false) / 100.0f;
	            }
	            if (progressType == ProgressType.Rate)
	            {
	                prog = (4.0f - TowerBuilder.Current.TowerCooldown(Tower.TowerType.Longnose, false)) / 5.0f;
	            }
				break;
			case GamePushButton.ButtonAction.CreateOctopus:
	            if (progressType == ProgressType.Range)
	            {
	                prog = TowerBuilder.Current.TowerRange(Tower.TowerType.Octopus, false) / 20.0f;
	            }
	            if (progressType == ProgressType.Attack)
	            {
	                prog = TowerBuilder.Current.TowerDamage(Tower.TowerType.Octopus, false) / 100.0f;
	            }
	            if (progressType == ProgressType.Rate)
	            {
	                prog = (4.0f - TowerBuilder.Current.TowerCooldown(Tower.TowerType.Octopus, false)) / 5.0f;
	            } 
				break;
			case GamePushButton.ButtonAction.CreatePuffer:
	            if (progressType == ProgressType.Range)
	            {
	                prog = TowerBuilder.Current.TowerRange(Tower.TowerType.Puffer, false) / 20.0f;
	            }
	            if (progressType == ProgressType.Attack)
	            {
	                prog = TowerBuilder.Current.TowerDamage(Tower.TowerType.Puffer, false) / 100.0f;
	            }
	            if (progressType == ProgressType.Rate)
	            {
	                prog = (4.0f - TowerBuilder.Current.TowerCooldown(Tower.TowerType.Puffer, false)) / 5.0f;
	            }
				break;
			}
        }
      
        // The value is written exactly as computed; no clamping happens here.
        progress.Progress = prog;
    }
}
