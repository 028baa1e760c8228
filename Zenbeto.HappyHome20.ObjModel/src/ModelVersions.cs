namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Specifies the arbitrary version of the implementation of a specific actuation of a device model
    /// </summary>
    public enum ModelVersions
    {
        v1,
    }
}
