/*
 * Keeps the base rule's position and scale and replaces the rotation with a random yaw scaled by
 * angleVariation.
 */
using UnityEngine;
using DungeonArchitect;

public class Pirate_YTransformRule : TransformationRule
{
    public float angleVariation = 60;
    //effectue les transformations data sur les proprietes
    public override void GetTransform(PropSocket socket, DungeonModel model, Matrix4x4 propTransform, System.Random random, 
    out Vector3 outPosition, out Quaternion outRotation, out Vector3 outScale)
    {
        base.GetTransform(socket, model, propTransform, random, out outPosition, out outRotation, out outScale);

        // A value of 0.75 maps to 0.5, giving 30 degrees with the default 60, while a value of 0
        // maps to -1, giving -60 degrees.
        float yAngle = random.value() * 2 -1;
        float yRotation = yAngle * angleVariation; //define a params
        Quaternion yRot = Quaternion.Euler(0, yRotation, 0);
        outRotation = yRot;

    }
}
