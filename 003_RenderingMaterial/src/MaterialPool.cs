namespace Rendering.Material
{
    internal sealed partial class MaterialPool
    {
        /// <summary>
        /// Performs no setup beyond any field initializers the type declares.
        /// </summary>
        public MaterialPool()
        {
        }
    }
}
