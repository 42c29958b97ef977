namespace GaldeRex.Menus
{
    /// <summary>
    /// <para>A menu navigated with selectables, which the input handler tells when the controls change or the player cancels.</para>
    /// </summary>
    public interface ISelectables
    {
        void onControlsChange(string _controls);
        void Cancel();
    }
}
