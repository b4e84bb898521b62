/*
 * Shows one metagame collection: a title, the reward item's material, and one image per
 * collectible piece. Uncollected pieces are drawn with the not-collected shader and the mask
 * colour. Collected pieces use the collected shader and white.
 */
using UnityEngine;

public class MetagameViewer : MonoBehaviour
{
    //metagame
    public GameObject[] image;
    public GameObject reward;
    public LocalizeText title;
    public Shader collectedShader;
    public Shader notCollectedShader;
    public Color maskColor;

    private Database metaDB;

    public void SetupMetagameViewer(Database db)
    {
        metaDB = db;
        Utils.Log("Setup metagame viewer for " + db.Path);

        // Same name scheme as the list: the first character is the item category and the rest is
        // the item name. The reward lookup assumes both exist.
        string category = db.Name.Substring(0, 1);
        string itemName = db.Name.Substring(1, db.Name.Length - 1);
        Database itemDB = ReefItemData.DB.GetSubDB(category, false);
        Database itemSubDB = itemDB.GetSubDB(itemName, false);
        reward.renderer.sharedMaterial = MaterialManagement.Instance.FindMaterial(itemSubDB.GetStringValue("materialname", string.Empty));

        title.SetTextID(db.GetStringValue("title", "unknown"));
        // Each sub-database is one piece and fills image slot i, so the image array must have at
        // least as many entries as there are pieces.
        for (int i = 0; i < db.NumSubDB; ++i)
        {
            Database sub = metaDB.GetSubDB(i);
            bool var = GameDatabase.Instance.IsMetagameItemCollected(sub.Name);
            Utils.Log("Metagame object: " + sub.Name + " collected - " + var);
            Material m = MaterialManagement.Instance.FindMaterial(sub.GetStringValue("image", string.Empty));
            if (var == false)
            {
                m.shader = notCollectedShader;
                m.color = maskColor;
            }
            else
            {
                m.shader = collectedShader;
                m.color = Color.white;
            }
            image[i].renderer.sharedMaterial = m;
        }
    }
}
