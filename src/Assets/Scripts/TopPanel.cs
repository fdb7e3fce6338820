/*
 * Shows the level, score and lives in the top HUD bar and keeps them current by listening to
 * notification center events. Awake decides once whether the lives group is hidden. Start scales
 * the canvas, fills every text from the level, score and life managers, then subscribes to four
 * change events, and OnDestroy drops those subscriptions. Each posted event re-reads its manager
 * and does not use the event arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using System.Collections;

public class TopPanel : MonoBehaviour, INotificationObserver
{
	public Text livesText;
	public Text infiniteLivesText;
	public Text levelText;
	public Text scoreText;
	public GameObject lifeGroup;
	
	bool hideLives;
	
	public TopPanel()
	{
		
	}
	
	private void Awake()
	{
		// Awake runs before Start, so hideLives is already set at the first refreshLivesText call,
		// and that method then leaves the hidden group untouched.
		if (!shouldShowLives())
		{
			hideLives = true;
			lifeGroup.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if (ScreenUtil.isRetina3x())
		{
			CanvasScaler scaler = gameObject.GetComponent<CanvasScaler>();
			scaler.scaleFactor = ScreenUtil.getScaleFactor();
		}
		
		refreshLivesText();
		refreshLevelText();
		refreshScoreText();
		NotificationCenter.getInstance().subscribe(NotificationCenter.LEVEL_CHANGED, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.SCORE_CHANGED, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.LIVES_CHANGED, this);
		NotificationCenter.getInstance().subscribe(NotificationCenter.INFINITE_LIVES_CHANGED, this);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnDestroy()
	{
		NotificationCenter.getInstance().unsubscribeAll(this);
	}
	
	/// <summary>
	/// The args dictionary is ignored. Both lives events lead to the same refresh because that
	/// method itself chooses between the infinite and the counted display.
	/// </summary>
	public void notificationPosted(string name, IDictionary args)
	{
		if (name.Equals(NotificationCenter.LEVEL_CHANGED))
		{
			refreshLevelText();
		}
		else if (name.Equals(NotificationCenter.SCORE_CHANGED))
		{
			refreshScoreText();
		}
		else if (name.Equals(NotificationCenter.LIVES_CHANGED))
		{
			refreshLivesText();
		}
		else if (name.Equals(NotificationCenter.INFINITE_LIVES_CHANGED))
		{
			refreshLivesText();
		}
	}
	
	private bool shouldShowLives()
	{
		return PlatformUtil.alwaysInfiniteLives() == false;
	}
	
	private void refreshScoreText()
	{
		if (scoreText != null)
		{
			scoreText.text = string.Empty + ScoreManager.getInstance().score;
		}
	}
	
	private void refreshLivesText()
	{
		if (livesText != null && hideLives == false)
		{
			// Only one of the two lives texts is active at a time, and the count is written only
			// when lives are finite.
			if (LifeManager.getInstance().infiniteLivesOn)
			{
				infiniteLivesText.gameObject.SetActive(true);
				livesText.gameObject.SetActive(false);
			}
			else
			{
				infiniteLivesText.gameObject.SetActive(false);
				livesText.gameObject.SetActive(true);
				livesText.text = LifeManager.getInstance().getLivesDisplay();
			}
		}
	}
	
	private void refreshLevelText()
	{
		if (levelText != null)
		{
			levelText.text = LevelManager.getInstance().getStageAndLevelString();
		}
	}
	
	public void pauseClicked()
	{
		Pauser.getInstance().pauseGame();
	}
}
