/*
 * On Start, writes a Wavefront OBJ cube to AAA_MYBOX.obj in the working directory. The file holds
 * a group line, one v line per corner of a cube spanning -1 to 1, then f lines built from index
 * triples.
 */
using System.IO;
using UnityEngine;

public class ManualCreateCube : MonoBehaviour {

    enum tett {
        A = 1, B=2,C=3,D=4, A1=5,B1=6,C1=7,D1=8,
    }



    // Use this for initialization
    void Start() {
        string f = "g MyBox \n";

        var A = new Vector3 (1,-1,-1); //= 1 -1 -1
        var B = new Vector3(1, -1, 1); //= 1 -1 1
        var C = new Vector3(-1, -1, 1); //= -1 -1 1
        var D = new Vector3(-1, -1, -1);// = -1 -1 -1

        var A1 = new Vector3(1, 1, -1);//= 1 1 -1
        var B1 = new Vector3(1, 1, 1);//= 1 1 1
        var C1 = new Vector3(-1, 1, 1);//= -1 1 1
        var D1 = new Vector3(-1, 1, -1);//= -1 1 -1


        var all = new Vector3[] { A, B, C, D, A1, B1, C1, D1, };


        // Each entry holds three 1-based indices into all. For example, (1,2,3) is A, B, C, a
        // triangle on the y = -1 face.
        var faces = new Vector3[] {
            new Vector3(1, 2, 3),
            new Vector3(1, 4, 3),
            new Vector3(2,6,7),
            new Vector3(2,3,7),

            new Vector3(1,5,8),
            new Vector3(1,4,8),
            new Vector3(5,6,7),
            new Vector3(5,8,7),

            new Vector3(4,8,7),
            new Vector3(4,3,7),
            new Vector3(1,5,6),
            new Vector3(1,2,6),

        };
        for (int i = 0; i < 8; i++) {
            f += string.Format("v {0} {1} {2}\n", all[i].x, all[i].y, all[i].z );
        }
        for (int i = 0; i < faces.Length; i++) {
            // The file holds vertices only, so entry (1,2,3) prints f 1 2 3.
            f += string.Format("f {0} {1} {2}\n",
                faces[i].x, faces[i].y, faces[i].z);
        }
        using (StreamWriter outStream = new StreamWriter("AAA_MYBOX.obj")) {
            outStream.WriteLine( f );
        }
    }

    private float speed = 0;
}
