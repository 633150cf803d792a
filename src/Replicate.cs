/*
 * Clones template copies-1 times at Start into a grid of rows xCount wide, starting at the
 * template's own position, which counts as the first copy.
 */
using UnityEngine;

public class Replicate : MonoBehaviour {

    public GameObject template;

    public float xIncr;
    public float yIncr;

    public int copies;
    public int xCount;

    void Start() {

        // the spawn positions.
        float x, y;

        x = template.transform.position.x;
        y = template.transform.position.y;

        for(int i = 1; i < copies; i++) {

            // With xCount 3, i=1 and i=2 step right by xIncr, and i=3 starts a new row yIncr
            // further at the template's x. xCount must be positive, because 0 makes the modulo
            // throw.
            if(i % xCount == 0) {
                y += yIncr;

                // reset to start position
                x = template.transform.position.x;
            }
            else {
                x += xIncr;
            }

            Vector3 vec = new Vector3(x, y, template.transform.position.z);
            Instantiate(template, vec, template.transform.rotation);

        }
    }
}
