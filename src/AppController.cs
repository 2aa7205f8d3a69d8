/// <summary>
/// Static flags shared across scenes: the main-menu ad has been asked for, coins were offered in the
/// store, and whether a dialogue blocks the rate link.
/// </summary>
public class AppController {

	public static bool chartBoostMainMenu = false;
	public static int inAppCoinsAdded = 0;
	public static bool isDialogue = false;
}
