/*
 * A text component that shows the localized string for textID, optionally within contextID, and
 * redraws whenever Localize raises its language-change event. ChangeSystemLanguage does the work.
 * It records the starting transform, picks a font, looks up and formats the text, and can rescale
 * the object to undo uneven scaling in its parent chain. SetTextID, RebuildText, setting
 * CustomParser and Initialize all route through it.
 */
using System;
using UnityEngine;

public class LocalizeText : CCText
{
	public enum AutoScale
	{
		None,
		Horizontal,
		Vertical
	}

	public string textID;

	public string contextID;

	public FontMapper.FontID fontID;

	public LocalizeText.AutoScale autoScalar;

	public bool automaticSetWidth = true;

	private Vector3 localScale;

	private Vector3 localPosition;

	private Quaternion localRotation;

	private bool init;

	private StringFormatter.ParseString customFormatter;

	public override void Initialize()
	{
		if (Localize.Instance != null)
		{
			this.ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
		}
	}

	public StringFormatter.ParseString CustomParser
	{
		get
		{
			return this.customFormatter;
		}
		set
		{
			this.customFormatter = value;
			this.RebuildText();
		}
	}

	public override void OnMonoBehaviorEnable()
	{
		if (Localize.Instance == null)
		{
			return;
		}
		// Subscribes while enabled; the matching removal on disable works because delegates for
		// the same method on the same object compare equal.
		Localize.Instance.eventLanguageChange += new Localize.LanguageChange(this.ChangeSystemLanguage);
		base.OnMonoBehaviorEnable();
	}

	public override void OnMonoBehaviorDisable()
	{
		if (Localize.Instance == null)
		{
			return;
		}
		Localize.Instance.eventLanguageChange -= new Localize.LanguageChange(this.ChangeSystemLanguage);
		base.OnMonoBehaviorDisable();
	}

	public void SetTextID(string ID, string newContextID = null)
	{
		if (ID == null)
		{
			return;
		}
		this.textID = ID;
		this.contextID = newContextID;
		this.ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
	}

	public void RebuildText()
	{
		this.ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
	}

	public void SnapshotTransforms()
	{
		this.localScale = base.transform.localScale;
		this.localPosition = base.transform.localPosition;
		this.localRotation = base.transform.localRotation;
		this.init = true;
	}

	public void ChangeSystemLanguage(Localize.SupportedLanguages language)
	{
		// The transform is snapshotted on the first call, and on every call in the editor; auto
		// scaling starts from that saved scale.
		if (!this.init || Application.isEditor)
		{
			this.SnapshotTransforms();
			this.init = true;
		}
		if (Localize.Instance == null || Localize.Instance.currentDB == null)
		{
			return;
		}
		if (FontMapper.Instance != null)
		{
			FontMapper.Instance.SetFont(base.gameObject, this.fontID);
		}
		// Font fallback: first the "default" entry under prebuild/fonts in the build
		// configuration, then a resource named defaultfont.
		if (this.Font == null)
		{
			Database dB = BuildConfiguration.DB;
			if (dB != null)
			{
				Database subDB = dB.GetSubDB("prebuild", false);
				if (subDB != null)
				{
					Database subDB2 = subDB.GetSubDB("fonts", false);
					if (subDB2 != null)
					{
						this.Font = (Resources.Load(subDB2.GetStringValue("default", "defaultfont"), typeof(CCFont)) as CCFont);
					}
				}
			}
			if (this.Font == null)
			{
				this.Font = (Resources.Load("defaultfont", typeof(CCFont)) as CCFont);
			}
		}
		try
		{
			string text = this.textID;
			// An ID with no entry in the root table is shown as literal text; a key present only
			// in the context sub-table is not looked up.
			if (Localize.Instance.currentDB.HasString(this.textID))
			{
				text = Localize.GetString(this.textID, this.contextID);
			}
			// The formatter runs on literal IDs too; a null or empty result clears the text.
			text = StringFormatter.Instance.FormatString(text, this.customFormatter);
			if (string.IsNullOrEmpty(text))
			{
				this.Text = string.Empty;
			}
			else
			{
				this.Text = text;
			}
		}
		catch (Exception ex)
		{
			if (Utils.IsUnityEditor)
			{
				Debug.LogError("LocalizeText::ChangeSystemLanguage threw an exception: " + ex.Message + ex.StackTrace);
			}
		}
		if (this.autoScalar != LocalizeText.AutoScale.None)
		{
			Vector3 one = Vector3.one;
			// Multiplies the local scales from this object up to the root, giving the accumulated
			// scale on each axis.
			for (Transform transform = base.gameObject.transform; transform != null; transform = transform.parent)
			{
				one.x *= transform.localScale.x;
				one.y *= transform.localScale.y;
				one.z *= transform.localScale.z;
			}
			if (this.autoScalar == LocalizeText.AutoScale.Horizontal)
			{
				// Horizontal stretches x by the y/x ratio so both axes end up equal; for example,
				// an accumulated (2, 1) halves the saved x scale.
				this.localScale.x *= one.y / one.x;
			}
			if (this.autoScalar == LocalizeText.AutoScale.Vertical)
			{
				this.localScale.y *= one.x / one.y;
			}
			// A zero axis makes the ratio infinite or NaN; such values become 0.
			if (float.IsNaN(this.localScale.x) || float.IsInfinity(this.localScale.x))
			{
				this.localScale.x = 0f;
			}
			if (float.IsNaN(this.localScale.y) || float.IsInfinity(this.localScale.y))
			{
				this.localScale.y = 0f;
			}
			base.transform.localScale = this.localScale;
		}
	}
}
