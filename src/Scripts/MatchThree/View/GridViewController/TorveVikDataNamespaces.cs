// Namespace of TorveVik's asset-data types that GoalObjectPop imports; the asset data itself is the global AbstractAssetData.
namespace TorveVik.Data.AAD
{
}
