/*
 * Explosive data variant that adds a second per-color sprite list next to the inherited
 * explosiveColorSprite list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Stripe Explosive Data", fileName = "Stripe Explosive Data", order = 2)]
public class StripeExplosiveData : ExplosiveData
{
    [ExplosiveColorSprite]
    public List<ExplosiveColorPair> additionalExplosiveColorSprite;
}
