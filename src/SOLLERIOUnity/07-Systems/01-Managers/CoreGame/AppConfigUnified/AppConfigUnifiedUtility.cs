/*
 * Picks the newer of two configs by comparing their ver.configVersion strings as System.Version
 * values.
 */
using Newtonsoft.Json;
using System;

public static class AppConfigUnifiedUtil
{
	public static AppConfigUnified GetNewerAppConfig(AppConfigUnified appConfig_0, AppConfigUnified appConfig_1)
	{
		System.Version ver01 = new System.Version(appConfig_0.ver.configVersion);
		System.Version ver02 = new System.Version(appConfig_1.ver.configVersion);
		int result = ver01.CompareTo(ver02);
		// Equal versions return appConfig_1; parts compare numerically, so "1.10" counts as newer
		// than "1.2".
		if (result <= 0)
		{
			return appConfig_1;
		}
		else
		{
			return appConfig_0;
		}
	}
}
