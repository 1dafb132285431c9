/*
 * A bullet collider type adding nothing beyond its base class.
 */
using UnityEngine;

public class MS_BulletCollider : MS_Collider
{
    
}
