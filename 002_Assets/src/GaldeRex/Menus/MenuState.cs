/*
 * Menu lifecycle states; all except UNSET take their values from MenusBase constants.
 */
namespace GaldeRex.Menus
{
    public enum MenuState
    {
        UNSET = -9,
        CLOSING = MenusBase.CLOSING,
        CLOSED = MenusBase.CLOSED,
        OPENING = MenusBase.OPENING,
        OPEN = MenusBase.OPEN,
        UNFOCUS_OPEN = MenusBase.UNFOCUS_OPEN,
    }
}
