/// <summary>
/// Names of the windows that the friend invitation opens (each the name of its window class).
/// </summary>
public static class FormList
{
	public const string ModalWebWindowName = "ModalWebWindow";
	public const string ModalLineConfirmFriend = "ModalLineConfirm";
	public const string PopupFBOption = "FBOptionsDialog";
	public const string PopupInviteCodeInputName = "ModalInviteCodeInput";
	public const string PopupInviteHelpName = "InviteHelpDialog";
	public const string PopupInviteListName = "FriendInviteDialogConfirm";
	public const string TutorialOverlayName = "TutorialOverlay";
}
