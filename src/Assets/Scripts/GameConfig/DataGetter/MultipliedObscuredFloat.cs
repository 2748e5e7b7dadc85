// A config value kept obscured in memory, read as its base value times a multiplier.
using CodeStage.AntiCheat.ObscuredTypes;

public class MultipliedObscuredFloat
{
    private ObscuredFloat multiplier;
    private ObscuredFloat baseValue;

    public MultipliedObscuredFloat(float multiplier, float baseValue)
    {
        this.multiplier = multiplier;
        this.baseValue = baseValue;
    }

    public float Value
    {
        get { return (float)baseValue * (float)multiplier; }
    }
}
