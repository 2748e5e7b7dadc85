/*
 * Static save helpers that turn a DataKeys value into its StringValue text and check, load or save
 * that key through ES2. GetData returns defaultValue cast to T when the key is absent.
 */
using CodeBureau;
using UnityEngine;

public class SaveManager : MonoBehaviour {

	public static bool HasDataKey(DataKeys dataKey) {
		string key = StringEnum.GetStringValue(dataKey);

		return ES2.Exists(key);
	}

	public static T GetData<T>(DataKeys dataKey, object defaultValue = null) where T : new() {
		string key = StringEnum.GetStringValue(dataKey);

		if (ES2.Exists(key)) {
			T data = new T();
			data = ES2.Load<T>(key);
			return data;
		}
		return (T)defaultValue;
	}

	public static void SaveData<T>(DataKeys dataKey, T data) {
		ES2.Save(data, StringEnum.GetStringValue(dataKey));
	}

	public enum DataKeys {
		[StringValue("environment_levels")]
		EnvironmentLevels
	}
}
