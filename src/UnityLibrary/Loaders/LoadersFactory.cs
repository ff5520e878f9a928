using UnityLibrary.Additions;

namespace UnityLibrary.Loaders
{
    /// <summary>
    /// Gives out the loader that downloads WWW requests.
    /// </summary>
    public sealed class LoadersFactory : Singletone<LoadersFactory>
    {
        private readonly ILoader loader = new CoroutineLoader();

        public ILoader GetLoader()
        {
            return this.loader;
        }
    }
}
