/*
 * Binds the store, system, adapter and evaluator as shared singles; binding the system to its
 * interfaces lets Zenject call Initialize and Dispose.
 */
using Zenject;

public class SegmentedOfferInstaller : MonoInstaller<SegmentedOfferInstaller>
{
  public override void InstallBindings()
  {
    Container.Bind<SegmentedOfferStore>().AsSingle();
    Container.BindInterfacesAndSelfTo<SegmentedOfferSystem>().AsSingle();
    Container.Bind<ISegmentedOfferDataAdapter>().To<SOLLERIOSegmentedOfferDataAdapter>().AsSingle();
    Container.Bind<ConditionEvaluator>().AsSingle();
  }
}
