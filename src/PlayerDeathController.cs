/*
 * Routes the global player death and respawn events to whichever DeathAndRessurection handler was
 * registered most recently, starting with the default one registered in Start. Later registrations
 * take over until they are removed with Unregistry. Death also deactivates the last offers before
 * the handler runs.
 */
using UnityEngine;

/// <summary>
/// Контролер который отвечает за определенные элемент сцены, который обработывает действия происходящее при смерти игрока и респавне
/// </summary>
public class PlayerDeathController : MonoBehaviour
{
	[SerializeField]
	private DeathAndRessurection m_DefaultRespawn;

	private StackList<DeathAndRessurection> m_Stack = new StackList<DeathAndRessurection>(10, true, true);

	private void Start()
	{
		this.Registry(m_DefaultRespawn);
		GlobalEventInGame.PlayerIsDeath += this.OnDeath;
		GlobalEventInGame.PlayerRespawn += this.OnRespawn;
	}

	private void OnDestroy()
	{
		GlobalEventInGame.PlayerIsDeath -= this.OnDeath;
		GlobalEventInGame.PlayerRespawn -= this.OnRespawn;
	}

	public void Registry(DeathAndRessurection obj)
	{
		m_Stack.Push(obj);
	}

	public void Unregistry(DeathAndRessurection obj)
	{
		m_Stack.Remove(obj);
	}

	private void OnDeath(DeathArgs args)
	{
		ControllerOfferEvents.I.AllDeactiveLastOffers();
		// Peek leaves the handler on the stack, so the same handler also receives the next
		// respawn.
		DeathAndRessurection lastOne = m_Stack.Peek();
		if(lastOne != null) lastOne.OnDeath(args);
	}

	private void OnRespawn()
	{
		DeathAndRessurection lastOne = m_Stack.Peek();
		if(lastOne != null) lastOne.OnRespawn();
	}
}

public abstract class DeathAndRessurection : MonoBehaviour
{
	public abstract void OnDeath(DeathArgs args);
	public abstract void OnRespawn();
}
