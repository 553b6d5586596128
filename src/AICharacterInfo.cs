/*
 * Extends CharacterInfo with a public link to the character's NPC_AI_Main.
 */
using UnityEngine;

public class AICharacterInfo : CharacterInfo
{
	public NPC_AI_Main Main;
}
