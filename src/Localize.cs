/*
 * Holds the current language and its string table as a lazily created singleton. The language
 * comes from a saved PlayerPrefs code, else the Windows UI language, else English. The
 * CurrentLanguage setter stores the requested code and then re-resolves through that same chain,
 * so the saved value is what takes effect. GetLanguageDatabase finds table text in several places,
 * merges it with StockLocalization and caches the language's sub-table by enum index. The static
 * getters read currentDB, trying a context sub-table before the root. CallOnUpdate must run
 * regularly: it applies changes to currentLanguage and raises eventLanguageChange.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class Localize
{
	/// <summary>
	/// Values index langDB, whose 17 slots cover Undefined through Arabic; Done lies past the end
	/// and serves only as a sentinel in CallOnUpdate.
	/// </summary>
	public enum SupportedLanguages
	{
		Undefined,
		English,
		French,
		Spanish,
		Italian,
		German,
		Dutch,
		Portuguese,
		Korean,
		Japanese,
		Greek,
		Czech,
		Hebrew,
		Swedish,
		Polish,
		Chinese,
		Arabic,
		Done
	}

	public delegate void LanguageChange(Localize.SupportedLanguages newLanguage);

	public Localize.SupportedLanguages currentLanguage;

	/// <summary>
	/// Starts as Undefined, so the first CallOnUpdate with any real language applies it and raises
	/// eventLanguageChange.
	/// </summary>
	private Localize.SupportedLanguages lastLanguage;

	public Localize.SupportedLanguages langOverride;

	public Database[] langDB;

	public Database currentDB;

	public event Localize.LanguageChange eventLanguageChange;

	public Database prebuiltDB;

	private TextAsset debugLanguageDatabase;

	private static Localize s_Localize;

	public bool forceDBReload;

	/// <summary>
	/// Rebuilt over the "thousands" key of each newly chosen table, with "," as fallback; FormatInt
	/// reads it.
	/// </summary>
	private DatabaseString thousandsSeparator;

	public static Localize Instance
	{
		get
		{
			if (Localize.s_Localize == null)
			{
				Localize.s_Localize = new Localize();
			}
			return Localize.s_Localize;
		}
	}

	public Database PrebuiltDatabase
	{
		get
		{
			return this.prebuiltDB;
		}
		set
		{
			this.prebuiltDB = value;
		}
	}

	/// <summary>
	/// Windows API returning the user's UI language id; where it cannot be called it throws, and
	/// SystemLanguageID catches that.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "GetUserDefaultUILanguage")]
	private static extern ushort GetUserDefaultUILanguage();

	private Localize()
	{
		this.langDB = new Database[17];
		try
		{
			// Going through the setter saves the language code and loads its table; if that
			// throws, English is used without writing the preference.
			this.CurrentLanguage = this.GetSystemLanguage();
		}
		catch
		{
			Utils.LogError("Exception trying to get the system language", new object[0]);
			this.currentLanguage = Localize.SupportedLanguages.English;
			this.currentDB = this.GetLanguageDatabase(this.currentLanguage);
			if (this.currentDB != null)
			{
				this.thousandsSeparator = new DatabaseString(this.currentDB, "thousands", ",");
			}
		}
	}

	private static string c_Language = "Language";

	/// <summary>
	/// Unknown codes fall back to English, including the "iv" marker and system codes such as "ru"
	/// that have no enum value, so Undefined is never returned.
	/// </summary>
	public Localize.SupportedLanguages LanguageCodeToLanguage(string id)
	{
		if (id == "en")
		{
			return Localize.SupportedLanguages.English;
		}
		if (id == "fr")
		{
			return Localize.SupportedLanguages.French;
		}
		if (id == "es")
		{
			return Localize.SupportedLanguages.Spanish;
		}
		if (id == "de")
		{
			return Localize.SupportedLanguages.German;
		}
		if (id == "pt")
		{
			return Localize.SupportedLanguages.Portuguese;
		}
		if (id == "ar")
		{
			return Localize.SupportedLanguages.Arabic;
		}
		if (id == "zh")
		{
			return Localize.SupportedLanguages.Chinese;
		}
		if (id == "cs")
		{
			return Localize.SupportedLanguages.Czech;
		}
		if (id == "nl")
		{
			return Localize.SupportedLanguages.Dutch;
		}
		if (id == "el")
		{
			return Localize.SupportedLanguages.Greek;
		}
		if (id == "he")
		{
			return Localize.SupportedLanguages.Hebrew;
		}
		if (id == "it")
		{
			return Localize.SupportedLanguages.Italian;
		}
		if (id == "ja")
		{
			return Localize.SupportedLanguages.Japanese;
		}
		if (id == "ko")
		{
			return Localize.SupportedLanguages.Korean;
		}
		if (id == "pl")
		{
			return Localize.SupportedLanguages.Polish;
		}
		if (id == "sv")
		{
			return Localize.SupportedLanguages.Swedish;
		}
		return Localize.SupportedLanguages.English;
	}

	/// <summary>
	/// Undefined and Done give "iv", the code this class treats as no language at all.
	/// </summary>
	public string LanguageToLanguageCode(Localize.SupportedLanguages lang)
	{
		if (lang == Localize.SupportedLanguages.English)
		{
			return "en";
		}
		if (lang == Localize.SupportedLanguages.French)
		{
			return "fr";
		}
		if (lang == Localize.SupportedLanguages.Spanish)
		{
			return "es";
		}
		if (lang == Localize.SupportedLanguages.German)
		{
			return "de";
		}
		if (lang == Localize.SupportedLanguages.Portuguese)
		{
			return "pt";
		}
		if (lang == Localize.SupportedLanguages.Arabic)
		{
			return "ar";
		}
		if (lang == Localize.SupportedLanguages.Chinese)
		{
			return "zh";
		}
		if (lang == Localize.SupportedLanguages.Czech)
		{
			return "cs";
		}
		if (lang == Localize.SupportedLanguages.Dutch)
		{
			return "nl";
		}
		if (lang == Localize.SupportedLanguages.Greek)
		{
			return "el";
		}
		if (lang == Localize.SupportedLanguages.Hebrew)
		{
			return "he";
		}
		if (lang == Localize.SupportedLanguages.Italian)
		{
			return "it";
		}
		if (lang == Localize.SupportedLanguages.Japanese)
		{
			return "ja";
		}
		if (lang == Localize.SupportedLanguages.Korean)
		{
			return "ko";
		}
		if (lang == Localize.SupportedLanguages.Polish)
		{
			return "pl";
		}
		if (lang == Localize.SupportedLanguages.Swedish)
		{
			return "sv";
		}
		return "iv";
	}

	public string SystemLanguageID()
	{
		if (Application.isEditor)
		{
			return "en";
		}
		// Only the low byte of the UI language id is kept, so regional variants of one language
		// map to the same code. Off Windows the native call throws: no system language ("iv").
		int num;
		try { num = (int)Localize.GetUserDefaultUILanguage(); }
		catch (Exception) { return "iv"; }
		num &= 255;
		// Example: a UI language id whose low byte is 12 yields "fr". Some codes returned here,
		// such as da, ru and th, have no enum value and later map to English.
		switch (num)
		{
		case 1:
			return "ar";
		case 4:
			return "zh";
		case 5:
			return "cs";
		case 6:
			return "da";
		case 7:
			return "de";
		case 8:
			return "el";
		case 9:
			return "en";
		case 10:
			return "es";
		case 12:
			return "fr";
		case 13:
			return "he";
		case 16:
			return "it";
		case 17:
			return "ja";
		case 18:
			return "ko";
		case 19:
			return "nl";
		case 21:
			return "pl";
		case 22:
			return "pt";
		case 23:
			return "rm";
		case 25:
			return "ru";
		case 29:
			return "sv";
		case 30:
			return "th";
		case 31:
			return "tr";
		case 34:
			return "uk";
		case 42:
			return "vi";
		}
		return "iv";
	}

	public Localize.SupportedLanguages GetSystemLanguage()
	{
		string text = "iv";
		text = this.SystemLanguageID();
		// Example: a saved "de" wins over a system "fr". With no saved value the system code is
		// the default. A saved "iv" also falls through to the system code, and if that too is "iv"
		// the result is English.
		string @string = PlayerPrefs.GetString(Localize.c_Language, text);
		if (@string != "iv")
		{
			text = @string;
		}
		if (text == "iv")
		{
			text = "en";
		}
		return this.LanguageCodeToLanguage(text);
	}

	private Database GetLanguageDatabase(Localize.SupportedLanguages lang)
	{
		// A cached table for the enum index is returned at once; only a null slot triggers a load,
		// so failed loads are retried on the next call.
		int num = (int)lang;
		if (this.langDB[num] != null)
		{
			return this.langDB[num];
		}
		string text = "Languages_" + this.LanguageToLanguageCode(lang);
		string text2 = null;
		try
		{
			// Text is first read from Languages_<code>.txt in the data folder; any failure leaves
			// it null and is ignored.
			StreamReader streamReader = new StreamReader(Application.dataPath + "/" + text + ".txt");
			text2 = streamReader.ReadToEnd();
			streamReader.Close();
		}
		catch
		{
		}
		// When a LanguageTest resource exists, its text replaces whatever was read, for every
		// language.
		this.debugLanguageDatabase = Resources.Load("LanguageTest") as TextAsset;
		if (this.debugLanguageDatabase)
		{
			text2 = this.debugLanguageDatabase.text;
		}
		// The prebuilt table is tried only when no text was found; its sub-table is returned
		// directly, neither cached nor merged with the stock strings.
		if ((text2 == null || text2.Length == 0) && this.prebuiltDB != null)
		{
			Database prebuiltSubDB = this.prebuiltDB.GetSubDB(this.LanguageToLanguageCode(lang), false);
			if (prebuiltSubDB != null)
			{
				Utils.Log("Returning localization database from the compiled language DB", new object[0]);
				return prebuiltSubDB;
			}
		}
		if (text2 == null || text2.Length == 0)
		{
			TextAsset textAsset = Resources.Load(text) as TextAsset;
			if (textAsset != null)
			{
				text2 = textAsset.text;
			}
		}
		if (text2 == null)
		{
			Utils.LogError("Unable to locate resources ", new object[0]);
		}
		Database database = new Database();
		// A failed load returns null without caching anything.
		if (database != null && !DatabaseLoader.LoadDatabase(database, text2))
		{
			Utils.LogError("Unable to load database", new object[0]);
			return null;
		}
		// The stock strings from StockLocalization are merged with the loaded data before the
		// language's sub-table is taken from it.
		DatabaseLoader.MergeDatabase(StockLocalization.DB, database);
		// The sub-table is keyed by the two-letter code; if it is missing, the slot stays null.
		this.langDB[num] = database.GetSubDB(this.LanguageToLanguageCode(lang), false);
		if (this.langDB[num] == null)
		{
			Utils.LogError("Unable to find subDB: " + this.LanguageToLanguageCode(lang), new object[0]);
		}
		return this.langDB[num];
	}

	public Localize.SupportedLanguages CurrentLanguage
	{
		get
		{
			return this.currentLanguage;
		}
		set
		{
			// The requested code is stored before GetSystemLanguage reads it back, so assigning
			// Undefined stores "iv" and ends up at the system language.
			PlayerPrefs.SetString(Localize.c_Language, this.LanguageToLanguageCode(value));
			Localize.SupportedLanguages oldLanguage = this.currentLanguage;
			this.currentLanguage = this.GetSystemLanguage();
			Database languageDatabase = this.GetLanguageDatabase(this.currentLanguage);
			if (languageDatabase == null)
			{
				Utils.LogError(string.Concat(new object[]
				{
					"Unable to find the requested language: ",
					this.currentLanguage,
					" Restoring to old language"
				}), new object[0]);
				// On a failed load the previous language is written back and re-resolved, and
				// its table is taken.
				PlayerPrefs.SetString(Localize.c_Language, this.LanguageToLanguageCode(oldLanguage));
				this.currentLanguage = this.GetSystemLanguage();
				languageDatabase = this.GetLanguageDatabase(this.currentLanguage);
			}
			if (languageDatabase != null)
			{
				this.currentDB = languageDatabase;
				// FontMapper is told only after currentDB points at the new table.
				if (FontMapper.Instance != null)
				{
					FontMapper.Instance.ChangeSystemLanguage();
				}
				this.thousandsSeparator = new DatabaseString(this.currentDB, "thousands", ",");
			}
		}
	}

	public static string[] GetTextKeys()
	{
		Database currentDB = Localize.Instance.currentDB;
		// Keys are listed from the root table of the current language; the values read alongside
		// them are discarded.
		int numStringEntries = currentDB.NumStringEntries;
		string[] array = new string[numStringEntries];
		for (int i = 0; i < numStringEntries; i++)
		{
			string text = string.Empty;
			currentDB.EnumStringEntries(i, out array[i], out text);
		}
		return array;
	}

	public static string GetFormattedString(string name, string context)
	{
		// Returns null only when GetString does; otherwise the text goes through the shared
		// StringFormatter.
		string @string = Localize.GetString(name, context);
		if (@string == null)
		{
			return null;
		}
		return StringFormatter.Instance.FormatString(@string);
	}

	public static string GetCustomFormattedString(string name, string context, StringFormatter.ParseString parser)
	{
		string @string = Localize.GetString(name, context);
		if (@string == null)
		{
			return null;
		}
		return StringFormatter.Instance.FormatString(@string, parser);
	}

	public static string GetString(string name, string context = null)
	{
		Database currentDB = Localize.Instance.currentDB;
		if (context != null)
		{
			// A context sub-table answers only when it holds the key; otherwise the root table
			// answers, with an empty string as the default.
			Database subDB = currentDB.GetSubDB(context, false);
			if (subDB != null && subDB.HasString(name))
			{
				return subDB.GetStringValue(name, string.Empty);
			}
		}
		return currentDB.GetStringValue(name, string.Empty);
	}

	public static bool HasString(string name, string context = null)
	{
		Database currentDB = Localize.Instance.currentDB;
		if (context != null)
		{
			// Unlike GetString, an existing context sub-table decides alone: a key present only in
			// the root reports false here.
			Database subDB = currentDB.GetSubDB(context, false);
			if (subDB != null)
			{
				return subDB.HasString(name);
			}
		}
		return currentDB.HasString(name);
	}

	public static int GetIntValue(string name, string context, int defValue)
	{
		Database currentDB = Localize.Instance.currentDB;
		if (context != null)
		{
			// Same context-then-root order as GetString, with defValue as the fallback; the float
			// and bool getters below follow it too.
			Database subDB = currentDB.GetSubDB(context, false);
			if (subDB != null && subDB.HasInt(name))
			{
				return subDB.GetIntValue(name, defValue);
			}
		}
		return Localize.Instance.currentDB.GetIntValue(name, defValue);
	}

	public static string FormatInt(int value)
	{
		// Formats with the separator of the current table, which is "," when that table has no
		// "thousands" entry.
		return Utils.FormatValue(value, Localize.Instance.thousandsSeparator.Value);
	}

	public static float GetFloatValue(string name, string context, float defValue)
	{
		Database currentDB = Localize.Instance.currentDB;
		if (context != null)
		{
			Database subDB = currentDB.GetSubDB(context, false);
			if (subDB != null && subDB.HasFloat(name))
			{
				return subDB.GetFloatValue(name, defValue);
			}
		}
		return Localize.Instance.currentDB.GetFloatValue(name, defValue);
	}

	public static bool GetBoolValue(string name, string context, bool defValue)
	{
		Database currentDB = Localize.Instance.currentDB;
		if (context != null)
		{
			Database subDB = currentDB.GetSubDB(context, false);
			if (subDB != null && subDB.HasBool(name))
			{
				return subDB.GetBoolValue(name, defValue);
			}
		}
		return Localize.Instance.currentDB.GetBoolValue(name, defValue);
	}

	public void LocalizeTransforms(GameObject obj, string textID, string contextID)
	{
		// Layout overrides live in a sub-table named by textID, narrowed by contextID when that
		// nested sub-table exists.
		Database database = this.currentDB.GetSubDB(textID, false);
		if (database != null && contextID != null)
		{
			Database subDB = database.GetSubDB(contextID, false);
			if (subDB != null)
			{
				database = subDB;
			}
		}
		if (database != null)
		{
			// ScaleX and ScaleY multiply the current scale, and z is unchanged. Example: a local x
			// scale of 2 with ScaleX 1.2 becomes 2.4.
			Vector3 one = Vector3.one;
			one.x = database.GetFloatValue("ScaleX", one.x);
			one.y = database.GetFloatValue("ScaleY", one.y);
			Vector3 localScale = obj.transform.localScale;
			localScale.x *= one.x;
			localScale.y *= one.y;
			localScale.z *= one.z;
			obj.transform.localScale = localScale;
			one = obj.transform.localPosition;
			// X and Y, when present, replace the local position outright; missing keys keep the
			// current value.
			one.x = database.GetFloatValue("X", one.x);
			one.y = database.GetFloatValue("Y", one.y);
			obj.transform.localPosition = one;
			// Offsets are added in world space, because they go to position rather than
			// localPosition.
			one.x = database.GetFloatValue("OffsetX", 0f);
			one.y = database.GetFloatValue("OffsetY", 0f);
			one.z = database.GetFloatValue("OffsetZ", 0f);
			obj.transform.position += one;
		}
	}

	public void CallOnUpdate()
	{
		// Clearing the cache and re-assigning the language reloads it from its sources. Setting
		// lastLanguage to Done then forces the block below to run and raise the event, even though
		// the language is unchanged.
		if (this.forceDBReload)
		{
			this.langDB = new Database[17];
			this.CurrentLanguage = this.currentLanguage;
			this.forceDBReload = false;
			this.lastLanguage = Localize.SupportedLanguages.Done;
		}
		if (this.lastLanguage != this.currentLanguage)
		{
			// An outside write to the public currentLanguage is applied here through the setter,
			// which stores and loads it; lastLanguage then records it, so the event fires once per
			// change.
			this.CurrentLanguage = this.currentLanguage;
			this.lastLanguage = this.currentLanguage;
			if (this.eventLanguageChange != null)
			{
				this.eventLanguageChange(this.currentLanguage);
			}
		}
	}
}
