/*
 * Keeps the position and scale from the base transformation rule and replaces its rotation with a
 * yaw about the Y axis.
 */
using System;
using DungeonArchitect;
using UnityEngine;

public class Pirate_RotationY90 : TransformationRule
{
    public override void GetTransform(PropSocket socket, DungeonModel model, Matrix4x4 propTransform, System.Random random, out Vector3 outPosition, out Quaternion outRotation, out Vector3 outScale)
    {
      base.GetTransform(socket, model, propTransform, random, out outPosition, out outRotation, out outScale);

        // Range includes its upper bound, so this is 0 or 90.
        int rotation_y = random.Range(0, 1) * 90; 
        
        Quaternion rotation = Quaternion.Euler(0, rotation_y, 0);
        // The base rotation is discarded rather than combined.
        outRotation = rotation;
    }
   
}
