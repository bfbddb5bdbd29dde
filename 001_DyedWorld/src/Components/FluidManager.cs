/*
 * Names two fluid kinds and two falloff curve shapes, linear and quadratic.
 */
using Xen;

namespace DyedWorld.Components
{
    public enum FluidType
    {
        Water,
        Paint
    };

    enum FalloffType
    {
        Linear,
        Quadratic
    };
}
