/*
 * Fills a scrolling list with one MetagameViewer for each metagame entry whose reward item exists
 * in the item database. It then virtualizes the list for the scroll area, lays out the entries and
 * hides the template prefab.
 */
using UnityEngine;

public class MetagameListViewer : MonoBehaviour
{
    //metagame
    public AutoAlign align;
    public GameObject prefab;
    public ScrollArea scrollArea;

    void Start()
    {
        Database metaDB = GameState.Instance.MetaGameDB;
        align = GetComponent<AutoAlign>();

        // Sized for every entry. Slots for skipped entries stay null when the array is passed to
        // the alignment.
        GameObject[] metas = new GameObject[metaDB.NumSubDB];

        for (int i = 0; i < metaDB.NumSubDB; i++)
        {
            Database t = metaDB.GetSubDB(i);
            if (t == null)
            {
                continue;
            }
            // An entry name is a one-character item category followed by the item name; for
            // example "AB12" looks up item "B12" in category "A".
            string category = t.Name.Substring(0, 1);
            string itemName = t.Name.Substring(1, t.Name.Length - 1);
            Database itemDB = ReefItemData.DB.GetSubDB(category, false);
            if (itemDB == null)
            {
                continue;
            }
            Database itemSubDB = itemDB.GetSubDB(itemName, false);
            if (itemSubDB == null)
            {
                continue;
            }

            metas[i] = Utils.InstantiateAsChild(prefab, Vector3.zero, gameObject, false);
            if (metas[i] == null)
            {
                // A failed instantiation or missing viewer ends Start at once, so the list is not
                // virtualized or aligned and the prefab stays active.
                return;
            }
            MetagameViewer viewer = metas[i].GetComponent<MetagameViewer>();
            if (viewer == null)
            {
                return;
            }
            viewer.SetupMetagameViewer(metaDB.GetSubDB(i));
            metas[i].transform.localScale = prefab.transform.localScale;
        }
        scrollArea.VirtualizeGameObject(gameObject);
        align.AlignDyanmicObjects(ref metas);
        prefab.SetActive(false);
    }
}
