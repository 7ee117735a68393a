/// <summary>
/// The four players, in join order. Prefabs are named "Player" plus the name, banners the name plus
/// "_wins".
/// </summary>
public enum Player
{
    Blue,
    Green,
    Red,
    Yellow
}
