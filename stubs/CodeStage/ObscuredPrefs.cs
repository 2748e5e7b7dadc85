// Stand-in for CodeStage AntiCheat (CodeStage.AntiCheat.Storage): the namespace, imported by a game file that uses nothing from it.
namespace CodeStage.AntiCheat.Storage
{
}
