/*
 * An editor context-menu tool that splits Target's box, sphere, capsule and mesh colliders. For
 * each one it creates a sibling object holding one copy of that collider, with Target's local
 * transform and this object's layer and tag. The copies are named after this object with a 1-based
 * index, such as "Wall(1)", and any other collider type gets an empty object.
 */
using UnityEngine;

public class CopyCollidersToCreateGameObjectsWithOneCollider : MonoBehaviour
{
	public Transform Target;
	public bool DestroyTargetColliders;

	[ContextMenu("Set")]
	void Set()
	{
		if(Target==null) Target = transform;

		Collider[] cols = Target.GetComponents<Collider>();
		Transform parent = Target.parent;

		for(int i=0;i<cols.Length;i++)
		{
			Collider col = cols[i];

			GameObject go = new GameObject(name + "(" + (i + 1) + ")");

			if(col is BoxCollider)
			{
				BoxCollider bcol = go.AddComponent<BoxCollider>();
				BoxCollider colg = col as BoxCollider;
				bcol.center = colg.center;
				bcol.size = colg.size;
				bcol.sharedMaterial = colg.sharedMaterial;
			}
			else if(col is SphereCollider)
			{
				SphereCollider scol = go.AddComponent<SphereCollider>();
				SphereCollider colg = col as SphereCollider;
				scol.center = colg.center;
				scol.radius = colg.radius;
				scol.sharedMaterial = colg.sharedMaterial;
			}
			else if(col is CapsuleCollider)
			{
				CapsuleCollider capcol = go.AddComponent<CapsuleCollider>();
				CapsuleCollider colg = col as CapsuleCollider;
				capcol.center = colg.center;
				capcol.height = colg.height;
				capcol.radius = colg.radius;
				capcol.sharedMaterial = colg.sharedMaterial;
			}
			else if(col is MeshCollider)
			{
				MeshCollider capcol = go.AddComponent<MeshCollider>();
				MeshCollider colg = col as MeshCollider;
				capcol.sharedMesh = colg.sharedMesh;
				capcol.convex = colg.convex;
				capcol.sharedMaterial = colg.sharedMaterial;
			}

			go.transform.SetParent(parent);
			// Sharing Target's parent and local values places each copy exactly where Target is in
			// the world.
			go.transform.localPosition = Target.localPosition;
			go.transform.localRotation = Target.localRotation;
			go.transform.localScale = Target.localScale;
			go.layer = gameObject.layer;
			go.tag = gameObject.tag;

			// The collider array was taken before the loop, so destroying entries does not shift
			// it.
			if(DestroyTargetColliders) DestroyImmediate(col);
		}
	}
}
