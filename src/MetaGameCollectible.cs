using UnityEngine;

/// <summary>
/// A collectible that holds some useful data, plus standard collectible utilities
/// </summary>
[AddComponentMenu( "SelviRo/MetaGame/Collectible" )]
public class MetaGameCollectible 
    : MonoBehaviour
{
    public MetaGameCollectible()
    {
    }

    /// <summary>
    /// Whether this item was collected or not.
    /// </summary>
    public bool collected = false;
    private Database levelDB = null;
    
    /// <summary>
    /// Empty material to swap with collected one when it's collected
    /// </summary>
    public Material emptyMaterial;

    /// <summary>
    /// collected material to swap with empty one when it's collected
    /// </summary>
    public Material collectedMaterial;

    /// <summary>
    /// Collect the object.
    /// </summary>
    public void Collect()
    {
        // Stops collection when the item is already collected or when no controller exists.
        if (collected || MetaGameController.Instance == null)
        {
            return;
        }

        // if the metagame object database says I'm already collected, don't do anything.
        // MetaGameController has safeties for this, but checking means less function calls.
        if (MetaGameController.Instance.IsCollected(CollectableName, DatabaseName))
        {
            return;
        }

        // this check is done in the metagame controller, so we let it handle things instead
        if (!MetaGameController.Instance.IsValidMetagameItem(CollectableName))
        {
            return;
        }

        // mark this object as collected
        collected = true;

        // tell the metagame controller about this.
        MetaGameController.Instance.Collect(this);

        // HAX! set this as okay to close.
        TutorialUI.Instance.DlgController.IsOkToClose = true;
        // Collecting an item also completes this tutorial step and lets its dialog close.
        SelviroTutorial.Instance.TutorialComplete("tut8");

        // play a sound
        SoundEffect.Instance.Play(Sfx.Effect.Collect_Metagame, 1.0f, AudioManager.AudioPriority.High);

        // Each collection awards 10 XP.
        GameDatabase.Instance.XP += 10;

        // disable this object
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is collected
    /// </summary>
    /// <value>The is collected.</value>
    public bool IsCollected
    {
        get
        {
            // Unlike Collect, this reads MetaGameController.Instance without a null check.
            return this.collected || MetaGameController.Instance.IsItemCollected(this.CollectableName);
        }
    }

    /// <summary>
    /// Collects the object when the input is released over it.
    /// </summary>
    /// <param name='releasedOverObject'></param>
    public void OnInputRelease(bool releasedOverObject)
    {
        if (releasedOverObject)
        {
            this.Collect();
        }
    }

    /// <summary>
    /// Gets the name of the collectable.
    /// </summary>
    /// <value>The name of the collectable.</value>
    public string CollectableName
    {
        get
        {
            return gameObject.name;
        }
    }

    /// <summary>
    /// Gets the name of the database to get/set metagame objects object from
    /// </summary>
    /// <value>The name of the database.</value>
    public string DatabaseName
    {
        get
        {
            string name = this.CollectableName;
            // The database name is the same as the object name, so renaming the GameObject changes
            // both its save key and its lookup key.
            return this.CollectableName;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        if (MetaGameController.Instance != null)
        {
            MetaGameController.Instance.AddSceneObject(this);
        }

        // Further setup is deferred through a zero-delay GameState event instead of running inline
        // in Start.
        GameState.Instance.AddEvent(0f, DelayStart);

        if (this.GetComponent<FishUIDispatch>() == null)
        {
            this.gameObject.AddComponent<FishUIDispatch>();
        }
    }

    void DelayStart()
    {
        // disable this component if the profile or level DB wasn't found
        this.enabled = MetaGameController.Instance != null;
        if (!this.enabled)
        {
            return;
        }

        // add a collider for touch controls
        if (this.collider == null)
        {
            this.gameObject.AddComponent( typeof( SphereCollider ) );
        }

        // Put on the UI layer so touch input can hit the added collider.
        this.gameObject.layer = Layers.UI;

        if (MetaGameController.Instance.IsCollected(CollectableName, DatabaseName))
        {
            bool disableAutomatically = true;

            this.collected = true;

            // if this is a fish, leave it active
            if (this.GetComponent<FishBehavior>() != null)
            {
                disableAutomatically = false;
            }

            // tell the hint system to find the next nearest collectible
            MetaGameController.Instance.FindNextHintObject();

            if( disableAutomatically )
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
