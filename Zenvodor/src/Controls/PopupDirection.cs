namespace Zenvodor.Controls
{
    /// <summary>
    /// The side of a <see cref="PopupButton"/> on which its content opens.
    /// </summary>
    public enum PopupDirection
    {
        Left
    }
}
