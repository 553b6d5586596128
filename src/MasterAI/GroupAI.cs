/*
 * Coordinates a squad of MemberAI objects. On Start it registers the group type, arms each member,
 * listens for enemy sightings and builds the rank order. RankSort makes the member with the lowest
 * Rank the commander, numbers the formation slots, and hooks each member's death and pre-damage
 * events. A death unhooks that member and sorts again. Damage that has an owner, or a sighted
 * enemy, switches the whole group to Combat. Update restores the default behaviour after three
 * consecutive m_Timer ticks in which no member holds a fight target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MasterAI
{
    public class GroupAI : MonoBehaviour
    {
        [SerializeField]
        private List<MemberAI> m_Members;
        [SerializeField]
        private string m_GroupType;
        /// <summary>
        /// Paces the idle check in Update. CoolDown counts how many consecutive ticks of this timer
        /// found no member with a FightTarget.
        /// </summary>
        MasterTimer m_Timer = new MasterTimer(1.0f, 1.0f, 1.0f);
        [SerializeField]
        private GroupBehavior m_GroupBehavior = GroupBehavior.Safe;
        [SerializeField]
        private GroupBehavior m_DefaultGroupBehavior = GroupBehavior.Safe;
        int CoolDown = 0;
        public Action<CharacterInfo> OnCommanderChange;

        public string GroupType
        {
            get { return m_GroupType; }
            set { m_GroupType = value; }
        }

        public GroupBehavior GroupBehavior
        {
            get { return m_GroupBehavior; }
            // Every assignment is pushed to all members, even when the value is unchanged.
            set
            {
                m_GroupBehavior = value;
                for (int i = 0; i < m_Members.Count; i++)
                {
                    m_Members[i].SetBehaviour(this, m_GroupBehavior);
                }
            }
        }

        public void SetPriorityTarget(Transform target)
        {
            for (int i = 0; i < m_Members.Count; i++)
            {
                m_Members[i].FightTarget = target;
            }
        }

        int RankSortPredicate(MemberAI a, MemberAI b)
        {
            return a.Rank.CompareTo(b.Rank);
        }

        void GiveThemWeapons(GameObject man)
        {
            CharacterHelper.GiveCharacterWeapon(man, WeaponsKinds.G_17, true);
        }

        void RankSort()
        {
            if (m_Members.Count > 0)
            {
                // Ascending Rank, so index 0, the commander, has the smallest Rank. Each member's
                // PositionInFormation is its index after sorting.
                m_Members.Sort(RankSortPredicate);
                CharacterInfo commanderInfo = m_Members[0].GetComponent<CharacterInfo>();
                // RankSort runs again after every death, so each handler is removed before it is
                // added to keep exactly one subscription.
                m_Members[0].SetGlobalFightTarget -= SetPriorityTarget;
                m_Members[0].SetGlobalFightTarget += SetPriorityTarget;
                for (int i = 0; i < m_Members.Count; i++)
                {
                    m_Members[i].Commander = commanderInfo;
                    m_Members[i].GroupType = m_GroupType;
                    m_Members[i].PositionInFormation = i;
                    ILifeControl lc = m_Members[i].GetComponent<ILifeControl>();
                    lc.AfterDeath -= Life_AfterDeath;
                    lc.AfterDeath += Life_AfterDeath;
                    LifeControl clc = lc as LifeControl;
                    clc.PreTakenDamage -= Lc_TakenDamage;
                    clc.PreTakenDamage += Lc_TakenDamage;
                }

                // Raised on every sort, including when the same member stays commander.
                if (OnCommanderChange != null) OnCommanderChange(m_Members[0].GetComponent<CharacterInfo>());
            }
        }

        private void Lc_TakenDamage(MonoBehaviour sender, DamageArgs args)
        {
            GameObject ThisGo = sender == null ? null : sender.gameObject;
            if (ThisGo == null) return;
            if (args.Owner != null)
            {
                PrilaVan.GroupInterestingLevel gIL = args.Owner.GameObj.GetComponent<PrilaVan.GroupInterestingLevel>();
                // The attacker's own GroupInterestingLevel, if present, gains 5 points toward this
                // group's type.
                if (gIL != null) gIL.IncreaseRating(m_GroupType, 5);
                if (GroupBehavior != global::MasterAI.GroupBehavior.Combat) GroupBehavior = global::MasterAI.GroupBehavior.Combat;
            }
        }


        private void Life_AfterDeath(object sender, DeathArgs e)
        {
            MonoBehaviour mb = sender as MonoBehaviour;
            ILifeControl lc = mb.GetComponent<ILifeControl>();
            lc.AfterDeath -= Life_AfterDeath;
            MemberAI MAI = mb.GetComponent<MemberAI>();
            MAI.SetGlobalFightTarget -= SetPriorityTarget;
            // Sorting again after the removal picks a new commander if the dead member was first,
            // and closes gaps in the formation slots.
            m_Members.Remove(MAI);
            LifeControl clc = lc as LifeControl;
            clc.PreTakenDamage -= Lc_TakenDamage;
            RankSort();
        }

        private void Start()
        {
            // Only the first rank registered for a name is kept, so groups with the same type
            // share one entry.
            PrilaVan.GroupController.RegistrateNewGroup(m_GroupType, 10);
            for (int i = 0; i < m_Members.Count; i++)
            {
                GiveThemWeapons(m_Members[i].gameObject);
                m_Members[i].OnEnemyFound += Enemyfound;
            }

            RankSort();
        }

        private void Enemyfound(Transform enemy)
        {
            GroupBehavior = GroupBehavior.Combat;
            for (int i = 0; i < m_Members.Count; i++)
            {
                // Members already fighting keep their current target; only idle ones take the new
                // enemy.
                if (m_Members[i].FightTarget == null)
                    m_Members[i].FightTarget = enemy;
            }
        }

        private void Update()
        {
            if (m_Timer.ImprovedTick())
            {
                bool allOut = true;
                for (int i = 0; i < m_Members.Count; i++)
                {
                    if (m_Members[i].FightTarget != null)
                        allOut = false;
                }
                if (allOut)
                {
                    CoolDown++;
                    // The third consecutive tick without targets restores the default behaviour.
                    // Any tick that finds a target resets the count to zero.
                    if (CoolDown >= 3 && GroupBehavior != m_DefaultGroupBehavior)
                        GroupBehavior = m_DefaultGroupBehavior;
                }
                else
                    CoolDown = 0;
            }
        }
    }
}
