// The menu's social pieces: the friends dialog that the friends button (OpenSocialDialog) opens.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The friends dialog: the FriendList shows, four to a page, the social user's friends who have the game, highest
    /// lifetime score first (cloning its template FriendButton into its row; blank buttons invite), with the previous
    /// and next page buttons and the invite button. The list reads the friends once, when it starts, so it needs the
    /// log-in (RequiresSocial): before it the dialog opens without it.
    /// </summary>
    static GameObject FriendsDialogPrefab()
    {
        GameObject dialog = NewDialog("FriendsDialog", "socialnetworking");
        GameObject panel = Make("Friends", dialog);
        RequiresSocial gate = panel.AddComponent<RequiresSocial>();
        gate.requiresLogin = true;
        gate.requiresFacebook = true;
        FriendList list = panel.AddComponent<FriendList>();
        list.align = Make("FriendRow", panel, typeof(AutoAlign)).GetComponent<AutoAlign>();
        list.align.transform.localPosition = new Vector3(0f, 0.5f, -0.5f);

        GameObject template = MakeDrawn("FriendButton", list.align.gameObject, typeof(BoxCollider));
        template.GetComponent<MeshFilter>().sharedMesh = Quad(2f, 1.5f);
        template.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 0.2f);
        FriendButton friend = template.AddComponent<FriendButton>();
        friend.name = MakeDrawn("Name", template, typeof(CCText)).GetComponent<CCText>();
        friend.score = MakeDrawn("Score", template, typeof(CCText)).GetComponent<CCText>();
        friend.image = MakeDrawn("Picture", template);
        friend.maleImage = new Material(Shader.Find("Diffuse")) { name = "Male" };
        friend.femaleImage = new Material(Shader.Find("Diffuse")) { name = "Female" };
        list.friendButtonPrefab = template;

        MakeButton<MainMenuPushButton>("PreviousFriends", panel, -6f, 0.5f, "previous").buttonAction = MainMenuPushButton.ButtonAction.ScrollUsersLeft;
        MakeButton<MainMenuPushButton>("NextFriends", panel, 6f, 0.5f, "next").buttonAction = MainMenuPushButton.ButtonAction.ScrollUsersRight;
        MainMenuPushButton invite = MakeButton<MainMenuPushButton>("Invite", panel, -2f, -1.5f, "tellafriend");
        invite.buttonAction = MainMenuPushButton.ButtonAction.InviteFriends;
        MakeButton<CloseDialogButton>("FriendsClose", dialog, 2f, -1.5f, "back");
        return dialog;
    }
}
