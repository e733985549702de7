/*
 * Shows mt.money and redraws it only when the value changes. It also offers a reward button,
 * hidden at start when Chartboost has no rewarded video; tapping the button asks ads to play one.
 */
using UnityEngine;
using ChartboostSDK;

public class money_panel : MonoBehaviour {

	public int old_money;

	public TextMesh text;

	public GameObject rewardButton;

	void Start () {
		// Trim removes the literal spaces left in front of short amounts, so 1500 shows as 1 500.
		// Zero yields an empty string, which is why 0 is set by hand.
		text.text = mt.money.ToString("# ### ###").Trim();

		if (mt.money == 0)
		{
			text.text = "0";
		}

		Chartboost.cacheRewardedVideo(CBLocation.Default);
		
		if (!Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			rewardButton.SetActive(false);
		}
	}

	void Update () {
		// old_money starts at 0, so a zero balance is never redrawn here and keeps the text set in
		// Start.
		if (old_money != mt.money)
		{
			old_money = mt.money;
			text.text = mt.money.ToString("# ### ###").Trim();
			
			if (mt.money == 0)
			{
				text.text = "0";
			}
		}

		if (Input.GetMouseButtonDown(0) && !mt.clickLock)
		{
			RaycastHit2D cast = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			
			if (cast.collider != null)
			{
				if (cast.collider.gameObject == rewardButton)
				{
					rewardButton.GetComponent<Animator>().SetTrigger("push");
					ads.ShowRewardVideo();
				}
			}
		}
	}
}
