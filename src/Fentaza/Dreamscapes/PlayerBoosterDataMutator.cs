/*
 * Tracks each booster type with an unlock flag and two stock counters, one owned by the player and
 * one granted by the system, all stored on the injected PlayerBoosterData. Reads report either one
 * pool or the sum of both. Writes pick the pool from a PlayerBoosterSource: PLAYER picks the
 * player counters and every other value picks the system counters. Spending without a named source
 * drains the system pool first, and gains are announced through the injected booster signal. A
 * booster type outside the six handled cases reads as locked with zero stock, and writes change no
 * counter for it.
 */
namespace Fentaza.Dreamscapes {
    using CodeStage.AntiCheat.ObscuredTypes;
    using Zenject;

    public class PlayerBoosterDataMutator {
        /// <summary>
        /// Holds every flag and counter this class reads or writes. Zenject fills it, so calls made
        /// before injection throw.
        /// </summary>
        [Inject]
		PlayerBoosterData playerBoosterData;
        /// <summary>
        /// Fired with a booster type and an amount. SetBoosterAmount passes the new value of one
        /// pool, while AddBoosterAmount passes only the amount added.
        /// </summary>
        [Inject]
        GlobalSignal.BoosterGetSignal boosterGetSignal;

        /// <summary>
        /// Returns false for any type not listed, so a new BoosterType stays locked until it gets a
        /// case here and in SetBoosterUnlock.
        /// </summary>
        public bool IsBoosterUnlock(BoosterType boosterType)
		{
			switch(boosterType)
			{
				case BoosterType.SHOVEL:
                    return playerBoosterData.shovelUnlocked.Value;
				case BoosterType.SHOVEL_STRIPE:
                    return playerBoosterData.shovelStripeUnlocked.Value;
				case BoosterType.SHOVEL_AREA:
                    return playerBoosterData.shovelAreaUnlocked.Value;
				case BoosterType.DOUBLE_FLYING:
                    return playerBoosterData.boosterDoubleFlyingUnlocked.Value;
				case BoosterType.RAINBOW:
                    return playerBoosterData.boosterRainbowUnlocked.Value;
				case BoosterType.STRIPE_AREA:
                    return playerBoosterData.boosterStripeAreaUnlocked.Value;
			}
			return false;
		}

		/// <summary>
		/// Only changes the flag: it neither grants stock nor fires the signal, and an unlisted
		/// type is silently ignored.
		/// </summary>
		public void SetBoosterUnlock(BoosterType boosterType, bool val)
		{
			switch(boosterType)
			{
                case BoosterType.STRIPE_AREA:
					playerBoosterData.boosterStripeAreaUnlocked.Value = val;
					break;
				case BoosterType.RAINBOW:
					playerBoosterData.boosterRainbowUnlocked.Value = val;
					break;
				case BoosterType.DOUBLE_FLYING:
					playerBoosterData.boosterDoubleFlyingUnlocked.Value = val;
					break;
				case BoosterType.SHOVEL:
					playerBoosterData.shovelUnlocked.Value = val;
					break;
				case BoosterType.SHOVEL_STRIPE:
					playerBoosterData.shovelStripeUnlocked.Value = val;
					break;
				case BoosterType.SHOVEL_AREA:
					playerBoosterData.shovelAreaUnlocked.Value = val;
					break;
			}
		}

        /// <summary>
        /// Usable stock is the player count plus the system count, e.g. player 2 and system 1 give
        /// 3. Either part can be negative after UseBoosterAmount, which lowers the total.
        /// </summary>
        public int GetBoosterAmount(BoosterType boosterType)
		{
			switch(boosterType)
			{
                case BoosterType.STRIPE_AREA:
                    return playerBoosterData.boosterStripeArea.Value + playerBoosterData.systemBoosterStripeArea.Value;
                case BoosterType.RAINBOW:
					return playerBoosterData.boosterRainbow.Value + playerBoosterData.systemBoosterRainbow.Value;
				case BoosterType.DOUBLE_FLYING:
                    return playerBoosterData.boosterDoubleFlying.Value + playerBoosterData.systemBoosterDoubleFlying.Value;
				case BoosterType.SHOVEL:
					return playerBoosterData.shovel.Value + playerBoosterData.systemShovel.Value;
				case BoosterType.SHOVEL_STRIPE:
                    return playerBoosterData.shovelStripe.Value + playerBoosterData.systemShovelStripe.Value;
				case BoosterType.SHOVEL_AREA:
					return playerBoosterData.shovelArea.Value + playerBoosterData.systemShovelArea.Value;
			}
			// Unlisted types count as zero stock, so UseBoosterAmount on them falls to the player
			// pool and changes nothing.
			return 0;
        }

        /// <summary>
        /// Reads a single pool: PLAYER selects the player counter and any other source selects the
        /// system counter. Unlisted types fall through to 0.
        /// </summary>
        public int GetBoosterAmount(BoosterType boosterType, PlayerBoosterSource source)
		{
			if(source == PlayerBoosterSource.PLAYER)
            {
                switch (boosterType)
                {
                    case BoosterType.SHOVEL:
                        return playerBoosterData.shovel.Value;
                    case BoosterType.SHOVEL_STRIPE:
                        return playerBoosterData.shovelStripe.Value;
                    case BoosterType.SHOVEL_AREA:
                        return playerBoosterData.shovelArea.Value;
                    case BoosterType.DOUBLE_FLYING:
                        return playerBoosterData.boosterDoubleFlying.Value;
                    case BoosterType.RAINBOW:
                        return playerBoosterData.boosterRainbow.Value;
                    case BoosterType.STRIPE_AREA:
                        return playerBoosterData.boosterStripeArea.Value;
                }
            } else
            {
                switch (boosterType)
                {
                    case BoosterType.SHOVEL:
                        return playerBoosterData.systemShovel.Value;
                    case BoosterType.SHOVEL_STRIPE:
                        return playerBoosterData.systemShovelStripe.Value;
                    case BoosterType.SHOVEL_AREA:
                        return playerBoosterData.systemShovelArea.Value;
                    case BoosterType.DOUBLE_FLYING:
                        return playerBoosterData.systemBoosterDoubleFlying.Value;
                    case BoosterType.RAINBOW:
                        return playerBoosterData.systemBoosterRainbow.Value;
                    case BoosterType.STRIPE_AREA:
                        return playerBoosterData.systemBoosterStripeArea.Value;
                }
            }
			return 0;
            
		}

		/// <summary>
		/// Overwrites one pool with val, not the total of both pools. With fireSignal left true,
		/// the signal fires even for 0 or for an unlisted type, so pass false to update the count
		/// quietly.
		/// </summary>
		public void SetBoosterAmount(BoosterType boosterType, int val, PlayerBoosterSource source = PlayerBoosterSource.PLAYER, bool fireSignal = true)
		{
            if (source == PlayerBoosterSource.PLAYER)
            {
                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.boosterStripeArea.Value = val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.boosterRainbow.Value = val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.boosterDoubleFlying.Value = val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.shovel.Value = val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.shovelStripe.Value = val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.shovelArea.Value = val;
                        break;
                }
            } else {
                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.systemBoosterStripeArea.Value = val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.systemBoosterRainbow.Value = val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.systemBoosterDoubleFlying.Value = val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.systemShovel.Value = val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.systemShovelStripe.Value = val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.systemShovelArea.Value = val;
                        break;
                }
            }
            if (fireSignal)
                boosterGetSignal.Fire(boosterType, val);
        }

        /// <summary>
        /// Adds val to one pool after first resetting a negative count to 0, so a positive val
        /// never leaves the pool below val. E.g. a pool at -2 with val 3 ends at 3, not 1.
        /// </summary>
        public void AddBoosterAmount(BoosterType boosterType, int val, PlayerBoosterSource source = PlayerBoosterSource.PLAYER)
		{
            int original = GetBoosterAmount(boosterType, source);

            // The reset goes through SetBoosterAmount with fireSignal left at its default, so the
            // signal also fires once with amount 0 before the gain.
            if (original < 0)
            {

                SetBoosterAmount(boosterType, 0, source);
            }


            // Uses the same type-to-field mapping as SetBoosterAmount. A new booster type needs a
            // case in each switch of this class, for both pools.
            if (source == PlayerBoosterSource.PLAYER)
            {
                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.boosterStripeArea.Value += val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.boosterRainbow.Value += val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.boosterDoubleFlying.Value += val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.shovel.Value += val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.shovelStripe.Value += val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.shovelArea.Value += val;
                        break;
                }
            }
            else
            {
                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.systemBoosterStripeArea.Value += val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.systemBoosterRainbow.Value += val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.systemBoosterDoubleFlying.Value += val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.systemShovel.Value += val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.systemShovelStripe.Value += val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.systemShovelArea.Value += val;
                        break;
                }
            }
            // Announces only positive gains and passes the delta, e.g. 3, not the new pool total.
            // A zero or negative val changes the count silently.
            if (val > 0)
                boosterGetSignal.Fire(boosterType, val);
        }

        /// <summary>
        /// Takes all of val from one pool: the system pool if it holds any stock, otherwise the
        /// player pool. It does not split the cost, so system 1 with val 2 leaves system at -1 and
        /// player untouched.
        /// </summary>
        public void UseBoosterAmount(BoosterType boosterType, int val)
        {
            if (GetBoosterAmount(boosterType, PlayerBoosterSource.SYSTEM) > 0) {
                UseBoosterAmount(boosterType, val, PlayerBoosterSource.SYSTEM);
            } else {
                UseBoosterAmount(boosterType, val, PlayerBoosterSource.PLAYER);
            }
            
        }

        /// <summary>
        /// Subtracts with no lower bound and fires no signal, so check GetBoosterAmount first
        /// wherever a count must not go negative. Unlisted types are ignored.
        /// </summary>
        public void UseBoosterAmount(BoosterType boosterType, int val, PlayerBoosterSource source)
		{

            if (source == PlayerBoosterSource.PLAYER)
            {

                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.boosterStripeArea.Value -= val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.boosterRainbow.Value -= val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.boosterDoubleFlying.Value -= val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.shovel.Value -= val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.shovelStripe.Value -= val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.shovelArea.Value -= val;
                        break;
                }
            }
            else
            {

                switch (boosterType)
                {
                    case BoosterType.STRIPE_AREA:
                        playerBoosterData.systemBoosterStripeArea.Value -= val;
                        break;
                    case BoosterType.RAINBOW:
                        playerBoosterData.systemBoosterRainbow.Value -= val;
                        break;
                    case BoosterType.DOUBLE_FLYING:
                        playerBoosterData.systemBoosterDoubleFlying.Value -= val;
                        break;
                    case BoosterType.SHOVEL:
                        playerBoosterData.systemShovel.Value -= val;
                        break;
                    case BoosterType.SHOVEL_STRIPE:
                        playerBoosterData.systemShovelStripe.Value -= val;
                        break;
                    case BoosterType.SHOVEL_AREA:
                        playerBoosterData.systemShovelArea.Value -= val;
                        break;
                }
            }
        }
    }
}
