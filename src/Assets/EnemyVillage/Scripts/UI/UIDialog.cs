/*
 * Fills a dialog window with a title, text, optional portrait and one pooled button per
 * ButtonInfo; the static Show and ShowQueued overloads open the window through GUIManager and then
 * call Init on it. A pressed button clears the pending close actions, runs its own handler, then
 * closes, while OnHide runs whatever close actions are still pending.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIDialog : WindowBase
{
#region Settings
	public Text TitleText;
	public Text DialogText;

	public GroupLayoutPool Buttons;
	public Image NPCPortrait;

	[HideInInspector]
	public Sprite[] ButtonSprites;
#endregion

	private Action onClose;

	#region Init
	private void Init(string _title, string _dialog, params ButtonInfo[] _buttons)
	{
		// Passing the portrait's current sprite leaves it as it is, so this overload keeps the
		// last portrait shown.
		Init(_title, _dialog, NPCPortrait != null ? NPCPortrait.sprite : null, _buttons);
	}

	private void Init(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
	{
		TitleText.text = _title;
		DialogText.text = _dialog;

		if(Language.ReverseWrap)
			DialogText.ReWrap();

		if(NPCPortrait != null) NPCPortrait.sprite = _npcPortrait;

		Buttons.Clear();

		for(int i = 0; i < _buttons.Length; i++)
		{
			UIDialogButton btn = Buttons.getElement(i, true, true).GetComponent<UIDialogButton>();
			// info is declared inside the loop, so each lambda below captures its own button's
			// entry rather than the last one.
			ButtonInfo info = _buttons[i];

			if(info.CallOnClose && info.OnPressed != null)
				onClose += () => info.OnPressed.Invoke();

			// Pooled buttons keep listeners from earlier dialogs, so those are removed before
			// rewiring.
			btn.Button.onClick.RemoveAllListeners();
			// Runs before the handler and Close, so OnHide finds nothing pending: the pressed
			// button's action runs once and the other CallOnClose actions are dropped.
			btn.Button.onClick.AddListener(() => onClose = null);

			if(info.OnPressed != null)
				btn.Button.onClick.AddListener(info.OnPressed);

			btn.Button.onClick.AddListener(Close);

			// Indexed by enum value (Default 0, Blue 1, Red 2), so ButtonSprites needs an entry
			// for each type used.
			btn.Image.sprite = ButtonSprites[(byte)info.Type];

			btn.Text.text = info.Text;
		}
	}
	#endregion

	#region Static

	public static void Show(string _title, string _dialog, params ButtonInfo[] _buttons)
	{
		GUIManager.Instanse.OpenWindow<UIDialog>().Init(_title, _dialog, _buttons);
	}

	public static void Show(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
	{
		GUIManager.Instanse.OpenWindow<UIDialog>().Init(_title, _dialog, _npcPortrait, _buttons);
	}

	public static void ShowQueued(string _title, string _dialog, params ButtonInfo[] _buttons)
	{
		GUIManager.Instanse.OpenWindowQueued<UIDialog>().Init(_title, _dialog, _buttons);
	}

	public static void ShowQueued(string _title, string _dialog, Sprite _npcPortrait, params ButtonInfo[] _buttons)
	{
		GUIManager.Instanse.OpenWindowQueued<UIDialog>().Init(_title, _dialog, _npcPortrait, _buttons);
	}
	#endregion

	public override void OnHide()
	{
		// Runs the actions no button press cleared, then resets so a later hide doesn't repeat
		// them.
		onClose.Execute();
		onClose = null;
	}

	#region Classes

	public enum ButtonType
	{
		Default,
		Blue,
		Red,
	}

	public struct ButtonInfo
	{
		public string Text;
		public UnityAction OnPressed;
		public ButtonType Type;
		/// <summary>
		/// When true and OnPressed is set, OnPressed also runs if the dialog hides without any
		/// button being pressed.
		/// </summary>
		public bool CallOnClose;

		public ButtonInfo(string _text, UnityAction _onPressed = null, ButtonType _type = ButtonType.Default, bool _callOnClose = false)
		{
			Text = _text;
			OnPressed = _onPressed;
			Type = _type;
			CallOnClose = _callOnClose;
		}
	}
	#endregion
}
