/*
 * Tags an object with a type value that other code can read through GetIDType.
 */
using UnityEngine;

public class ObjectID : MonoBehaviour {
    public IDType ID = IDType.Undefined;
    public enum IDType {
        Undefined = 0,
        RangeEllipse = 1
    }
    
    public IDType GetIDType() { return this.ID; }
}
