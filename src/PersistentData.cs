/*
 * Wraps the Trackable value types so that each value is loaded from PlayerPrefs under its name and
 * written back when it changes. Each constructor sets base.Value directly, which skips the
 * overriding setter, so construction does not go through the PlayerPrefs write.
 */
using UnityEngine;

public class PersistentInt : TrackableInt
{
    private string name;

    public PersistentInt(string name, int defaultValue)
    {
        this.name = name;

        base.Value = PlayerPrefs.GetInt(name, defaultValue);
    }

    public override int Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            // A read-only value ignores the set entirely: neither PlayerPrefs nor the base value
            // changes.
            if(IsReadOnly)
            {
                return;
            }

            // PlayerPrefs is written only when the new value differs from the current one, though
            // the base value is assigned either way.
            if(Value != value)
            {
                PlayerPrefs.SetInt(name, value);
            }
            
            base.Value = value;
        }
    }
}

public class PersistentFloat : TrackableFloat
{
    private string name;

    public PersistentFloat(string name, float defaultValue)
    {
        this.name = name;
        
        base.Value = PlayerPrefs.GetFloat(name, defaultValue);
    }
    
    public override float Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            if(IsReadOnly)
            {
                return;
            }

            if(Value != value)
            {
                PlayerPrefs.SetFloat(name, value);
            }
            
            base.Value = value;
        }
    }
}

public class PersistentString : TrackableString
{
    private string name;

    public PersistentString(string name, string defaultValue)
    {
        this.name = name;
        base.Value = PlayerPrefs.GetString(name, defaultValue);
    }
    
    public override string Value
    {
        get
        {
			return base.Value;
        }
        set
        {
            if(IsReadOnly)
            {
                return;
            }
            
            if(Value != value)
            {
                PlayerPrefs.SetString(name, value);
            }
            
            base.Value = value;
        }
    }
}

public class PersistentBool : TrackableBool
{
    private string name;

    public PersistentBool(string name, bool defaultValue)
    {
        this.name = name;
        
        // Stored as an int: 1 reads as true, and any other stored number reads as false.
        base.Value = PlayerPrefs.GetInt(name, defaultValue?1:0) == 1?true:false;
    }
    
    public override bool Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            if(IsReadOnly)
            {
                return;
            }
            
            if(Value != value)
            {
                // Writes 1 for true and 0 for false, matching the read in the constructor.
                PlayerPrefs.SetInt(name, value?1:0);
            }
            
            base.Value = value;
        }
    }
}
