// Stand-in for the DOTweenUniRxHelper bridge: the namespace, imported by game files that use nothing from it.
namespace DOTweenUniRxHelper
{
}
