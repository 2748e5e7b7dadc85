// A booster that puts explosives on the board when the level starts.
using System.Collections.Generic;

public interface IExplosiveBoosterData
{
    /// <summary>
    /// Only a getter is required, so the interface offers no way to replace the list.
    /// </summary>
    List<ExplosiveData> Explosives { get; }
}
