using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of check points over an area, in the local units of the object that uses it; gridSize is the
/// grid step in pixels (100 a unit).
/// </summary>
[Serializable]
public class ScribbleCheckData
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize;
}
