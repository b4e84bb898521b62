using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(NineGridBox))]
public class Tooltip : MonoBehaviour {

  public LocalizeText text;
  public NineGridBox box;
  
  public void SetText(string id, string context) {
    text.SetTextID(id, context);
    UpdateBounds();
    // Text is set twice: the first layout gives the text bounds that size the box, and the second
    // lays out against that resized background.
    text.SetTextID(id, context);  //this call will recalc with the background
  }

  void UpdateBounds() {
    if (text == null)
      return;
    box = GetComponent<NineGridBox>();

    //resize the text box mesh, and then move it over just a wee bit
    Mesh mesh = text.gameObject.GetComponent<MeshFilter>().mesh;

    mesh.RecalculateBounds();

    text.Width = text.renderer.bounds.size.x;		
    // Extents are half sizes, so 1.3 times the extent makes the box about 65% of the text size on
    // each axis.
    box.Width = text.renderer.bounds.extents.x * 1.3f;         //set the tool tip to adapt to the size of the text itself
    box.Height = text.renderer.bounds.extents.y * 1.3f;        //set the tool tip to adapt to the size of the text itself
  }

  void Start() {
    UpdateBounds();
  }

  void Update() {
    UpdateBounds();
  }
}
