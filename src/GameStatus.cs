/// <summary>
/// Session flags and counters shared by the scripts. Init puts every one back to its launch value.
/// </summary>
public static class GameStatus
{
	public static bool isPause, isFail, isTimeUp, isRevive, isHomeShowing, isMenuShowing, isMenuCallHome, isIntroShowing, isSharePhotoShowing;
	public static bool canRotate, canTiming, canJudge, canRevive, canSkipIntro, canSkipTip, canShowWorm, canEndWormAnimation, activeTipTimer;
	public static bool canShot, canShare, canShowCoinEnterAnimation;
	public static int nowKnifeLeft, nowKnifePoked, nowTipOrder, nowBgColorOrder;
	public static float nowShotTime;
	public static string videoRewardType;

	// Knife frames come three colours a set, numbered as the store numbers them.
	public static int nowKnifeType { get { return TechMgr.Datastore.GameDb.nowKnifeOrder / 3; } }
	public static int nowKnifeColor { get { return TechMgr.Datastore.GameDb.nowKnifeOrder % 3; } }

	static GameStatus() { Init(); }

	public static void Init()
	{
		isPause = isFail = isTimeUp = isRevive = isHomeShowing = isMenuShowing = isMenuCallHome = isIntroShowing = isSharePhotoShowing = false;
		canRotate = canTiming = canJudge = canRevive = canSkipIntro = canSkipTip = canShowWorm = canEndWormAnimation = activeTipTimer = false;
		canShot = canShare = canShowCoinEnterAnimation = true;
		nowKnifeLeft = nowKnifePoked = nowTipOrder = nowBgColorOrder = 0;
		nowShotTime = 0.2f;
		videoRewardType = string.Empty;
	}
}
