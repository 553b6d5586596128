/// <summary>
/// Vehicle prefab kinds: model, wrecked and game.
/// </summary>
public enum PrefabTypeVehicle
{
    Model,
    Wrecked,
    Game
}
