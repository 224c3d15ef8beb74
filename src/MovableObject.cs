using UnityEngine;

public interface MovableObject
{
    Transform GetTransform();
    float GetVisibleDistance();
    void HandleOutOfView();
}
