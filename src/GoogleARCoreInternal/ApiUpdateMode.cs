/*
 * Chooses between two frame update modes: zero is Blocking and one is LatestCameraImage.
 */
namespace GoogleARCoreInternal
{
    public enum ApiUpdateMode
    {
        Blocking = 0,
        LatestCameraImage = 1,
    }
}
