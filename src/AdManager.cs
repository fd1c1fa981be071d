/*
 * No ad is shown here: the interstitial call restarts the game and the rewarded call continues it,
 * through a GameManager looked up by tag.
 */
using ColorfulBalls;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    private GameManager gameManager;

    void Start()
    {
        GetGameManager();
    }

    public void PlayInterstitialAd()
    {
        GetGameManager();
        gameManager.RestartAndPlay();
    }

    public void PlayRewardedVideoAd()
    {
        GetGameManager();
        gameManager.ContinueGame();
    }

    void GetGameManager()
    {
        // Each public call repeats the lookup, so it still works if it runs before Start; after
        // that the cached reference is reused.
        if (gameManager == null)
        {
            gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        }
    }
}
