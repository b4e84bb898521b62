/// <summary>
/// Posts the current level's achievements to a social network when pressed. All enumerated titles
/// are gathered, and nothing is posted if none exist. With more than one, a single summary post is
/// sent using fixed text and the default image. With exactly one, the post uses its description,
/// the player's name followed by its localized postName if one exists (otherwise " unlocked " plus
/// the title), and its imageURL when that is non-null. After posting, the button is deactivated
/// before the base action runs; InitializeButtonState only defers to the base.
/// </summary>
public class PostAchievementButton : PushButton
{
    public override void DoButtonAction()
    {
        string title = string.Empty;
        int count = 0;
        SelviroAchievementItem achievement = null;
        
        // Localized titles are joined with commas, e.g. "A,B". achievement ends up holding the last
        // one enumerated.
        LevelState.Instance.EnumAchievements(delegate(SelviroAchievementItem i)
        {
            if (count > 0)
            {
                title += ",";
            }
            achievement = i;
            title += Localize.GetString(i.Title);
            count++;
        });


        if (count == 0 || achievement == null)
        {
            return;
        }

        string picture = "https://www.studio.example/GamesPages/images/icon2_512.png";

        if (achievement.imageURL != null)
        {
            picture = achievement.imageURL;
        }

        if (count > 1)
        {

            SocialNetworking.Instance.PostAchievement(title, SocialNetworking.Instance.Player.name + " completed a number of achievements in Fish vs. Crabs.", 
                                                      "https://www.studio.example/GamesPages/images/icon2_512.png", 
                                                      "https://social.example/fishvscrabs/");
        }
        else
        {
            string postStr = " unlocked " + title;
            if (Localize.HasString(achievement.postName))
            {
                postStr = Localize.GetString(achievement.postName);
            }

            SocialNetworking.Instance.PostAchievement(Localize.GetString(achievement.Description), SocialNetworking.Instance.Player.name + postStr, 
                                                      picture, 
                                                      "https://social.example/fishvscrabs/");
        }
        IsActive = false;
        base.DoButtonAction();
    }

    public override void InitializeButtonState()
    {
        base.InitializeButtonState();
    }
}
