/*
 * Moves this object to a target Transform's position every frame once InitScr supplies the target,
 * and destroys the object when the target is gone.
 */
using UnityEngine;


public class IconFollower : MonoBehaviour
{

    private Transform followTarget; // ссылка на трансформ
    private Transform it;
    private bool initDone = false;


    ~IconFollower()
    {
    }

    public void InitScr(Transform tf)
    {
        followTarget = tf;
        it = GetComponent<Transform>();
        it.position = followTarget.position;
        initDone = true;
    }

    private void Update()
    {
        // Until InitScr runs, Update does nothing.
        if (!initDone)
            return;
        if (followTarget == null)
        {
            Destroy(gameObject);
            return;
        }

        it.position = followTarget.position;
    }

}
