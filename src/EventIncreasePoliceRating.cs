/// <summary>
/// Очки рейтинга преступности за событие (значение идёт в ControllerMiscPolice.AddCrimeRating).
/// Пороги звёзд: 10, 20, 100, 500, 1000 (см. RatingForStar).
/// </summary>
public enum EventIncreasePoliceRating
{
    None = 0,
    CopFire = 5,
    CivFire = 2,
    CopKill = 30,
    CivKill = 10,
    CivKillHighRating = 50
}
