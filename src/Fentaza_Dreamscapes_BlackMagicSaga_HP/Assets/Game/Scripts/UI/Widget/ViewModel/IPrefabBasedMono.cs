// A view that is built from a prefab (see PrefabBasedMono).
public interface IPrefabBasedMono
{
}
