/*
 * Builds a scrollable list with one completion row per metagame object. Setup clears the autoAlign
 * layout's existing objects. It then instantiates a prefab row for each MetagameObject from
 * MetaGameController, binds and refreshes the row, and appends it to the layout. SetScroll then
 * fits the scroll camera's start and end points to the layout bounds. Setup runs once, from the
 * first Update or from Instance when the found component has no items list yet. UpdateUI later
 * refreshes every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetaGameCompletionUI : MonoBehaviour
{
    private static MetaGameCompletionUI m_completion;

    private List<MetaGameCompletionItem> items;

    public GameObject completionItemPrefab;
    public AutoAlign autoAlign;

    public ScrollArea scrollArea;
    public float metagameItemHeight;

    public static MetaGameCompletionUI Instance
	{
        get
        {
            if (m_completion != null)
            {
                return m_completion;
            }

            m_completion = (MetaGameCompletionUI)UnityEngine.Object.FindObjectOfType(typeof(MetaGameCompletionUI));
            if (m_completion != null)
            {
                // Running Setup here gives callers of UpdateUI a built items list even before this
                // component's first Update.
                if (m_completion.items == null)
                {
                	m_completion.Setup();
                }
                return m_completion;
            }

            return null;
        }
    }

    /// <summary>
    /// Depends on items existing, which Setup guarantees, even if it stops early.
    /// </summary>
    public void UpdateUI()
    {
        foreach (MetaGameCompletionItem item in this.items)
        {
            item.UpdateItem();
        }
    }

    private bool started = false;
    
    private void Setup()
    {
        // Both are set before the reference checks, so a missing reference logs once and Update
        // does not retry Setup every frame.
        this.started = true;
        this.items = new List<MetaGameCompletionItem>();

        if (this.autoAlign == null)
        {
            Debug.LogError("No autoalign script attached.");
            return;
        }

        if (this.completionItemPrefab == null)
        {
            Debug.LogError("No completionItemPrefab assigned.");
            return;
        }

        if (this.scrollArea == null)
        {
            Debug.LogError("No ScrollActor assigned.");
            return;
        }

        // Without a controller no rows are built, but the scroll is still fitted to the layout.
        if (MetaGameController.Instance != null)
        {
            foreach (GameObject go in this.autoAlign.gameObjects)
            {
                UnityEngine.Object.Destroy(go);
            }

            foreach (MetagameObject item in MetaGameController.Instance.MetagameObjects)
            {
                GameObject thisItemsGameObject = (GameObject)UnityEngine.Object.Instantiate(this.completionItemPrefab);
                MetaGameCompletionItem thisItem = thisItemsGameObject.GetComponent<MetaGameCompletionItem>();

                thisItemsGameObject.transform.parent = transform;
                thisItemsGameObject.transform.localPosition = Vector3.zero;

                if (thisItem == null)
                {
                    Debug.LogError("Completion item prefab doesn't have a MetaGameCompletionItem script attached.");
                    return;
                }

                thisItem.metagameObject = item;
                thisItem.UpdateItem();

                // Grows the layout array by one per row. Existing non-null entries are copied and
                // the new row goes last. For example, with three entries a four-slot array is
                // built with the new row at index 3, then passed by ref for realignment.
                GameObject[] ga = new GameObject[this.autoAlign.gameObjects.Length + 1];
                if (this.autoAlign.gameObjects.Length > 0)
                {
                    for (int i = 0; i < ga.Length - 1; i++)
                    {
                        if (this.autoAlign.gameObjects[i] != null)
                        {
                            ga[i] = this.autoAlign.gameObjects[i];
                        }
                    }
                }
                ga[ga.Length - 1] = thisItemsGameObject;
                this.autoAlign.AlignDyanmicObjects( ref ga );

                this.items.Add(thisItem);
            }
        }

        this.SetScroll();
    }

    private void SetScroll()
    {
        // Full visible height: twice the orthographic size, which is half the view height.
        float orthoSize = this.scrollArea.CameraActor.camera.orthographicSize * 2f;

        Vector3 topPos = this.autoAlign.transform.position;
        Vector3 bottomPos = this.autoAlign.transform.position;
        // Puts the camera where the top of its view meets the top of the layout. With bounds
        // centred at 0, extents.y 10 and orthographic size 4, the top is y = 6 and the bottom
        // below is y = -6.
        topPos.y = this.autoAlign.LayoutBounds.center.y + this.autoAlign.LayoutBounds.extents.y - this.scrollArea.CameraActor.camera.orthographicSize;
        topPos.z = this.scrollArea.CameraActor.transform.position.z;

        // A layout shorter than one screen turns scrolling off; the endpoints are still set below.
        if (this.autoAlign.LayoutBounds.size.y < orthoSize)
        {
            this.scrollArea.IsScrollEnabled = false;
        }

        bottomPos.y = this.autoAlign.LayoutBounds.center.y - this.autoAlign.LayoutBounds.extents.y + this.scrollArea.CameraActor.camera.orthographicSize;
        bottomPos.z = this.scrollArea.CameraActor.transform.position.z;

        // flip the endpoint of the scrolling transform because we're going down.
        this.scrollArea.CameraActor.startPos = topPos;
        this.scrollArea.CameraActor.endPos = bottomPos;

        // The list opens showing its top.
        this.scrollArea.CameraActor.transform.position = topPos;

        RenderTargetCamera dirtyTarget = this.scrollArea.CameraActor.GetComponent<RenderTargetCamera>();
        if (dirtyTarget != null)
        {
            // The camera was just moved, so any RenderTargetCamera on it is flagged dirty.
            dirtyTarget.IsDirty = true;
        }

        // Recomputed after the endpoints change, since they define the scroll range.
        this.scrollArea.CalculateScrollRate();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Lazy setup, for when Instance was never used first.
        if (!this.started)
        {
            this.Setup();
        }
    }
}
