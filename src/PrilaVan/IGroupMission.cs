/*
 * Mission base bound to its group's commander. Awake subscribes to the group's commander changes;
 * the first change stores the character and runs the base Start. Each later change moves the
 * vehicle enter and exit handlers to the new commander through SetCharacter.
 */
namespace PrilaVan
{
	using UnityEngine;

	//Базовый класс для миссий
	public class IGroupMission : IBotMission 
	{
		[SerializeField]
		protected MasterAI.GroupAI    m_Group;
		             private bool m_IsFirstTime;

		private void CommanderChange(CharacterInfo character)
		{
			if(m_IsFirstTime)
			{
				m_Character.VehicleControl.InVehicle -= OnSeatTarget;
				m_Character.VehicleControl.OutVehicle -= OnSeatOutTarget;
				SetCharacter(character);
				m_Character.VehicleControl.InVehicle += OnSeatTarget;
				m_Character.VehicleControl.OutVehicle += OnSeatOutTarget;
			}
			m_Character = character;
			
			if(!m_IsFirstTime)
			{
				m_IsFirstTime = true;
				base.Start();
			}
		}

		protected void Awake()
		{
			m_Group.OnCommanderChange += CommanderChange;
		}

		protected void Start()
		{

		}
	}
}
