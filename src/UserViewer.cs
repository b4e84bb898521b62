/*
 * One entry in the user list. SetUser fills the name, score, XP, coins, island and level labels
 * and the sign-in icons from that user's Database. Pressing the entry makes it UserListViewer's
 * selection, and hover start and end ask the list to refresh its scroll area.
 */
using UnityEngine;

public class UserViewer : PushButton
{
	public GameObject image;
	
    public GameObject facebookImage;
    public GameObject cloudImage;
    public GameObject twitterImage;
    public GameObject emailImage;

	public CCText title;
	public CCText description;
	public CCText coins;
	
	public LocalizeText islandName;
	public LocalizeText reefName;
	
	Database db;
	UserListViewer listViewer;
	
	public Material maleMaterial;
	public Material femaleMaterial;

    Vector3[] imagePositions;

    void Awake()
    {
        // Records the four icon slots in the order facebook, twitter, email, cloud, and SetUser
        // packs the visible icons into them in that order.
        imagePositions = new Vector3[4];
        imagePositions[0] = facebookImage.transform.localPosition;
        imagePositions[1] = twitterImage.transform.localPosition;
        imagePositions[2] = emailImage.transform.localPosition;
        imagePositions[3] = cloudImage.transform.localPosition;
    }
	
	string FormatString(ref string key)
	{
		return null;
	}
	
	public void Refresh()
	{
		SetUser(listViewer, db);
	}
	
	public void SetUser(UserListViewer viewer, Database db)
	{
		this.db = db;
		listViewer = viewer;
		
		string text = db.GetStringValue("playername", "undefined name");
		// The title shows the player name, followed by the parseuser name in parentheses when one
		// is stored.
		if (db.HasString("parseuser"))
			text += "(" +db.GetStringValue("parseuser", "undefined")+")";
		
		title.Text = text;

		// Score is the sum of every int entry in the user's HS sub-database. XP adds one point per
		// 500 score to the stored XP, so a score of 1250 with XP 10 shows 12.
		int score = 0;
		db.GetSubDB("HS", true).EnumIntEntries(delegate(string s, int x)
		{
            score += x;
            return true;
        });
		
		description.Text = "Score: "+Localize.FormatInt(score) + " XP: " + Localize.FormatInt(score / 500 + db.GetIntValue("XP", 0));
		
		// Both numbers default to 1, which gives the IDs Island1 and Level1_1.
		int mudhen = db.GetIntValue("mudhen", 1);
		int passengerpigeon = db.GetIntValue("passengerpigeon", 1);

        if (reefName != null)
            reefName.SetTextID("Level" + mudhen + "_" + passengerpigeon, string.Empty);
		
        if (islandName != null)
		    islandName.SetTextID("Island" + mudhen);
		
		// The stored float is divided by 4.5 and rounded, so a stored 45 shows 10.
		coins.Text = Localize.FormatInt(Mathf.RoundToInt(db.GetFloatValue("yellowstripedgoatfish", 0.0f) / 4.5f));

        // Logged in service support.
        int currentImagePositionIndex = 0;

        // Facebook keeps the first slot from Awake. Each later icon takes the slot after the
        // visible icons before it, so with Facebook hidden and Twitter shown, Twitter takes slot 0
        // and cloud takes slot 1. Email shows only alongside cloud.
        facebookImage.renderer.enabled = db.HasString("facebookuser");
        if (facebookImage.renderer.enabled)
            currentImagePositionIndex++;

        twitterImage.renderer.enabled = db.HasString("twitteruser");
        twitterImage.transform.localPosition = imagePositions[currentImagePositionIndex];
        if (twitterImage.renderer.enabled)
            currentImagePositionIndex++;

        cloudImage.renderer.enabled = db.HasString("parseuser");
        cloudImage.transform.localPosition = imagePositions[currentImagePositionIndex];
        if (cloudImage.renderer.enabled)
            currentImagePositionIndex++;

        emailImage.renderer.enabled = cloudImage.renderer.enabled && db.HasString("email");
        emailImage.transform.localPosition = imagePositions[currentImagePositionIndex];
		
		// Male defaults to true, so a user without that entry gets the male material.
		if (db.GetBoolValue("Male", true))
		{
			image.renderer.material = maleMaterial;
		}
		else
		{
			image.renderer.material = femaleMaterial;
		}
	}

    /// <summary>
    /// Returns the plain player name without the parseuser suffix shown in the title. SetUser must
    /// have run first so db is set.
    /// </summary>
    public string UserName
    {
        get
        {
            return db.GetStringValue("playername", string.Empty);
        }
    }
	
	public override void DoButtonAction() {
		listViewer.SelectedUser = this;
		
		base.DoButtonAction();
	}
	
	public override void OnHoverStart() {
		listViewer.ForceRefresh();
		base.OnHoverStart();
	}
	public override void OnHoverEnd() {
		listViewer.ForceRefresh();
		base.OnHoverEnd();
	}
}
