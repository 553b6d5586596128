using ApplicationMetrica;

namespace ApplicationMetrica
{
    //
    // Summary:
    //     A signature of the event on config update.
    //
    // Parameters:
    //   config:
    //     The updated config.
    public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
}
