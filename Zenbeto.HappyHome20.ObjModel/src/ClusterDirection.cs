/*
 * Two-member enum for the client or server side of a cluster.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum ClusterDirection
    {
        Client,
        Server
    }
}
