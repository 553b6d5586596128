/*
 * Passenger role filter: no matter, driver or passenger.
 */
using UnityEngine;

public enum TypeOfPassengers
{
    NoMatter,
    Driver,
    Passenger
}
