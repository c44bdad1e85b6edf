using UnityEngine;
using StandIns;

/// <summary>
/// Banner and game-over interstitials over the ad network. mAvaliate decides at each game over
/// whether an interstitial is asked for: never once no-ads is bought, else every
/// cINTERSTITIAL_EVERY games played. The network reports the close while the game manager is still
/// switching to Idle, so the results are shown on the next Update.
/// </summary>
public class clAdManager : MonoBehaviour {
	private const int	cINTERSTITIAL_EVERY = 3;

	public struct stRequest
	{
		public bool pInterstitial;
	}

	public stRequest	pRequest;

	private bool		pInterstitialClosed;

	public void mAvaliate()
	{
		pRequest.pInterstitial = !clGameRefs.pProfileManager.mGetNoAds() && clGameRefs.pProfileManager.mStatGetGamesPlayed() % cINTERSTITIAL_EVERY == 0;
	}

	public bool mIsInterstitialLoaded()
	{
		return AdNetwork.IsInterstitialLoaded();
	}

	public void mShowInterstitial()
	{
		AdNetwork.ShowInterstitial( mInterstitialClosed );
	}

	public void mShowBanner()
	{
		if ( !clGameRefs.pProfileManager.mGetNoAds() )
		{
			AdNetwork.ShowBanner();
		}
	}

	private void mInterstitialClosed()
	{
		pInterstitialClosed = true;
	}

	void Update()
	{
		if ( pInterstitialClosed )
		{
			pInterstitialClosed = false;
			clGameRefs.pGameManager.mShowGameResults();
		}
	}
}
