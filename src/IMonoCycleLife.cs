/*
 * Contract with separate calls for disabling and for destroying.
 */
using UnityEngine;

public interface IMonoCycleLife
{
    void SetDisable();

    void SetDestroy();
}
