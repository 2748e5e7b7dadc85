// Saves a value to a file in the data folder (Application.persistentDataPath) and loads it back (JSON content); a missing or unreadable file loads as default.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Fentaza.IAP
{
	public static class BinarySave<T>
	{
		static string PathOf(string fileName)
		{
			return Path.Combine(Application.persistentDataPath, fileName);
		}

		public static void Save(T value, string fileName)
		{
			var path = PathOf(fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonConvert.SerializeObject(value));
		}

		public static T Load(string fileName)
		{
			var path = PathOf(fileName);
			if (!File.Exists(path))
				return default(T);
			try
			{
				return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
			}
			catch (Exception e)
			{
				Debug.LogWarning("BinarySave: cannot read " + fileName + ": " + e.Message);
				return default(T);
			}
		}
	}
}
