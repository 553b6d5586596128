// Индексы сцен в билде
public enum Scenes
{
    Menu = 0
}
