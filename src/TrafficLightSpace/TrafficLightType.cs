/*
 * Traffic light colours plus NoLights as a fourth state.
 */
namespace TrafficLightSpace
{
    public enum TrafficLightType {Red, Yellow, Green, NoLights}
}
