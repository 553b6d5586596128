/*
 * Collider registry by Keys with calls that change the layer of all colliders or of one collider
 * by key.
 */
using UnityEngine;

public interface IColliderControl  :IComponentControl<Collider>
{
    void AllChangeLayer(int layer);

    void ChangeLayerByKey(Keys key,int layer);
}
