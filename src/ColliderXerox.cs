/*
 * Copies physics setup between two humanoid rigs. For each chosen bone, Copy looks the bone up on
 * From and To through their Animators and gives the To bone the same layer, CharacterLimb value
 * and box, sphere and capsule shapes. The Copy context action, CCCOpy, instead clones Copy2 once
 * per prefab and gives each clone that prefab's skinned mesh and materials.
 */
using UnityEngine;

public class ColliderXerox : MonoBehaviour
{
    public GameObject Copy2;
    public GameObject[] Prefabs;
    public HumanBodyBones[] BonesToCheck;
    public GameObject From;
    public GameObject To;
    public bool CheckBonesAvabiality;
    public bool RagdollBones;
    private Animator F;
    private Animator T;
    private Animator Mask;
    /// <summary>
    /// Fixed bone set used instead of BonesToCheck when RagdollBones is on.
    /// </summary>
    private HumanBodyBones[] ragdollBones = new HumanBodyBones[] {
        HumanBodyBones.Hips,
        HumanBodyBones.LeftShoulder,
        HumanBodyBones.LeftUpperArm,
        HumanBodyBones.LeftLowerArm,
        HumanBodyBones.Spine,
        HumanBodyBones.Chest,
        HumanBodyBones.LeftHand,
        HumanBodyBones.Head,
        HumanBodyBones.RightShoulder,
        HumanBodyBones.RightUpperArm,
        HumanBodyBones.RightLowerArm,
        HumanBodyBones.RightHand,
        HumanBodyBones.LeftUpperLeg,
        HumanBodyBones.LeftLowerLeg,
        HumanBodyBones.LeftFoot,
        HumanBodyBones.RightUpperLeg,
        HumanBodyBones.RightLowerLeg,
        HumanBodyBones.RightFoot
    };


    [ContextMenu("Copy")]
    private void CCCOpy() {
        for (int i = 0; i < Prefabs.Length; i++) {
            var p = Prefabs[i];
            // Prefabs that are null or have no SkinnedMeshRenderer are skipped. Copy2 must contain
            // a SkinnedMeshRenderer, since the clone's renderer is used without a check.
            if (p == null)
                continue;
            var r = p.GetComponentInChildren<SkinnedMeshRenderer>();
            if (r == null) {
                continue;
            }
            var o = Instantiate(Copy2);
            var c = o.GetComponentInChildren<SkinnedMeshRenderer>();
            // The shared assets are assigned, so the clone references the prefab's mesh and
            // materials rather than new instances.
            c.sharedMesh = r.sharedMesh;
            c.sharedMaterials = r.sharedMaterials;
        }

    }

    /// <summary>
    /// F and T are the first Animators found under From and To. Copy calls this first, so it works
    /// even when Start has not run.
    /// </summary>
    private void Start() {
        F = From.GetComponentInChildren<Animator>();
        T = To.GetComponentInChildren<Animator>();
        Mask = new Animator();
    }

    public void Copy() {
        Start();
        HumanBodyBones[] bonesForCheck;
        if (RagdollBones) {
            bonesForCheck = ragdollBones;
        } else {
            bonesForCheck = BonesToCheck;
        }

        // This check only logs bones that From has and To lacks; the copying below skips them.
        if (CheckBonesAvabiality) {
            foreach (var item in bonesForCheck) {
                var o = F.GetBoneTransform(item);
                if (o != null) {
                    var d = T.GetBoneTransform(item);
                    if (d == null) {
                        Debug.LogError("В " + To.name + " нет кости " + item.ToString());
                    }
                }
            }
        }

        foreach (var item in bonesForCheck) {
            Debug.Log(item);
            var f = F.GetBoneTransform(item);
            var t = T.GetBoneTransform(item);
            if (f != null && t != null) {
                var go = t.gameObject;
                var flimb = f.GetComponent<CharacterLimb>();

                go.layer = f.gameObject.layer;
                if (flimb != null) {
                    var tlimb = go.GetComponent<CharacterLimb>();
                    if (tlimb == null) {
                        tlimb = go.AddComponent<CharacterLimb>();
                    }
                    tlimb.Limb = flimb.Limb;
                }

                // Existing colliders on the To bone are reused and only their shape fields are
                // overwritten. Other settings such as isTrigger stay as they were.
                var fb = f.GetComponent<BoxCollider>();
                if (fb != null) {
                    var tb = go.GetComponent<BoxCollider>();
                    if (tb == null) {
                        tb = go.AddComponent<BoxCollider>();
                    }
                    tb.center = fb.center;
                    tb.size = fb.size;
                }

                var fs = f.GetComponent<SphereCollider>();
                if (fs != null) {
                    var ts = go.GetComponent<SphereCollider>();
                    if (ts == null) {
                        ts = go.AddComponent<SphereCollider>();
                    }
                    ts.center = fs.center;
                    ts.radius = fs.radius;
                }

                var fc = f.GetComponent<CapsuleCollider>();
                if (fc != null) {
                    var tc = go.GetComponent<CapsuleCollider>();
                    if (tc == null) {
                        tc = go.AddComponent<CapsuleCollider>();
                    }
                    tc.center = fc.center;
                    tc.radius = fc.radius;
                    tc.height = fc.height;
                    tc.direction = fc.direction;
                }
            }
        }
    }
}
