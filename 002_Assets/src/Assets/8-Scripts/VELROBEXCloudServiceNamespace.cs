// namespace that a script imports (using VELROBEXCloudService;); nothing of it is used here:
// it holds a placeholder type so that the namespace exists
namespace VELROBEXCloudService
{
    internal static class VELROBEXCloudServiceNamespace
    {
    }
}
