// Stand-in for Farseer Physics 2.x (not on any registry): enums and placeholder types of the imported namespaces.
using System;

namespace FarseerGames.FarseerPhysics
{
    /// <summary>Collision category bits; a geom is in some categories and collides with others.</summary>
    [Flags]
    public enum CollisionCategory
    {
        None = 0,
        All = int.MaxValue,
        Cat1 = 1, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5, Cat7 = 1 << 6,
        Cat8 = 1 << 7, Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10, Cat12 = 1 << 11, Cat13 = 1 << 12,
        Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15, Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18,
        Cat20 = 1 << 19, Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23, Cat25 = 1 << 24,
        Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29, Cat31 = 1 << 30
    }

    /// <summary>How the friction of two touching geoms is combined.</summary>
    public enum FrictionType { Average, Minimum }

    /// <summary>Narrow-phase choice; this stand-in always uses convex polygon SAT.</summary>
    public enum NarrowPhaseCollider { DistanceGrid, SAT }
}

namespace FarseerGames.FarseerPhysics.Mathematics
{
    /// <summary>Placeholder: the game only imports this namespace.</summary>
    public static class MathematicsPlaceholder { }
}

namespace FarseerGames.FarseerPhysics.Dynamics.Springs
{
    /// <summary>Placeholder: the game only imports this namespace.</summary>
    public static class SpringsPlaceholder { }
}

namespace FarseerGames.FarseerPhysics.Dynamics.Joints
{
    /// <summary>Placeholder: the game only imports this namespace.</summary>
    public static class JointsPlaceholder { }
}
