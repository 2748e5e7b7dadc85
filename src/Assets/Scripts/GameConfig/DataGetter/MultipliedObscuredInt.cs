// A config value kept obscured in memory, read as its base value times a multiplier.
using CodeStage.AntiCheat.ObscuredTypes;

public class MultipliedObscuredInt
{
    private ObscuredFloat multiplier;
    private ObscuredInt baseValue;

    public MultipliedObscuredInt(float multiplier, int baseValue)
    {
        this.multiplier = multiplier;
        this.baseValue = baseValue;
    }

    public int Value
    {
        get { return (int)System.Math.Round((int)baseValue * (double)(float)multiplier); }
    }
}
