using UnityEngine;

/// <summary>
/// An int that remembers whether it was ever assigned. Subclasses keep it somewhere (a database,
/// PlayerPrefs) and set the base value when theirs changes; a read-only one ignores assignments.
/// </summary>
public class TrackableInt
{
    int value;
    bool hasValue = false;

    public TrackableInt()
    {
    }

    public bool IsReadOnly { get; set; }
    public bool HasValue { get { return hasValue; } }

    public virtual int Value
    {
        get { return value; }
        set
        {
            if (IsReadOnly) return;
            this.value = value;
            hasValue = true;
        }
    }

    /// <summary>
    /// Writes a held value out to its store; the base holds nothing elsewhere, so there is nothing
    /// to write.
    /// </summary>
    public virtual void Flush()
    {
    }
}

public class TrackableFloat
{
    float value;
    bool hasValue = false;

    public TrackableFloat()
    {
    }

    public bool IsReadOnly { get; set; }
    public bool HasValue { get { return hasValue; } }

    public virtual float Value
    {
        get { return value; }
        set
        {
            if (IsReadOnly) return;
            this.value = value;
            hasValue = true;
        }
    }

    public static implicit operator float(TrackableFloat t)
    {
        return t.Value;
    }
}

public class TrackableBool
{
    bool value;
    bool hasValue = false;

    public TrackableBool()
    {
    }

    public bool IsReadOnly { get; set; }
    public bool HasValue { get { return hasValue; } }

    public virtual bool Value
    {
        get { return value; }
        set
        {
            if (IsReadOnly) return;
            this.value = value;
            hasValue = true;
        }
    }
}

public class TrackableString
{
    string value;
    bool hasValue = false;

    public TrackableString()
    {
    }

    public bool IsReadOnly { get; set; }
    public bool HasValue { get { return hasValue; } }

    public virtual string Value
    {
        get { return value; }
        set
        {
            if (IsReadOnly) return;
            this.value = value;
            hasValue = true;
        }
    }
}
