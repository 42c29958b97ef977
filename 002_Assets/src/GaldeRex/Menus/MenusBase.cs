namespace GaldeRex.Menus
{
    /// <summary>
    /// <para>The base values of the states a menu can be in, shared by the menu enums (see <see cref="MenuState"/>).</para>
    /// </summary>
    public static class MenusBase
    {
        /// <summary>
        /// The menu enums take their values from these, so changing one shifts every enum built on
        /// it.
        /// </summary>
        public const int CLOSING = 0;
        public const int CLOSED = 1;
        public const int OPENING = 2;
        public const int OPEN = 3;
        public const int UNFOCUS_OPEN = 4;
    }
}
