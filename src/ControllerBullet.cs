/*
 * Keeps a list of Projectile objects on a single instance, reached through static RegisterBullet
 * and UnRegisterBullet calls that do nothing while init is false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerBullet : MonoBehaviour {

    List<Projectile> bullets = new List<Projectile>();
    static ControllerBullet I;
    static bool init = false;

    public static void RegisterBullet(Projectile  bullet)
    {
        if (!init)
        {
            return;
        }
        I.bullets.Add(bullet);
    }

    public static void UnRegisterBullet(Projectile bullet)
    {
        if (!init)
        {
            return;
        }
        // Removes only the first match, and RegisterBullet does not check for duplicates, so a
        // projectile registered twice needs two calls.
        int index = I.bullets.IndexOf(bullet);
        if (index != -1)
        {
            I.bullets.RemoveAt(index);
        }
    }


    void Awake () {
        // A second instance destroys its whole GameObject and keeps the first as I.
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }
        I = this;
    }

    void Update () {
        for (int i = bullets.Count - 1; i >=0 ; i--)
        {
           
	    }
    }
}
