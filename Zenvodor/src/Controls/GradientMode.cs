namespace Zenvodor.Controls
{
    /// <summary>
    /// The direction of a brush made by <see cref="GradientBrush.Create"/>.
    /// </summary>
    public enum GradientMode
    {
        Diagonal
    }
}
