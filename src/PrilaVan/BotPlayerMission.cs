/*
 * Runs the bot mission on the player character, set before base Start; a configured prefab
 * character still overrides it.
 */
using UnityEngine;
namespace PrilaVan
{
    public class BotPlayerMission : IBotMission
    {
        protected new void Start()
        {
            SetCharacter(MonoSingleton<PlayerController>.I.PlayerTarget);
            base.Start();
        }
    }

}
