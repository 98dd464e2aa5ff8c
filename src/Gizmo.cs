/*
 * Draws a wire sphere of the set size and color at this object's position in the Scene view while
 * enabled.
 */
using UnityEngine;

public class Gizmo: MonoBehaviour
{
    public bool enabled = true;
    public float gizmoSize = 0.75f;
    public Color gizmoColor = Color.yellow;

    void OnDrawGizmos()
    {
        if (!enabled)
            return;

        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(this.transform.position, gizmoSize);
    }
}
