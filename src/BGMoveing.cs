/*
 * Scrolls a tiled strip by widening its sprite at speed units per second and snapping it back to
 * width once it passes twice width, while spinning the wheel about z at speed_roat degrees per
 * second.
 */
using UnityEngine;

public class BGMoveing : MonoBehaviour
{
    public Transform wheel;
    public SpriteRenderer stary;
    public float width;
    public float speed;
    public float speed_roat;
    private void Update()
    {
        if (stary.size.x > width * 2) {
            stary.size = new Vector2(width, stary.size.y);
        }
        float x = stary.size.x + Time.deltaTime * speed;
        stary.size = new Vector2(x, stary.size.y);
        if (wheel.localEulerAngles.z > 360) {
            wheel.localEulerAngles = new Vector3(0, 0, 0);
        }
        float z = wheel.localEulerAngles.z;
        z += Time.deltaTime * speed_roat;
        wheel.localEulerAngles = new Vector3(0, 0, z);
    }
}
