/// <summary>
/// Enumerates four named choices: Teleport, NormalSpeed, Parabola and Curve.
/// </summary>
public enum OffMeshLinkMoveMethod
{
    Teleport,
    NormalSpeed,
    Parabola,
    Curve,
}
