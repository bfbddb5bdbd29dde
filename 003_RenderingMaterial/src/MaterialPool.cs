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

        /// <summary>
        /// Blank placeholders: no compiled shader bytecode exists for the skinned (blend-matrix) shaders.
        /// </summary>
        internal static readonly byte[] item0 = { }, item1 = { }, item2 = { }, item3 = { }, item4 = { },
            item5 = { }, item6 = { }, item7 = { }, item12 = { }, item17 = { }, item18 = { }, item19 = { },
            item20 = { }, item21 = { }, item24 = { }, item25 = { }, item26 = { }, item27 = { }, item28 = { },
            item29 = { }, item30 = { }, item31 = { };
    }

    /// <summary>
    /// Blank placeholders: no compiled shader bytecode exists for the unskinned shaders. Same indices as
    /// MaterialPool, but different vertex programs (other inputs and instruction counts).
    /// </summary>
    internal static class poolFE4804FFB5D044CDA42AB0389711F0B4
    {
        internal static readonly byte[] item0 = { }, item1 = { }, item2 = { }, item3 = { }, item4 = { },
            item5 = { }, item6 = { }, item7 = { }, item8 = { }, item12 = { }, item19 = { }, item20 = { },
            item21 = { }, item24 = { }, item25 = { }, item26 = { }, item27 = { }, item28 = { }, item29 = { },
            item30 = { }, item31 = { }, item32 = { }, item33 = { }, item34 = { }, item35 = { }, item36 = { },
            item37 = { }, item38 = { }, item39 = { }, item40 = { }, item41 = { }, item42 = { }, item43 = { };
    }

    /// <summary>
    /// Blank placeholders: no compiled shader bytecode exists for the instanced normal-map lighting shaders.
    /// </summary>
    internal static class pool5CAE2608500D4790975E98926315799B
    {
        internal static readonly byte[] item7 = { }, item9 = { }, item10 = { }, item11 = { }, item12 = { },
            item13 = { }, item14 = { }, item15 = { }, item16 = { }, item17 = { }, item18 = { }, item22 = { },
            item23 = { };
    }
}
