// Stand-in for BansheeGz BG Curve (BansheeGz.BGSpline.Components): the namespace, imported by a game file that uses nothing from it.
namespace BansheeGz.BGSpline.Components
{
}
