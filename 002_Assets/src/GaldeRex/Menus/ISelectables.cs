namespace GaldeRex.Menus
{
    /// <summary>
    /// <para>A menu navigated with selectables, registered with the input handler.</para>
    /// </summary>
    public interface ISelectables
    {
    }
}
