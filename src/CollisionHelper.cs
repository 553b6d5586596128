/*
 * Damages a character hit by a GroundVehicle whose controller reports it is being driven. Damage
 * comes from the rigidbody speed, and the character can be knocked back along the car's velocity.
 */
using System;
using UnityEngine;

public class CollisionHelper
{
    /// <summary>
    /// Столконление персонажа и машины
    /// </summary>
    /// <param name="character">Персонаж</param>
    /// <param name="coll">Коллизия</param>
    /// <param name="fallBack">Толкать ли назад при столконовении</param>
    public static void CollisionEnterCharacter(CharacterInfo character, Collision coll, bool fallBack = true)
    {
        // Ignores the hit when there is no collider or character, or the character is inactive.
        if (coll.collider == null || character == null || !character.isActiveAndEnabled)
            return;

        var body = coll.collider.attachedRigidbody;
        if (body == null) return;

        GroundVehicle car = body.GetComponent<GroundVehicle>();
        if (car == null || car.LinkToController == null || !car.LinkToController.IsCarRiding()) return;

        Vector3 v = body.velocity;
        // d is the length of the car's velocity vector.
        var d = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);

        float damage = d;

        // For the player, hits at speed 3 or more deal the speed as damage, clamped to 20: speed
        // 12 deals 12, and speed 30 deals 20.
        if (character.IsPlayer)
        {
            if (damage >= 3)
            {
                var incomeDamageInfo = new IncomeDamageInfo();
                incomeDamageInfo.Damage = Mathf.Clamp(damage, 0f, 20f);
                incomeDamageInfo.IgnoreArmor = true;
                incomeDamageInfo.Source = car.GO;
                incomeDamageInfo.Owner = car;
                character.LifeControl.SetDamage(incomeDamageInfo);

                if (fallBack)
                    character.MoveControl.SetFallState(CharacterFallState.FallBack, v, Space.World);
            }

            return;
        }

        // For other characters, from speed 1.5 upward, damage is speed × 5 (speed 4 deals 20). If
        // the controller's output speed is above 40, or above 10 for a tank, damage becomes
        // MaxHealth + MaxArmor instead. Armor is ignored in both cases.
        if (damage >= 1.5f)
        {
            const float kd = 5f;
            var min = 40f;

            if (VehicleHelper.IsCar(car, CarsKinds.Tank)) min = 10f;

            if (car.LinkToController.GetOutput().speed > min)
                damage = character.LifeControl.MaxHealth + character.LifeControl.MaxArmor;
            else
                damage *= kd;

            var incomeDamageInfo = new IncomeDamageInfo();
            incomeDamageInfo.Damage = damage;
            incomeDamageInfo.IgnoreArmor = true;
            incomeDamageInfo.Source = car.GO;
            incomeDamageInfo.Owner = car;

            character.LifeControl.SetDamage(incomeDamageInfo);

            if (fallBack)
                character.MoveControl.SetFallState(CharacterFallState.FallBack, v, Space.World);
        }
    }
}
