using UnityEngine;
using System;

/// <summary>
/// Lays out a list of renderers in a row, column or grid, anchored around alignObject, and records
/// the resulting bounds. Runs in the editor too.
/// </summary>
[ExecuteInEditMode]
public class AutoAlign : MonoBehaviour 
{
    public enum Alignment
    {
        Horizontal,
        VerticalUp,
        VerticalDown,
        BoxDown,
        BoxUp,
    }

    public enum HAnchor
    {
        Left,
        Right,
        Center,
    }
    
    public enum VAnchor
    {
        Top,
        Bottom,
        Center,
    }
    
    public enum Spacing
    {
        FixedWidth,
        FixedSpacing,
        Absolute,
    }
    
    
    public Alignment align = Alignment.Horizontal;
    public Spacing space = Spacing.FixedSpacing;
    public HAnchor  horizontalAnchor = HAnchor.Center;
    public VAnchor  verticalAnchor = VAnchor.Center;
    public float width  = 1.0f;   // Width of our alignment object
    public float spaceX = 0.5f;   // Space between objects horizontally
    public float spaceY = 0.5f;   // Space between objects vertically
    public float height = 1.0f;   // Height of our alignment
    public float minWidth = 0.0f; // Minimum width allotted any object
    public float minHeight = 0.0f;// Minimum height allotted any object
    public float zOffset = -0.1f; // Z Offset from the object's rest position
    /// <summary>
    /// Items per row for BoxUp and BoxDown; a value of 0 or less wraps after every item.
    /// </summary>
    public int numItemsWide = 3;  // Number of items to layout across before advancing to the next row (only for Box align)
    
    public GameObject[] gameObjects= null;
    public GameObject[] activeObjects = null;
    
    public Bounds layoutBounds = new Bounds(Vector3.zero, Vector3.zero);
    
    /// <summary>
    /// Bounds of the items we're aligning.  This includes the size of
    /// each object and is particularly useful if you need to resize 
    /// a button or background panel to encompass the area of your
    /// layout.
    /// </summary>
    public Bounds LayoutBounds
    {
        get { return layoutBounds; }
    }
    
    
    public Vector3 WorldPosition;
    public GameObject alignObject;
    public GameObject AlignmentObject { 
        get { return alignObject; }
        set { alignObject = value; }
    }
    
    public bool parentObjectOnly = false;
    public bool forceRefresh = false;
    public Bounds renderBounds = new Bounds(Vector3.zero, Vector3.zero);
    
    public Bounds RenderBounds
    {
        get { return renderBounds; }
    }
    
    ScreenManager.DisplayStyle currentDisplay = ScreenManager.DisplayStyle.None;
    
    public Action<AutoAlign> alignCompleteCallback = null;
    
    
    /// <summary>
    /// Only objects that are active themselves and have a renderer take part; activeSelf ignores
    /// whether the parents are active.
    /// </summary>
    void BuildActiveObjectList()
    {
        activeObjects = null;
        if( gameObjects == null )
        {
            return;
        }
        
        // Cache the list of items we'll be aligning based on what is active in the hierarchy...
        int numActive = 0;
        for(int i = 0; i < gameObjects.Length; ++i)
        {
            if( gameObjects[i] != null && gameObjects[i].activeSelf && gameObjects[i].renderer != null )
            {
                numActive++;
            }
        }

        // activeObjects was nulled just above, so this early return never happens and the list is
        // always rebuilt.
        if( activeObjects != null && activeObjects.Length == numActive )
        {
            return;
        }

        activeObjects = new GameObject[numActive];
        int arrayIdx = 0;

        for(int i = 0; i < gameObjects.Length; ++i)
        {
            if( gameObjects[i] != null && gameObjects[i].activeSelf && gameObjects[i].renderer != null )
            {
                activeObjects[arrayIdx++] = gameObjects[i];
            }
        }
    }
    
    Bounds GetObjectSize(GameObject obj, bool children)
    {
        Bounds objBounds;
        
        // Some objects error on attempting to compare the NoAlign tag...
        try
        {
            if( obj.renderer != null && !obj.CompareTag("NoAlign"))
            {
                objBounds = obj.renderer.bounds;
            }
            else
            {
                objBounds = new Bounds(obj.transform.position, Vector3.zero);
            }
        }
        catch
        {
            if( obj.renderer != null )
            {
                objBounds = obj.renderer.bounds;
            }
            else
            {
                objBounds = new Bounds(obj.transform.position, Vector3.zero);
            }
        }
        
        // Iterate over all the children attached to this object, and expand the size
        // of our bounds to include them...
        if( children )
        {
            for(int i = 0; i < obj.transform.childCount; ++i)
            {
                Bounds childBounds = GetObjectSize(obj.transform.GetChild(i).gameObject, children);
                objBounds.Encapsulate(childBounds);
            }
        }
        
        // Support a minimum size for each object.
        if( objBounds.size.x < minWidth || objBounds.size.y < minHeight )
        {
            Bounds minSizeBounds = new Bounds(obj.transform.position, new Vector3(minWidth, minHeight, 0));
            objBounds.Encapsulate(minSizeBounds);
        }

        return objBounds;
    }
    
    /// <summary>
    /// Called twice per alignment: once with placeObjects false only to measure size and offset,
    /// then again to move objects. Positions are relative to pos, so size assumes pos starts at
    /// zero.
    /// </summary>
    Vector3 LayoutObjects(Vector3 pos, bool placeObjects, ref Vector3 offset)
    {
        
        float curX = pos.x;
        float curY = pos.y;
        Vector3 size = Vector3.zero;
        int rowCount = 0;
        float maxHeight = 0.0f;
        
        // MinValue start lets the vertical modes take the max over all items; row modes overwrite
        // it at the first item.
        offset.x = float.MinValue;
        offset.y = float.MinValue;
        
        
        for(int i = 0; i < activeObjects.Length; ++i)
        {
            if( placeObjects )
            {
                activeObjects[i].transform.position = new Vector3(curX, curY, pos.z + zOffset);
            }
            
            // In the measuring pass this is the object's current position, not the planned one, so
            // offsets come from where items stand now.
            Vector3 curPos = activeObjects[i].transform.position;
        
            Bounds objBounds = GetObjectSize(activeObjects[i], !parentObjectOnly);
        
            if( align == Alignment.Horizontal || align == Alignment.BoxUp || align == Alignment.BoxDown )
            {
                // Use the first object as our bounding box -- assumes all objects are the same size
                if( i == 0)
                {
                    offset.x = curPos.x - objBounds.min.x;
                    if( align == Alignment.BoxUp )
                    {
                        offset.y = curPos.y - objBounds.min.y;
                    }
                    else
                    {
                        offset.y = objBounds.min.y - curPos.y;
                    }
                }
                
                // Width advances by the item size; under FixedWidth nothing more is added, and
                // Absolute adds no gap in rows.
                curX += objBounds.size.x;
                rowCount += 1;
                maxHeight = Mathf.Max(maxHeight, objBounds.size.y);
                
                if( align == Alignment.Horizontal ) { size.y = maxHeight; }
                size.x = Mathf.Max(size.x, curX);

                
                if( space == Spacing.FixedSpacing )
                {
                    curX += spaceX;
                }
                
                
                // If we're doing a box down align and we've gone past the number of items placed per row...
                if( align == Alignment.BoxDown && rowCount >= numItemsWide)
                {
                    rowCount = 0;
                    curX = pos.x;
                    curY -= maxHeight;
                    // Abs works only because the measuring pass starts at y 0.
                    size.y = Mathf.Max(size.y, Mathf.Abs(curY));
                    
                    if( space == Spacing.FixedSpacing )
                    {
                        curY -= spaceY;
                    }
                    
                    // Absolute steps by the last item's height instead of the row's tallest.
                    if( space == Spacing.Absolute )
                    {
                        curY += maxHeight;
                        curY -= objBounds.size.y;
                    }
                }

                // If we're doing a box up align and we've gone past the number of items placed per row...
                if( align == Alignment.BoxUp && rowCount >= numItemsWide)
                {
                    rowCount = 0;
                    curX = pos.x;
                    curY += maxHeight;
                    size.y = Mathf.Max(size.y, curY);
                    
                    if( space == Spacing.FixedSpacing )
                    {
                        curY += spaceY;
                    }

                    // Under Absolute, BoxUp steps by maxHeight plus spaceY plus the item height,
                    // unlike BoxDown.
                    if( space == Spacing.Absolute )
                    {
                        curY += spaceY;
                    }
                    
                    if( space == Spacing.Absolute )
                    {
                        curY += objBounds.size.y;
                    }
                }
            }
            
            
            if( align == Alignment.VerticalUp )
            {
                curY += objBounds.size.y;
                size.y = Mathf.Max(size.y, curY);
                size.x = Mathf.Max(size.x, objBounds.size.x);
                
                
                offset.x = Mathf.Max(offset.x, curPos.x - objBounds.min.x);
                offset.y = Mathf.Max(offset.y, curPos.y - objBounds.min.y);
                
                if( space == Spacing.FixedSpacing)
                {
                    curY += spaceY;
                }
                
                // Absolute here moves a second item height on top of the one above, so each step
                // is twice the item height.
                if( space == Spacing.Absolute)
                {
                    curY += objBounds.size.y;
                }
            }
            
            
            if( align == Alignment.VerticalDown )
            {
                curY -= objBounds.size.y;
                size.y = Mathf.Max(size.y, Mathf.Abs(curY));
                size.x = Mathf.Max(size.x, objBounds.size.x);

                
                offset.x = Mathf.Max(offset.x, curPos.x - objBounds.min.x);
                offset.y = Mathf.Max(offset.y, objBounds.min.y - curPos.y);
                
                if( space == Spacing.FixedSpacing)
                {
                    curY -= spaceY;
                }

                if( space == Spacing.Absolute)
                {
                    curY -= objBounds.size.y;
                }
            }

        }
        
        // A last row that is not full still adds its height.
        if( align == Alignment.BoxDown && rowCount > 0 ) { size.y = Mathf.Max(size.y, Mathf.Abs(curY - maxHeight)); }
        if( align == Alignment.BoxUp && rowCount > 0 ) { size.y = Mathf.Max(size.y, curY + maxHeight); }
        
        return size;
    }
    
    /// <summary>
    /// This method is intended to be called to refresh the internal list of active
    /// objects that are being aligned.  It is useful in situations where alignment
    /// would be disabled due to a disabled game objected in the context of children
    /// being enabled or disabled (in which case the parent object is not active in
    /// the hierarchy).
    /// </summary>
    public void AlignItems()
    {
        // With no list, neither bounds nor the callback are updated.
        if( gameObjects == null )
        {
            return;
        }
        
        if( alignObject == null )
        {
            alignObject = this.gameObject;
        }


        BuildActiveObjectList();

        Vector3 offset = Vector3.zero;
        // Measuring pass: gives the layout size so the anchor can shift the start before anything
        // moves.
        Vector3 size = LayoutObjects(Vector3.zero, false, ref offset);

        Vector3 startPos = alignObject.transform.position;
        
        // Horizontal Anchoring
        if( horizontalAnchor == HAnchor.Center )
        {
           startPos.x -= size.x / 2.0f;
        }
        
        if( horizontalAnchor == HAnchor.Right)
        {
            startPos.x -= size.x;
        }
        
        // Vertical Anchoring
        if( verticalAnchor == VAnchor.Bottom)
        {
            // Up layouts grow upward from the start, so a bottom anchor needs no shift; down
            // layouts start at the top, size.y above.
            if( align == Alignment.BoxUp || align == Alignment.VerticalUp )
            {
                startPos.y = startPos.y;
            }
            else
            {
                startPos.y += size.y;
            }
        }
        if( verticalAnchor == VAnchor.Center )
        {
            if( align == Alignment.BoxUp || align == Alignment.VerticalUp )
            {
                startPos.y -= size.y / 2.0f;
            }
            else
            {
                startPos.y += size.y / 2.0f;
            }
        }
        if( verticalAnchor == VAnchor.Top )
        {
            if( align == Alignment.BoxUp || align == Alignment.VerticalUp )
            {
                startPos.y -= size.y;
            }
        }
        
        
        // Moves the start by the pivot-to-edge offset so item edges, not pivots, line up with the
        // anchor.
        startPos += offset;
        
        size = LayoutObjects(startPos, true, ref offset);
        
        // Starts from a zero box at alignObject, so the bounds always include that point even with
        // no items.
        renderBounds = new Bounds(alignObject.transform.position, Vector3.zero);
        foreach( GameObject obj in activeObjects )
        {
            renderBounds.Encapsulate( GetObjectSize(obj, !parentObjectOnly) );
        }
        
        layoutBounds = renderBounds;
        
        if( alignCompleteCallback != null )
        {
            alignCompleteCallback(this);
        }
    }
    
    public void AlignChildren()
    {
        // Takes direct children only; alignObject must be set, as this does not default it.
        gameObjects = new GameObject[alignObject.transform.childCount];
        
        for(int i = 0; i < alignObject.transform.childCount; ++i)
        {
            gameObjects[i] = alignObject.transform.GetChild(i).gameObject;
        }
        AlignItems();
        this.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Align the dynamic game objects in the list parameter.
    /// 
    /// If you intend to keep a reference to this array, be sure to call StopDynamicAlignment() 
    /// before modifying the contents of that array or you should ensure that AlignItems below
    /// is called after every change to the array. 
    /// </summary>
    /// <param name='objList'>
    /// Object list.
    /// </param>
    public void AlignDyanmicObjects( ref GameObject[] objList )
    {    
        // Scan the aligned objects list and remove all null references...
        int size = 0;
        for(int i = 0; i < objList.Length; ++i)
        {
            if( objList[i] != null )
            {
                size++;
            }
        }
        
        gameObjects = new GameObject[size];

        
        int destIdx = 0;
        for ( int i = 0; i < objList.Length; ++i )
        {
            if ( objList[i] != null )
            {                
                NineGridBox box = objList[i].GetComponent<NineGridBox>();
                if(box != null)
                {   
                    // Refreshes nine-grid boxes before measuring so their renderer bounds match
                    // their current size.
                    box.RefreshBox();
                }

                gameObjects[destIdx++] = objList[i];
            }
        }

        AlignItems();
        this.gameObject.SetActive(true);
    }
    
    public void StopDynamicAlignment()
    {
        gameObjects = null;
        activeObjects = null;
    }
	
    /// <summary>
    /// Grows by copying, one element at a time; does not realign, so call AlignItems afterwards.
    /// </summary>
    public void AddObject( GameObject newObj )
    {
        int newSize = 1;
        if( gameObjects != null )
        {
            newSize = gameObjects.Length + 1;
        }

        GameObject[] gbNew = new GameObject[newSize];
        if( gameObjects != null )
        {
            for( int i = 0; i < gameObjects.Length; ++i )
            {
                gbNew[i] = gameObjects[i];
            }
        }
        gbNew[gbNew.Length-1] = newObj;
        
        gameObjects = gbNew;
    }
	
    void OnEnable()
    {   
        AlignItems();
    }
	
	
	/// <summary>
	/// Realigns on tab switch, since tabs toggle which items are active.
	/// </summary>
	void NotifySwitchTabs( int tab )
	{	
		AlignItems();
	}
	
    void Start() 
    {	
        if( alignObject == null )
        {
            alignObject = this.gameObject;
        }
        AlignItems();
        currentDisplay = ScreenManager.GetDisplayStyle;
        WorldPosition = transform.position;
        
		// Dialog and tab hooks realign when content appears; handlers are never removed.
		DialogController parentDialog = DialogController.GetParentDialog(gameObject);
        if( parentDialog != null )
        {
            parentDialog.DialogOpenEvent += AlignItems;
        }
        else if( GetComponent<DialogController>() != null )
        {
            GetComponent<DialogController>().DialogOpenEvent += AlignItems;
        }
		
		if( TabManager.GetTabManager(gameObject) != null )
		{
			TabManager.GetTabManager(gameObject).switchTabEvent += NotifySwitchTabs;	
		}
    }
    
    void Update()
    {
        // forceRefresh stays true once set, so it realigns every frame.
        if( ScreenManager.GetDisplayStyle != currentDisplay || forceRefresh)
        {
            // This will be a little inefficient, but it's necessary especially on the main Play screen 
            // where this class is used for two things.  One is for doing the main alignment centering
            // for our background layer, and another is for alignemnt of the popup menu items.
            AlignItems();
            currentDisplay = ScreenManager.GetDisplayStyle;        
        }   
    }

    void OnDrawGizmosSelected()
    {
        
        if( alignObject == null )
        {
            alignObject = this.gameObject;
        }

        // Height is doubled here, unlike width.
        Gizmos.DrawWireCube( alignObject.transform.position, new Vector3(width, height*2.0f, 1.0f));
        
        // Draw lines to the selected border...
        if( gameObjects != null )
        {
            
            for(int i = 0; i < gameObjects.Length; ++i)
            {
                if( gameObjects[i] == null || !gameObjects[i].activeSelf || gameObjects[i].renderer == null )
                {
                    continue;
                }
                
                // & make sure our layout doesn't go over the selection...
                Bounds objBounds = GetObjectSize(gameObjects[i], !parentObjectOnly);
                
                Gizmos.color = Color.red;
                Gizmos.DrawWireCube( objBounds.center, objBounds.size );
            }
        }
            
        Vector3 offset = Vector3.zero;
        Vector3 size = LayoutObjects(Vector3.zero, false, ref offset);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube( alignObject.transform.position, size );
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube( LayoutBounds.center, LayoutBounds.size );
    }
}
