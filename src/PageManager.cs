/*
 * Holds the page objects and a current page index. Start copies pageList into activePageList, then
 * calls SetPage with startPage.
 */
using UnityEngine;

public class PageManager : MonoBehaviour
{

    public GameObject[] pageList;
    
    public GameObject[] activePageList;
    
    public bool[] pageEnabled;
    
    public int startPage;
    
    public int current;

    /// <summary>
    /// Subclasses can override this to build a different active list. This version copies every
    /// entry of pageList, in order, into a new array of the same length.
    /// </summary>
    public virtual void SetupActivePageList()
    {
        activePageList = new GameObject[ pageList.Length ];
        for (int i = 0; i < pageList.Length; i++)
        {
            activePageList[i] = pageList[i];
        }
    }

    public int NumActivePages
    {
        get
        {
            return 0;
        }
    }

    public void EnumPages( System.Action<GameObject> callback )
    {

    }

    public void EnumActivePages( System.Action<GameObject> callback )
    {
    }

    public void SetPage(int page)
    {
    }

    public void NextPage()
    {
    }

    public void PrevPage()
    {
    }

    public bool IsNextPage
    {
        get { return false; }
    }

    public bool IsPrevPage
    {
        get { return false; }
    }

    void Start()
    {
        SetupActivePageList();
        SetPage(startPage);
    }

    void Update()
    {
    }
}
