// Stands in for the Percent SDK's UUID loader: there is no id.
namespace Percent
{
    public static class UUIDLoader
    {
        public static bool hasUUID()
        {
            return false;
        }

        public static string tryGetUUID()
        {
            return null;
        }
    }
}
