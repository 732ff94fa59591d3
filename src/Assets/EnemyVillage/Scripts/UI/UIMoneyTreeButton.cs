/*
 * While active, shows the current daily job's remaining time and opens UIMoneyTree on click; it
 * deactivates itself once the timer runs out.
 */
using System.Collections;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMoneyTreeButton : Button
{
	public Text TextTime;

	public bool Active
	{
		set
		{
			gameObject.SetActive(value);

			if(value)
			{
				// Starts only after SetActive(true), since Unity can't start coroutines on an
				// inactive object.
				StartCoroutine(ResetTime());
				onClick.RemoveAllListeners();
				onClick.AddListener(()=>
					{
						GUIManager.Instanse.OpenWindow<UIMoneyTree>();
					});
			}
			else
				onClick.RemoveAllListeners();
		}

	}

	private IEnumerator ResetTime()
	{
		EntityJob job = EntityDaily.Current.CurrentJob;
		while (job != null && job.Timer > 0) {
			TextTime.text = Clocks.SecToTime (job.Timer);
			yield return new WaitForSeconds (1);
		}
		Active = false;
	}
}
