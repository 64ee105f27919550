using System;
using UnityEngine;

namespace Helper
{
    // 2D rotations about Z. Sprites face -X: LookTowards2D(d) points the object's -X axis along d.
    public static class RotationHelper
    {
        public static Quaternion LookTowards2D(Vector3 direction) => Quaternion.Euler(0, 0, CalculateAngle(direction));

        // Angle of -direction in degrees, in (-270, 90]: both horizontal directions come out near 0 or -180.
        public static float CalculateAngle(Vector2 direction)
        {
            float angle = (float)(Math.Atan2(-direction.y, -direction.x) * 180 / Math.PI);
            return angle > 90 ? angle - 360 : angle;
        }
    }
}
