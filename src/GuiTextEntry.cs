/*
 * Editable text field that keeps its content in a StringBuilder with a cursor index and mirrors a
 * display form into a CCText. Typed characters pass through case forcing, the exclusion list and
 * the length cap before they are inserted at the cursor. Tab moves input focus along tabPrev and
 * tabNext, and Enter or Escape trigger the linked buttons. While this entry holds GuiManager's
 * text focus, Update redraws the display with a blinking cursor bar whenever the private dirty
 * flag is set. Awake must run before any editing, because it creates the builder.
 */
using UnityEngine;
using System.Text;

public class GuiTextEntry : GuiObject
{
    public bool forceLower, forceUpper, password, hasInput, dirtyState, promoCode;

    public int maxStringLength = 1024;

    public int maxStringVisible = 1024;

    public int pos;

    public CCText text;

    public string excludedCharacters = string.Empty;
    
    private StringBuilder builder;

    public PushButton enterAutoPush;

    public PushButton escAutoPush;

    public int promoCodeDash = 4;

    float blinkTime;
    bool blink;

    /// <summary>
    /// Redraw flag for Update. It is separate from dirtyState, which reports content changes to
    /// outside code through IsDirty.
    /// </summary>
    private bool dirty = true;

    public GuiTextEntry tabNext;

    public GuiTextEntry tabPrev;

    #region Data

    public void InputCharacter(char c)
    {
        if (forceLower)
            c = char.ToLower(c);
        if (forceUpper)
            c = char.ToUpper(c);

        // The check runs after case forcing, so with forceUpper and an excluded "O", typing 'o'
        // becomes 'O' and is rejected.
        if ( !string.IsNullOrEmpty( excludedCharacters ) && excludedCharacters.Contains( c.ToString() ) )
        {
            return;
        }

        if (builder.Length >= maxStringLength)
        {
            return;
        }

        // Inserts when the cursor sits inside the text and appends otherwise; either way the
        // cursor then moves past the new character.
        if (pos < builder.Length)
        {
            builder.Insert(pos, c);
        }
        else
        {
            builder.Append(c);
        }
        pos++;
        dirtyState = true;
    }

    public bool IsDirty
    {
        get { return dirtyState; }
        set { dirtyState = value; }
    }

    public void DeleteCharacter()
    {
        if (builder.Length > 0)
        {
            if (pos < builder.Length)
                builder.Remove(pos, 1);
        }
        pos = Mathf.Clamp(pos, 0, builder.Length);
    }

    /// <summary>
    /// Backspace deletes the character before the cursor; at position 0 nothing changes.
    /// </summary>
    public void Backspace()
    {
        if (pos == 0)
            return;
        // Moving left first makes the deleted character the one before the original cursor: "abc"
        // with the cursor at 3 becomes "ab" with the cursor at 2.
        MoveCursor(-1);
        DeleteCharacter();
    }

    public void MoveCursor(int dir)
    {
        pos = Mathf.Clamp(pos + dir, 0, builder.Length);
    }

    public string Text
    {
        get
        {
            return builder.ToString();
        }
        set
        {
            // Setting the text bypasses the exclusion list and length cap. The cursor is kept only
            // as far as the new length, and the raw text goes to the CCText.
            builder.Remove (0, builder.Length);
            if (forceLower)
                builder.Append( value.ToLower() );
            else if (forceUpper)
                builder.Append( value.ToUpper() );
            else
                builder.Append(value);

            pos = Mathf.Clamp(pos, 0, builder.Length);

            if (text)
            {
                text.Text = builder.ToString();
            }
        }
    }

    public string FormattedText
    {
        get
        {
            if (password)
            {
                string pword = string.Empty;

                for (int i = 0; i < builder.Length; i++) pword += '*';

                return pword;
            }
            else if (promoCode)
            {
                if (builder.Length == 0)
                    return string.Empty;
                
                int pos = 0;
                string strProm = string.Empty;
                
                // Joins groups of promoCodeDash characters with dashes and adds no trailing dash:
                // with 4, ten characters give "ABCD-EFGH-IJ" and eight give "ABCD-EFGH". The local
                // pos here shadows the cursor field.
                for (; pos + promoCodeDash < builder.Length; pos += promoCodeDash)
                {
                    strProm += builder.ToString(pos, promoCodeDash);
                    strProm += "-";
                }
                
                if (pos < builder.Length)
                {
                    strProm += builder.ToString(pos, builder.Length - pos);
                }

                return strProm;
            }
            else if (builder.Length > maxStringVisible)
            {
                // Long text shows only its last maxStringVisible characters: 1030 characters with
                // a limit of 1024 start at index 6.
                string s = builder.ToString();
                return s.Substring(builder.Length - maxStringVisible, maxStringVisible);
            }
            return builder.ToString();
        }
    }

    public string CursorBoundsText
    {
        get
        {
            if (password)
            {
                string pword = string.Empty;

                for (int i = 0; i < builder.Length; i++)
                    pword += '*';

                return pword.ToString();
            }
            // Without password this is the text before the cursor; with password it is every
            // character masked, wherever the cursor is.
            return builder.ToString(0, pos);
        }
    }

    public bool AcceptInput
    {
        get
        {
            return hasInput;
        }
        set
        {
            hasInput = value;
            // Only true registers focus; false leaves GuiManager.TextFocus as it is, which is why
            // the tab methods clear it themselves.
            if (hasInput)
            {
                GuiManager.Instance.TextFocus = this;
            }
        }
    }

    public override void OnInputRelease(bool releasedOverObject)
    {
        if (releasedOverObject)
        {
            AcceptInput = true;
        }
        base.OnInputRelease(releasedOverObject);
    }

    void Awake()
    {
        builder = new StringBuilder (maxStringLength);
        if ( promoCode )
        {
            // For promo codes InputCharacter rejects these characters, and this list replaces any
            // exclusion list set in the inspector.
            excludedCharacters = "01OI!@#$%^&*()_-+=[]{}<>,.\\|\"~`;:/?";
        }
        if(text==null)
            text = GetComponent<CCText>();
    }

    #endregion

    #region Tab Focus

    void TabNext()
    {
        AcceptInput = false;
        GuiManager.Instance.TextFocus = null;
        // Rewrites the display without the cursor bar, since Update stops redrawing once focus has
        // left this entry.
        text.Text = FormattedText;
        
        if (tabNext != null)
        {
            tabNext.AcceptInput = true;
        }
    }

    void TabPrev()
    {
        AcceptInput = false;
        GuiManager.Instance.TextFocus = null;
        text.Text = FormattedText;
        
        if (tabPrev != null)
        {
            tabPrev.AcceptInput = true;
        }
    }

    #endregion

    #region GuiObject Overrides


    public override void KeyTyped(char c)
    {
        InputCharacter(c);
        dirty = true;
        base.KeyTyped(c);
    }

    public override void KeyPressed(KeyCode key, bool shift)
    {
        if (key == KeyCode.Tab)
        {
            if(shift)
                TabPrev();
            else
                TabNext();
            dirty = true;
        }
        if (key == KeyCode.Delete)
        {
            DeleteCharacter();
            dirty = true;
        }
        if (key == KeyCode.Backspace)
        {
            Backspace();
            dirty = true;
        }

        //Trigger enterAutoPush onClick if enterPressed
        if (key == KeyCode.KeypadEnter || key == KeyCode.Return)
        {
            // Calls the button's action directly and skips its press and release handling.
            if(enterAutoPush != null)
                enterAutoPush.DoButtonAction();
        }

        //if escape key pressed and escape autopush is set, then trigger it.
        if (key == KeyCode.Escape)
        {
            if (escAutoPush != null)
                escAutoPush.DoButtonAction();
        }

        base.KeyPressed(key, shift);
    }

    #endregion

    #region Update

    private void Update()
    {
        if (GuiManager.Instance.TextFocus != this)
        {
            return;
        }

        // blinkTime starts at 0, so the first focused frame turns blink on. After that it flips
        // every 0.75 seconds of level time and forces a redraw.
        if (Time.timeSinceLevelLoad > blinkTime)
        {
            blink = !blink;
            blinkTime = Time.timeSinceLevelLoad + .75f;
            dirty = true;
        }
        if (dirty)
        {
            if (blink)
            {
                text.Text = FormattedText + "|";
            }
            else
            {
                text.Text = FormattedText;
            }
            dirty = false;
        }
    }

    #endregion
}
