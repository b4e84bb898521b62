// Stand-in for the CCText library's bitmap font asset (loaded with Resources.Load(path, typeof(CCFont))); it holds no glyphs.
using UnityEngine;

public class CCFont : Object
{
}
