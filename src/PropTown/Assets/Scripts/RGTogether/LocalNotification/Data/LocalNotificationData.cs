/*
 * Holds a notification's ID and background colour; the colour is serialized as a "#"-prefixed RGBA
 * hex string through BGColor.
 */
using System.Runtime.Serialization;
using UnityEngine;

[DataContract]
public class LocalNotificationData 
{
	[DataMember] public string ID;
	public Color bgColor;

	[DataMember(Name = "bgColor")]
	public string BGColor
	{
		get
		{
			return "#" + ColorUtility.ToHtmlStringRGBA(bgColor);
		}
		set
		{
			ColorUtility.TryParseHtmlString(value, out bgColor);
		}
	}
}
