using UnityEngine;

/// <summary>
/// Anything the CollisionManager's quad tree holds: placed by its 2D position.
/// </summary>
public interface IQuadTreeObject
{
    Vector2 GetPosition();

    // Colour of the debug outline drawn around it.
    Color GetColliderColor();
}
