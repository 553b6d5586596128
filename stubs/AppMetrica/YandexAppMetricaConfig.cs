// Stand-in for the AppMetrica analytics plug-in (YandexAppMetricaConfig): the config type that src/ApplicationMetrica names.
/// <summary>The analytics config that ApplicationMetrica.ConfigUpdateHandler receives; the game reads none of it.</summary>
public struct YandexAppMetricaConfig
{
}
