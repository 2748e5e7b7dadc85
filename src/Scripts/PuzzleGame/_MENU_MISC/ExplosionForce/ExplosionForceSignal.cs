/*
 * A Zenject signal type whose listeners receive one ExplosionForceData per fire.
 */
using Zenject;

public class ExplosionForceSignal : Signal<ExplosionForceSignal, ExplosionForceData>
{
}
