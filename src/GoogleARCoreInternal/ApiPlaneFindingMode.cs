/*
 * Plane finding setting codes: zero disables it, and one selects horizontal planes.
 */
namespace GoogleARCoreInternal
{
    public enum ApiPlaneFindingMode
    {
        Disabled = 0,
        Horizontal = 1,
    }
}
