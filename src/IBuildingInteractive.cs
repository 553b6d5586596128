/*
 * Interactive building contract: it shows an icon and a welcome message and is activated by ID.
 */
using UnityEngine;

public interface IBuildingInteractive
{
    Sprite Icon { get; }

    string WelcomeMessage { get; }

    void ActiveByID(int ID);
}
