/*
 * Adds explosion pushes to Rigidbody2D, applying force along the line from the explosion point to
 * the body.
 */
using UnityEngine;

public static class Rigidbody2DExtension
{
    public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        var dir = (body.transform.position - explosionPosition);
        // Force falls off linearly with distance; with radius 4 and distance 1 the factor is 0.75.
        var wearoff = 1 - dir.magnitude/explosionRadius;

        body.AddForce((dir.normalized*explosionForce*wearoff));
    }

    public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
    {
        var dir = (body.transform.position - explosionPosition);
        var wearoff = 1 - dir.magnitude / explosionRadius;
        var baseForce = dir.normalized * explosionForce * wearoff;
        
        body.AddForce(baseForce);

        // Uplift ignores distance: modifier 1 and radius 4 give 0.75 of the force straight up.
        wearoff = 1 - upliftModifier / explosionRadius;
        var upliftForce = Vector2.up * explosionForce * wearoff;

        body.AddForce(upliftForce);
    }
}
