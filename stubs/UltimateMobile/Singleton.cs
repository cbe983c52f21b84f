// Stands in for SA.Common.Pattern.Singleton (Stan's Assets): one instance of T, made when first asked for.
namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
