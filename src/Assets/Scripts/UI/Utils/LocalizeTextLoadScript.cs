/*
 * Fills a Text label from localization keys and rebuilds it whenever the language-change notice
 * arrives while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Utils
{
	[RequireComponent(typeof(Text), typeof(FontLoadScript))]
	public class LocalizeTextLoadScript : MonoBehaviour, ILanguageLinkedData, IObserver
	{
		public delegate void OnSetText();

        [SerializeField]
		private UnityEvent _event = new UnityEvent();

		private OnSetText _setText;

		public List<string> prefixList;

		public List<string> postfixList;

		public string id = string.Empty;

		/// <summary>
		/// Set by the first SetText from Start or by SetTextForcely, so Start never overwrites
		/// forced text; a later language change still rebuilds from id.
		/// </summary>
		private bool init;

		public UnityEvent SetTextAction
		{
			get
			{
				return _event;
			}
			private set
			{
				_event = value;
			}
		}

		public Text Text => base.gameObject.GetComponent<Text>();

		private void Start()
		{
			if (!init)
			{
				init = true;
				SetText();
			}
		}

		/// <summary>
		/// Does nothing, and raises no callbacks, while id is empty. Each prefix goes in front of
		/// the text built so far, so prefixes [A, B] with id X give "B A X" in localized text.
		/// Postfixes are appended in list order.
		/// </summary>
		public void SetText()
		{
			if (id == string.Empty)
			{
				return;
			}
			string text = LocalizeTextDataModel.instance.GetText(id);
			foreach (string prefix in prefixList)
			{
				text = LocalizeTextDataModel.instance.GetText(prefix) + " " + text;
			}
			foreach (string postfix in postfixList)
			{
				text = text + " " + LocalizeTextDataModel.instance.GetText(postfix);
			}
			Text.text = text;
			// The delegate runs before the UnityEvent, and both fire on every rebuild, including
			// language changes.
			if (_setText != null)
			{
				_setText();
			}
			if (_event != null)
			{
				_event.Invoke();
			}
		}

		public void SetText(string id)
		{
			this.id = id;
			SetText();
		}

		public void SetTextForcely(string text)
		{
			Text.text = text;
			init = true;
		}

		/// <summary>
		/// Replaces any earlier handler rather than adding to it.
		/// </summary>
		public void SetTextChangedEvent(OnSetText setText)
		{
			_setText = setText;
		}

		/// <summary>
		/// Registration lasts only while enabled, so a label that is disabled during a language
		/// change keeps its old text until SetText runs again.
		/// </summary>
		private void OnEnable()
		{
			Notice.instance.Observe(NoticeName.LanaguageChange, this);
		}

		private void OnDisable()
		{
			Notice.instance.Remove(NoticeName.LanaguageChange, this);
		}

		public void OnLanguageChanged()
		{
			SetText();
		}

		public void OnNotice(string notice, params object[] param)
		{
			if (notice == NoticeName.LanaguageChange)
			{
				OnLanguageChanged();
			}
		}
	}
}
