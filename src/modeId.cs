/// <summary>
/// Play modes as AppDelegate.modeID holds them; the story mode is 1 (Model.PLAYINGMODE_STORY).
/// </summary>
public enum modeId {
	stage = 1,
	free = 2,
	talk = 3,
	timeattack = 4,
}
