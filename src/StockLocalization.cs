/*
 * Builds a small fallback string table on the first access to DB, and Localize merges it with each
 * language table it loads from text. Only the "en" sub-table gets entries: common menu, purchase,
 * score, difficulty and settings labels, plus number-formatting symbols. The other sub-tables are
 * created with no entries.
 */
using System;

internal class StockLocalization
{
	/// <summary>
	/// A single lazily created instance; its db is shared by every caller of DB.
	/// </summary>
	private static StockLocalization inst;

	private Database db = new Database();

	public static Database DB
	{
		get
		{
			// Construction on first access fills the table once; later reads return the same
			// Database object.
			if (StockLocalization.inst == null)
			{
				StockLocalization.inst = new StockLocalization();
			}
			return StockLocalization.inst.db;
		}
	}

	/// <summary>
	/// Every key is lower case and maps to its English display text.
	/// </summary>
	public StockLocalization()
	{
		// All entries below go into the "en" sub-table, which Localize takes from a merged table
		// under the same two-letter code.
		Database subDB = this.db.CreateSubDB("en");
		subDB.AddStringEntry("play", "Play");
		subDB.AddStringEntry("options", "Options");
		subDB.AddStringEntry("exit", "Exit");
		subDB.AddStringEntry("quit", "Quit");
		subDB.AddStringEntry("continue", "Continue");
		subDB.AddStringEntry("mainmenu", "Main Menu");
		subDB.AddStringEntry("menu", "Menu");
		subDB.AddStringEntry("sound", "Sound");
		subDB.AddStringEntry("music", "Music");
		subDB.AddStringEntry("about", "About");
		subDB.AddStringEntry("tellafriend", "Tell a friend");
		// Purchase, unlock and rating messages follow; they are plain text with no format markers.
		subDB.AddStringEntry("checkpayment", "Payment cannot be performed. Please check you payment settings.");
		subDB.AddStringEntry("unlocktocontinue", "Unlock the full version to continue your journey!");
		subDB.AddStringEntry("version", "Version");
		subDB.AddStringEntry("alreadypurchased", "Already purchased");
		subDB.AddStringEntry("alreadypaid", "Already paid");
		subDB.AddStringEntry("extras", "Extras");
		subDB.AddStringEntry("later", "Later");
		subDB.AddStringEntry("achievements", "Achievements");
		subDB.AddStringEntry("support", "Support");
		subDB.AddStringEntry("privacy", "Privacy policy");
		subDB.AddStringEntry("terms", "Terms of use");
		subDB.AddStringEntry("ok", "OK");
		subDB.AddStringEntry("back", "Back");
		subDB.AddStringEntry("done", "Done");
		subDB.AddStringEntry("apply", "Apply");
		subDB.AddStringEntry("default", "Default");
		subDB.AddStringEntry("cancel", "Cancel");
		subDB.AddStringEntry("contents", "Contents");
		subDB.AddStringEntry("help", "Help");
		subDB.AddStringEntry("musicvolume", "Music volume");
		subDB.AddStringEntry("effectvolume", "Effects volume");
		subDB.AddStringEntry("ambientvolume", "Environment volume");
		subDB.AddStringEntry("normal", "Normal");
		subDB.AddStringEntry("reset", "Reset all");
		subDB.AddStringEntry("resetgame", "Reset game");
		subDB.AddStringEntry("yes", "Yes");
		subDB.AddStringEntry("no", "No");
		subDB.AddStringEntry("erasewarning", "This will erase all saved game data. Are you sure you want to continue?");
		subDB.AddStringEntry("gamedatalost", "All game data will be lost!");
		subDB.AddStringEntry("resetwarning", "Are you sure you want to reset your progress?");
		subDB.AddStringEntry("pleasewait", "Please wait...");
		subDB.AddStringEntry("buynow", "Buy now");
		subDB.AddStringEntry("unlocknow", "Unlock now");
		subDB.AddStringEntry("nointernet", "No Internet connection");
		subDB.AddStringEntry("score", "Score");
		subDB.AddStringEntry("purchasefailed", "Purchase failed");
		subDB.AddStringEntry("purchasecancelled", "Purchase cancelled");
		subDB.AddStringEntry("gamecenter", "Game Center");
		subDB.AddStringEntry("nothankyou", "No thank you");
		subDB.AddStringEntry("remindme", "Remind me later");
		subDB.AddStringEntry("ratenow", "Rate it now");
		subDB.AddStringEntry("authenticating", "Authenticating");
		subDB.AddStringEntry("restart", "Restart");
		subDB.AddStringEntry("restore", "Restore");
		subDB.AddStringEntry("restorepurchase", "Restore purchases");
		subDB.AddStringEntry("player", "Player");
		subDB.AddStringEntry("youwon", "You won!");
		subDB.AddStringEntry("youlost", "You lost!");
		subDB.AddStringEntry("englishonly", "English only");
		subDB.AddStringEntry("featureenglishonly", "This feature is only available in English.");
		subDB.AddStringEntry("availableenglish", "Available only in English");
		subDB.AddStringEntry("moreinfo", "More info");
		subDB.AddStringEntry("touchtocontinue", "Touch anywhere to continue");
		subDB.AddStringEntry("language", "Language");
		subDB.AddStringEntry("socialnetworking", "Social Networking");
		subDB.AddStringEntry("leaderboards", "Leaderboards");
		subDB.AddStringEntry("achievementsleaders", "Achievements & Leaderboards");
		subDB.AddStringEntry("fullscreen", "Fullscreen");
		subDB.AddStringEntry("beginner", "Beginner");
		subDB.AddStringEntry("easy", "Easy");
		subDB.AddStringEntry("medium", "Medium");
		subDB.AddStringEntry("hard", "Difficult");
		subDB.AddStringEntry("free", "Free");
		subDB.AddStringEntry("next", "Next");
		subDB.AddStringEntry("previous", "Previous");
		subDB.AddStringEntry("instructions", "Instructions");
		subDB.AddStringEntry("highscore", "High Score");
		subDB.AddStringEntry("bestscore", "Best Score");
		subDB.AddStringEntry("time", "Time");
		// Language names for a language menu; French, Spanish and German are given in their own
		// spelling, English and Portuguese in English.
		subDB.AddStringEntry("english", "English");
		subDB.AddStringEntry("french", "Français");
		subDB.AddStringEntry("spanish", "Español");
		subDB.AddStringEntry("portuguese", "Portuguese");
		subDB.AddStringEntry("german", "Deutsch");
		subDB.AddStringEntry("congratulations", "Congratulations");
		subDB.AddStringEntry("resolution", "Resolution");
		subDB.AddStringEntry("screenresolution", "Screen Resolution");
		subDB.AddStringEntry("tryagain", "Try Again");
		subDB.AddStringEntry("scores", "Scores");
		subDB.AddStringEntry("awesome", "Awesome");
		subDB.AddStringEntry("amazing", "Amazing");
		subDB.AddStringEntry("fantastic", "Fantastic");
		subDB.AddStringEntry("incredible", "Incredible");
		subDB.AddStringEntry("unbelievable", "Unbelievable");
		subDB.AddStringEntry("excellent", "Excellent");
		subDB.AddStringEntry("godmode", "God Mode");
		// The percent text holds a %percent% marker followed by a literal sign; percentsymbol
		// holds the sign alone.
		subDB.AddStringEntry("percent", "%percent%%");
		subDB.AddStringEntry("percentsymbol", "%");
		// These give the English number separators; Localize builds its thousands separator from
		// the "thousands" key, and also uses "," as its default.
		subDB.AddStringEntry("decimal", ".");
		subDB.AddStringEntry("thousands", ",");
		// These sub-tables are only created by name here; no strings are added to them.
		this.db.CreateSubDB("fr");
		this.db.CreateSubDB("it");
		this.db.CreateSubDB("es");
		this.db.CreateSubDB("sv");
		this.db.CreateSubDB("jp");
		this.db.CreateSubDB("kr");
		this.db.CreateSubDB("zh");
		this.db.CreateSubDB("de");
		this.db.CreateSubDB("nl");
		this.db.CreateSubDB("pt");
	}
}
