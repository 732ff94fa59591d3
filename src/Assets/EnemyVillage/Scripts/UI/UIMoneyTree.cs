/*
 * Shows the countdown of the current daily entity job, refreshing the time text once a second and
 * closing when the timer reaches zero or there is no job.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Players;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIMoneyTree : WindowBase
{
	public Button closeButton;
	public Text textTime;
	public Text textRewards;

	public Animator mob;

	public override void OnShow()
	{
		if (EntityDaily.Current.CurrentJob != null) 
		{
			StartCoroutine (ResetTime ());
		}
		else {
			Close ();
		}
		// Added on every show and removed in OnHide, so listeners don't stack across openings.
		closeButton.onClick.AddListener (Close);
		textRewards.text = 10.ToString();
		base.OnShow ();
	}

	public override void OnHide()
	{
		closeButton.onClick.RemoveAllListeners ();
		base.OnHide ();
	}

	private IEnumerator ResetTime()
	{
		EntityJob job = EntityDaily.Current.CurrentJob;
		while (job != null && job.Timer > 0) {
			textTime.text = Clocks.SecToTime (job.Timer);
			yield return new WaitForSeconds (1);
		}
		Close ();
	}
}
