/*
 * Serializable notification description: a title, messages and sprites keyed by string, a list of
 * buttons and a lifetime. NotificationButton pairs an id and label with a UnityEvent that Click
 * invokes when present. NotificationSprite pairs a sprite with a tint that starts white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CodeBureau;

namespace Fentaza.Dreamscapes.UI
{
	[Serializable]
	public class NotificationData
	{
		public string Title;
		public StringStringDictionary Messages;
		public List<NotificationButton> NotificationButtons;
		public StringNotificationSpriteDictionary NotificationSprites;
		public float LifeTime = -1;

		public NotificationData() { }

		public NotificationData(float lifeTime, string title, 
		                        StringStringDictionary messages, 
		                        List<NotificationButton> notificationButtons, 
		                        StringNotificationSpriteDictionary notificationSprites)
		{
			this.LifeTime = lifeTime;
			this.Title = title;
			this.Messages = messages;
			this.NotificationButtons = notificationButtons;
			this.NotificationSprites = notificationSprites;
		}
	}

	[Serializable]
	public class NotificationButton
	{
		public string Id;
		public string Text;
		public bool HideOnClick;
		public UnityEvent OnClick;
		/// <summary>
		/// Neither constructor sets this, so it stays true unless changed in the inspector or in
		/// code.
		/// </summary>
		public bool OverrideButtonActions = true;

		public NotificationButton() { }

		/// <summary>
		/// Defaults hideOnClick to true, while the parameterless constructor leaves it false.
		/// </summary>
		public NotificationButton(string id = null, string text = null, bool hideOnClick = true, UnityEvent onClickCallback = null)
		{
			this.Id = id;
			this.Text = text;
			this.HideOnClick = hideOnClick;
			this.OnClick = onClickCallback;
		}

		public void Click()
		{
			if(OnClick != null) {
				OnClick.Invoke();
			}
		}
	}

	[Serializable]
	public class NotificationSprite : INotificationSprite
	{
		public Sprite Sprite;
		public Color Color = Color.white;

		public NotificationSprite() { }

		public NotificationSprite(Sprite sprite = null, Color color = default(Color))
		{
			this.Sprite = sprite;
			// default(Color) is transparent black, so passing it keeps the tint white.
			if (color != default(Color)) {
				this.Color = color;
			}
		}
	}
}
