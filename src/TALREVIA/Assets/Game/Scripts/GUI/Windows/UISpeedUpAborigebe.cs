/*
 * Counts down while the trader is unavailable and offers to skip the wait for gems. UpdateTimer
 * updates the remaining time and the price from GamePricing.SpeedUpPrice every frame. It closes
 * the window once Trader.Current.IsAvailable. The button works out the price again at click time
 * and pays through Payment.Pay, with Trader.Current.SpeedUp as the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using System;

public class UISpeedUpAborigebe : WindowBase
{
	public  Text TitleText;
	public  Text TimerText;
	public  Text PriceText;
	public  Button SpeedUpButton;
	public	Image ProgressBar;
	
	private System.Collections.IEnumerator UpdateTimer()
	{
		while (!Trader.Current.IsAvailable)
		{
			// Rounds up: 12.3 s left counts as 13.
			int sec = Mathf.CeilToInt((float)(Trader.Current.NextAvailable - DateTime.Now).TotalSeconds);
			int gemPrice = GamePricing.SpeedUpPrice(sec);
			PriceText.text = gemPrice.ToString();
			TimerText.text = Clocks.SecToTime(sec);
			yield return null;
		}
		Close();
	}

	public override void ShowShadow()
	{
		WindowBackground.ShowTransparent( this );
	}

	public override void Open()
	{
		
		// Opens only while NextAvailable has not passed; otherwise it shows a floating wait
		// message.
		bool isTime = Trader.Current.NextAvailable >= DateTime.Now;
		if (isTime)
			base.Open();
		else
			SoaringText.instance.Init( Language.Get("tuzeme_wait") );
	}
	public override void OnShow()
	{
		StartCoroutine(UpdateTimer());
		TitleText.gameObject.SetActive(true);
		TitleText.text = Language.Get("aborigen_title");
		ProgressBar.fillAmount = 1f;
		SpeedUpButton.onClick.AddListener(() => {
			// Worked out again at click time so the price matches the seconds left at that moment.
			int remTime = Mathf.CeilToInt((float)(Trader.Current.NextAvailable - DateTime.Now).TotalSeconds);
			var price = new Item( Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice( remTime ) );
			Payment.Pay( price, StatisticTag.AborigenTimeSpeedUp, Trader.Current.SpeedUp, gameObject: Trader.Current.gameObject );
			Close();
		});
	}
	public override void OnHide()
	{
		// The click handler is an anonymous lambda, so it is removed with RemoveAllListeners.
		SpeedUpButton.onClick.RemoveAllListeners();
	}

}
