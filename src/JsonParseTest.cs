/*
 * On start, parses the assigned JSON text into a Database and logs the raw input, sub-database
 * count and formatted result.
 */
using UnityEngine;

public class JsonParseTest : MonoBehaviour {

    public TextAsset jsonText;

	// Use this for initialization
	void Start () {

        Database db = new Database();

        db.LoadJSONDatabase(jsonText.text);

        Debug.Log("original: " + jsonText.text);
        Debug.Log("Sub: " + db.NumSubDB);
        Debug.Log("parsed:" + db.ToFormattedString());
    }

}
