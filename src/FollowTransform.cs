/*
 * Each frame, copies the selected axes of another transform's position onto this one, either in
 * world space or in the parent's local space. Axes that are not selected keep their current value.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviourExt
{
    [SerializeField]
    private Transform followingObject;
    [SerializeField]
    private bool local;
    public bool x=true;
    public bool y;
    public bool z;
    
    void Update()
    {
        // In local mode the target point is converted into the parent's space, so this object
        // needs a parent.
        var ownPosition = local ? transform.parent.InverseTransformPoint(followingObject.position) : followingObject.position;
        var currentPos = local ? transform.localPosition : transform.position;
        ownPosition.x = x ? ownPosition.x : currentPos.x;
        ownPosition.y = y ? ownPosition.y : currentPos.y;
        ownPosition.z = z ? ownPosition.z : currentPos.z;
        if (local)
            transform.localPosition = ownPosition;
        else
            transform.position = ownPosition;
    }
}
