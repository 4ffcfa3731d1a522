/*
 * Maps progress on the tutorial world-map path to a trailer stage and reports whether a trailer
 * should still be shown. State is recomputed from WorldMapDataManager on every read. A read with
 * progress outside 0 to 12 latches a static flag that keeps IsTrailerAvailable false from then on.
 */
using UnityEngine;

public class TrailerManager
{
	public enum TRAILER_STATE
	{
		NONE = -1,
		FIRST_TRAILER,
		SECOND_TRAILER,
		THIRD_TRAILER,
		FOURTH_TRAILER,
		FIFTH_TRAILER,
		SIXTH_TRAILER,
		SEVENTH_TRAILER,
		EIGHTH_TRAILER,
		NINTH_TRAILER,
		TENTH_TRAILER,
		DONE
	}

	private static bool IsTrailerDone = false;

	public static TrailerManager.TRAILER_STATE State
	{
		get
		{
			int progress = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);
			switch (progress)
			{
			case 0:
			case 1:
				return TrailerManager.TRAILER_STATE.FIRST_TRAILER;
			case 2:
				return TrailerManager.TRAILER_STATE.SECOND_TRAILER;
			case 3:
				return TrailerManager.TRAILER_STATE.THIRD_TRAILER;
			case 4:
				return TrailerManager.TRAILER_STATE.FOURTH_TRAILER;
			case 5:
				return TrailerManager.TRAILER_STATE.FIFTH_TRAILER;
			case 6:
			case 7:
				return TrailerManager.TRAILER_STATE.SIXTH_TRAILER;
			case 8:
				// At progress 8 the remaining CM gacha count decides the stage: 2 left gives
				// SIXTH_TRAILER, while 0 or less gives SEVENTH_TRAILER.
				return (masterDataManager.Instance.remainingCmGachaCnt <= 0) ? TrailerManager.TRAILER_STATE.SEVENTH_TRAILER : TrailerManager.TRAILER_STATE.SIXTH_TRAILER;
			case 9:
				return TrailerManager.TRAILER_STATE.EIGHTH_TRAILER;
			case 10:
				return TrailerManager.TRAILER_STATE.NINTH_TRAILER;
			case 11:
				return TrailerManager.TRAILER_STATE.TENTH_TRAILER;
			case 12:
				return TrailerManager.TRAILER_STATE.TENTH_TRAILER;
			}
			// Progress 13 or -1, for example, lands here. The flag is only ever set, never
			// cleared.
			TrailerManager.IsTrailerDone = true;
			return TrailerManager.TRAILER_STATE.DONE;
		}
	}

	public static bool IsTrailerAvailable
	{
		get
		{
			return !TrailerManager.IsTrailerDone && TrailerManager.State != TrailerManager.TRAILER_STATE.NONE && TrailerManager.State != TrailerManager.TRAILER_STATE.DONE;
		}
	}
}
