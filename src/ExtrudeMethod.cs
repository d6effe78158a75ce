public enum ExtrudeMethod
{
    /// <summary>
    /// Extrudes along a fixed vertical direction.
    /// </summary>
    Vertical,//垂直位置突出
    /// <summary>
    /// Extrudes each vertex along its mesh normal.
    /// </summary>
    MeshNormal,//按照法线突出
}
