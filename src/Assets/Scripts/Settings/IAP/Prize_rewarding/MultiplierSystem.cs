// Keeps the reward multipliers of the app config and answers the one active now for a target.
using System;
using System.Collections.Generic;

public class MultiplierSystem
{
    private readonly List<MultiplierData> multiplierDatas = new List<MultiplierData>();

    public void SetMultiplierData(AppConfigUnified appConfig)
    {
        multiplierDatas.Clear();
        if (appConfig != null && appConfig.multiplier != null)
            multiplierDatas.AddRange(appConfig.multiplier.FindAll(x => x != null));
    }

    public bool IsMultiplierExists(MultiplierTargetKey targetKey)
    {
        return GetActive(targetKey) != null;
    }

    // The factor to apply (1 when none is active), or with bonusOnly the part above 1 (0.5 for "+50%").
    public float GetMultiplier(MultiplierTargetKey targetKey, bool bonusOnly)
    {
        var data = GetActive(targetKey);
        float value = data != null ? data.multiplier : 1f;
        return bonusOnly ? value - 1f : value;
    }

    private MultiplierData GetActive(MultiplierTargetKey targetKey)
    {
        if (targetKey == MultiplierTargetKey.NONE)
            return null;
        DateTime now = DateTime.UtcNow;
        return multiplierDatas.Find(x => x.targetKey == targetKey && x.IsActive(now));
    }
}
