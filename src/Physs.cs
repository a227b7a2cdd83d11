/*
 * Gives directions relative to gravity: up points against Physics2D.gravity, down along it, and
 * left and right are gravity turned a quarter turn. Physs2 returns vectors scaled by the strength
 * of gravity, and Physs returns unit Vector3 values. With zero gravity, both return zero vectors.
 */
using UnityEngine;

public class Physs2
{

    public static Vector2 up
    {
        get
        {
            return -Physics2D.gravity;
        }
    }

    public static Vector2 down
    {
        get
        {
            return Physics2D.gravity;
        }
    }

    public static Vector2 left
    {
        get
        {
            // Example: gravity (0, -9.81) gives left (-9.81, 0) and right (9.81, 0).
            return new Vector2(Physics2D.gravity.y, -Physics2D.gravity.x);
        }
    }

    public static Vector2 right
    {
        get
        {
            return new Vector2(-Physics2D.gravity.y, Physics2D.gravity.x);
        }
    }
}





public class Physs {
    public static Vector3 up
    {
        get
        {
            return -Physics2D.gravity.normalized;
        }
    }

    public static Vector3 down
    {
        get
        {
            return Physics2D.gravity.normalized;
        }
    }

    public static Vector3 left
    {
        get
        {
            // Normalizing keeps only the direction, so gravity (0, -9.81) gives left (-1, 0, 0).
            return new Vector3(Physics2D.gravity.y, -Physics2D.gravity.x, 0).normalized;
        }
    }

    public static Vector3 right
    {
        get
        {
            return new Vector3(-Physics2D.gravity.y, Physics2D.gravity.x, 0).normalized;
        }
    }
}
