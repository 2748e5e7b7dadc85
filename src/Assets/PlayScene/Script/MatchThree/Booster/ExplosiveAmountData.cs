// How many bombs of one kind a booster puts on the board at the start of a level.
using System;

namespace Core
{
    /// <summary>
    /// It is Serializable so Unity can show and save it in inspector lists.
    /// </summary>
    [Serializable]
    public class ExplosiveAmountData
    {
        public ExplosiveType explosiveType;
        public int amount;
    }
}
